/*
 * Data asset for one hat: its name, its slot in the saved ownership array, sprite, color option,
 * and a coin cost plus a cost in one berry type.
 */
using UnityEngine;

[ System.Serializable]
[CreateAssetMenu(fileName = "New Hat",  menuName = "Data/Hat")]
public class Hat : ScriptableObject
{
    public string name = "New Hat";
    public int index;
    public Sprite sprite;
    public bool customizeColor;

    public int coinCost;
    public int berryCost;
    public Berry.BerryType berryType;
}
