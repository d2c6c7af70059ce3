/*
 * Mood bubble above the pet, built from a background sprite, an icon and a "not" overlay.
 * SetMood(int, bool) picks the icon, hiding it for a negative index, and plays a buzz on the
 * parent's AudioSource when the pet refuses. SetHungry shows the wanting-food icon or hides
 * everything, and PetUI calls it a second after each refusal to restore the normal state.
 */
using UnityEngine;

public class MoodIndicator : MonoBehaviour
{
    public Sprite[] icons;
    public AudioClip buzzSound;

    [Header("Child Objects")]
    public SpriteRenderer icon;
    public SpriteRenderer not;

    private SpriteRenderer sr;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        
    }

    public void SetMood()
    {
        sr.enabled = true;
        not.enabled = false;

        icon.sprite = icons[0];
        icon.enabled = true;
    }

    public void SetMood(int iconIndex, bool wants)
    {
        sr.enabled = true;
        not.enabled = !wants;

        if (iconIndex < 0)
        {
            icon.enabled = false;
        }
        else
        {
            icon.sprite = icons[iconIndex];
            icon.enabled = true;
        }

        if (!wants)
        {
            transform.parent.GetComponent<AudioSource>().PlayOneShot(buzzSound);
        }
    }

    public void SetHungry()
    {
        Pet pet = Save.current.pet;

        // The bubble asks for food only while hunger is at its starting 3 and all three stats are
        // under the cap of 50 that PetUI enforces.
        if (pet.hunger == 3 && pet.energy < 50 && pet.landSpeed < 50 && pet.airSpeed < 50)
        {
            SetMood(0, true);
        }
        else
        {
            icon.enabled = false;
            not.enabled = false;
            sr.enabled = false;
        }
    }
  
}
