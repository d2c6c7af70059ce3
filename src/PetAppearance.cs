/*
 * Drives how the pet looks and moves on screen from the saved pet data in Save.current. Start
 * caches components, reads the facing from the starting x-scale, then applies colours,
 * growth-stage sprites and the hat. Each frame Update sets the Walking animation and flips the
 * x-scale to face the direction of motion, while LateUpdate records the position that the next
 * Update compares against. When a stat crosses a size threshold, SetGrowth calls PartChange to
 * play the growth effects, and the Growth animation's end calls EndGrowth to show a tutorial
 * popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PetAppearance : MonoBehaviour
{

    /// <summary>
    /// Unsigned size of the pet, taken from the starting x-scale; Update multiplies it by direction
    /// to flip the sprite.
    /// </summary>
    float scale;
    public ParticleSystem growthParticles;
    Vector2 prevPos;

    [Header("Tiny Parts")]
    public int maxTiny;
    public Sprite tinyBeak, tinyWing, tinyFoot1, tinyFoot2;

    [Header("Regular Parts")]
    public int maxReg;
    public Sprite regBeak,  regWing,  regFoot1,  regFoot2;

    [Header("Large Parts")]
         public Sprite largeBeak, largeWing, largeFoot1, largeFoot2;

    [Header("Sprite Renderers")]
    public SpriteRenderer bodySr, beakSr, eyesSr, wingSr, footSr1, footSr2, hatSr;
    SpriteRenderer[] childSr;

    Animator anim;
    Rigidbody2D rb2d;

    [Header("Tutorial Popups (Pet Scene ONLY)")]
    public TutorialPopup growthPopup1;
    public TutorialPopup growthPopup2;
    MoodIndicator mood;

    [Header("Hats")]
    public Hat[] hats;

    int direction = 1;

    /// <summary>
    /// Start calls SetColor before SetHat, and SetHat calls SetColor again after assigning the hat
    /// sprite.
    /// </summary>
    private void Start()
    {
        prevPos = transform.position;
        childSr = bodySr.gameObject.GetComponentsInChildren<SpriteRenderer>();

        anim = GetComponent<Animator>();
        mood = GetComponentInChildren<MoodIndicator>();

        if (SceneManager.GetActiveScene().buildIndex == 1)
            rb2d = GetComponent<Rigidbody2D>();

        scale = transform.localScale.x;
        // A negative starting x-scale means the pet begins facing the other way, so the sign moves
        // into direction and scale stays positive.
        if (scale < 0)
        {
            scale *= -1;
            direction = -1;
        }

        SetColor();
        SetGrowth();
        SetHat();
    }

    void Update()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        // In scene 0, movement is found by comparing against the position that LateUpdate stored;
        // other scenes read the Rigidbody2D velocity, with a 0.1 dead zone.
        if (scene == 0)
        {
            if (transform.position.x != prevPos.x)
            {
                anim.SetBool("Walking", true);
                if (transform.position.x < prevPos.x)
                    direction = 1; //left
                else if (transform.position.x > prevPos.x)
                    direction = -1; //right
            }
            else
                anim.SetBool("Walking", false);
            
        } else
        {
            if (Mathf.Abs(rb2d.velocity.x) > 0.1f)
            {
                anim.SetBool("Walking", true);
                if (rb2d.velocity.x < 0) //going left
                    direction = 1;
                else if (rb2d.velocity.x > 0) //going right
                    direction = -1;
            }
            else
                anim.SetBool("Walking", false);
        }
        

        // Moving left gives a positive x-scale and moving right a negative one; when standing
        // still the last direction is kept.
        transform.localScale = new Vector3(direction * scale, scale, 1);
    }

    void LateUpdate()
    {
        // Storing the position after every Update has run lets the next frame's Update detect
        // movement.
        prevPos = transform.position;
    }

    public void SetColor()
    {
        Pet pet = Save.current.pet;
        bodySr.color = new Color(pet.bodyColor[0], pet.bodyColor[1], pet.bodyColor[2]);
        beakSr.color = new Color(pet.beakColor[0], pet.beakColor[1], pet.beakColor[2]);
        eyesSr.color = new Color(pet.eyeColor[0], pet.eyeColor[1], pet.eyeColor[2]);
        wingSr.color = new Color(pet.wingColor[0], pet.wingColor[1], pet.wingColor[2]);

        // The hat colour is only applied when the current hat allows customizing; otherwise white
        // leaves the sprite untinted.
        if (hats[GetHat()].customizeColor)
            hatSr.color = new Color(pet.hatColor[0], pet.hatColor[1], pet.hatColor[2]);
        else
            hatSr.color = Color.white;
    }

    /// <summary>
    /// Each stat picks a size from the same thresholds, for example with maxTiny 5 and maxReg 10 an
    /// energy of 7 gives the regular wing and 11 gives the large one.
    /// </summary>
    public void SetGrowth()
    {
        Pet pet = Save.current.pet;

        // Store current parts
        string prevWingSprite = wingSr.sprite.name;
        string prevBeakSprite = beakSr.sprite.name;
        string prevFootSprite = footSr1.sprite.name;

        // Set parts
        if (pet.energy <= maxTiny)
            wingSr.sprite = tinyWing;
        else if (pet.energy <= maxReg)
            wingSr.sprite = regWing;
        else
            wingSr.sprite = largeWing;

        if (pet.landSpeed <= maxTiny)
        {
            footSr1.sprite = tinyFoot1;
            footSr2.sprite = tinyFoot2;
        }
        else if (pet.landSpeed <= maxReg)
        {
            footSr1.sprite = regFoot1;
            footSr2.sprite = regFoot2;
        }
        else
        {
            footSr1.sprite = largeFoot1;
            footSr2.sprite = largeFoot2;
        }

        if (pet.airSpeed <= maxTiny)
            beakSr.sprite = tinyBeak;
        else if (pet.airSpeed <= maxReg)
            beakSr.sprite = regBeak;
        else
            beakSr.sprite = largeBeak;

        // Growth reactions are skipped while scene time is still zero. Only the first changed
        // part, checked in the order wings, feet, beak, triggers PartChange; if none changed, the
        // mood shows hungry.
        if (Time.timeSinceLevelLoad > 0)
        {
            // mood indicator
            if (wingSr.sprite.name != prevWingSprite) //if wings changed
            {
                PartChange(1, pet.energy);
            }
            else if (footSr1.sprite.name != prevFootSprite) //if feet changed
            {
                PartChange(2, pet.landSpeed);
            }
            else if (beakSr.sprite.name != prevBeakSprite) //if beak changed
            {
                PartChange(3, pet.airSpeed);
            }
            else
            {
                mood.SetHungry();
            }
        }
    }

    /// <summary>
    /// Returns the position in the hats array, not the hat's index field, so it stays correct after
    /// SortHats reorders the array.
    /// </summary>
    public int GetHat()
    {
        for (int i = 0; i < hats.Length; i++)
        {
            if (Save.current.pet.hat == hats[i].index)
                return i;
        }
        return -1;
    }

    public void SetHat()
    {
        for (int i = 0; i < hats.Length; i++)
        {
            if (Save.current.pet.hat == hats[i].index)
            {
                hatSr.sprite = hats[i].sprite;
                SetColor();
            }
        }
    }

    // Runs in: End of Growth animation
    public void EndGrowth()
    {
        anim.SetBool("Growth", false);
        Pet pet = Save.current.pet;
        // The second popup wins if any stat has reached the large range, and the first one shows
        // if any stat is only past the tiny range.
        if (pet.energy > maxReg || pet.landSpeed > maxReg || pet.airSpeed > maxReg)
        {
            growthPopup2.transform.parent.gameObject.SetActive(true);
            growthPopup2.CheckActive();
        }
        else if (pet.energy > maxTiny || pet.landSpeed > maxTiny || pet.airSpeed > maxTiny)
        {
            growthPopup1.transform.parent.gameObject.SetActive(true);
            growthPopup1.CheckActive();
        }
    }

    public void PartChange(int moodIndex, int newStat)
    {
        mood.SetMood(moodIndex, true);
        // Shows the part's mood, then switches back to hungry one second later.
        mood.Invoke("SetHungry", 1);
        anim.SetBool("Growth", true);
        // The particles spawn a quarter unit below the pet and are rotated -90 degrees about the x
        // axis.
        Vector2 growthPos = new Vector2(transform.position.x, transform.position.y - 0.25f);
        ParticleSystem newGrowth = Instantiate(growthParticles, growthPos, Quaternion.identity);
        newGrowth.transform.Rotate(Vector3.left * 90);
    }

    /// <summary>
    /// Bubble sort that orders the hats by ascending coin cost, swapping neighbours in place.
    /// </summary>
    public void SortHats()
    {
        for (int i = 0; i < hats.Length - 1; i++)
        {
            for (int j = 0; j < hats.Length - 1 - i; j++)
            {
                if (hats[j].coinCost > hats[j + 1].coinCost)
                {
                    Hat temp = hats[j];
                    hats[j] = hats[j + 1];
                    hats[j + 1] = temp;
                }
            }
        }
    }
}
