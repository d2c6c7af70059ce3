/*
 * Serializable pet record kept inside the save: three stats raised by berries, remaining hunger,
 * an RGB array per body part and the hat, the selected hat index and a name.
 */
using UnityEngine;

[System.Serializable]
public class Pet
{
    public int energy;
    public int landSpeed;
    public int airSpeed;
    public int hunger;

    public float[] bodyColor;
    public float[] eyeColor;
    public float[] wingColor;
    public float[] beakColor;
    public float[] hatColor;
    public int hat;

    public string name;

    public Pet()
    {
        energy = 3; //0
        landSpeed = 1;  //1
        airSpeed = 1;   //2
        hunger = 3;

        bodyColor = new float[] { 1, 1, 1 };
        // A new float[3] is all zeros, so the eyes start black while the other parts start white.
        eyeColor = new float[3];
        wingColor = new float[] { 1, 1, 1 };
        beakColor = new float[] { 1, 1, 1 };
        hatColor = new float[] { 1, 1, 1};
    }
}
