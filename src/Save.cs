/*
 * Serializable game state held in the static current instance; the constructor fills in defaults
 * for a new save.
 */
using UnityEngine;

[System.Serializable]
public class Save
{
    public static Save current;

    public Pet pet;
    public int[] berryAmounts;
    public bool[] hatsOwned, tutorialsRead;
    public int highScore, money, totalScore, totalMoney, totalBerries;
    public float age, volume;

    public Save()
    {
        pet = new Pet();
        berryAmounts = new int[3];
        tutorialsRead = new bool[6];
        // Needs an object tagged Player with a PetAppearance; one flag is kept per hat, and the
        // first hat starts out owned.
        hatsOwned = new bool[GameObject.FindGameObjectWithTag("Player").GetComponent<PetAppearance>().hats.Length];
        hatsOwned[0] = true;
    } 
}
