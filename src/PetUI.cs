/*
 * Main-canvas controller for the menus, feeding, customization, hat shop and settings. Its panels
 * array is shared with Furniture and PetController, and panels[0] is the feed panel. CreateBerry
 * checks hunger, berry stock and stat cap, then spawns a berry that PetController eats.
 * Customization keeps two cursors, bodyPart and currHat: SetCustomizeOptions loads the sliders and
 * hat view from the save, SaveColor writes slider values back, and BuyHat spends berries and
 * coins. Most changes are saved immediately through SaveLoad.SaveData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PetUI : MonoBehaviour
{
    [Header("Menus")]
    public GameObject[] panels;
    public GameObject topMenu;
    public GameObject inventory;
    public Slider volumeSlider;

    [Header("Berry Buttons")]
    public GameObject berryObject;
    public ParticleSystem berryParticles;
    public Text energyAmt;
    public Text landAmt;
    public Text airAmt;

    [Header("Stat Text")]
    public Text energyText;
    public Text landText;
    public Text airText;

    [Header("Color Settings")]
    public Slider sliderR;
    public Slider sliderG;
    public Slider sliderB;
    public Text bodyPartText;

    [Header("Hat Settings")]
    public Text hatName;
    public Image hatImg;
    public Transform hatCost;
    public Sprite energyBerry;
    public Sprite landBerry;
    public Sprite airBerry;

    /// <summary>
    /// Both cursors start at 0 (Body and the first hat in the list) until Start reads the equipped
    /// hat.
    /// </summary>
    BodyPart bodyPart;
    int currHat;
    bool colorSlidersSet;

    MoodIndicator petMood;
    PetAppearance petAppearance;

    /// <summary>
    /// Must equal the number of BodyPart members so the left and right cycling wraps at Hat.
    /// </summary>
    int bodyPartLength = 5;
    enum BodyPart { Body, Eyes, Beak, Wings, Hat }

    private void Start()
    {
        SetInventory();
        volumeSlider.value = Save.current.volume;
        petMood = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<MoodIndicator>();
        petAppearance = GameObject.FindGameObjectWithTag("Player").GetComponent<PetAppearance>();
        // Starting on the equipped hat makes the first SetCustomizeOptions call show it rather
        // than hat 0.
        currHat = petAppearance.GetHat();
    }
    private void Update()
    {
        
    }

    public void LoadScene(int sceneIndex)
    {
        // Saving first keeps changes made in this scene when the next scene loads.
        SaveLoad.SaveData();
        SceneManager.LoadScene(sceneIndex);
    }

    public void ActivatePanel(GameObject panel)
    {
        panel.SetActive(true);
        topMenu.SetActive(false);

        // Only the given panel stays active among those in the array; a panel outside the array
        // stays open alongside none of them.
        foreach (GameObject p in panels)
        {
            if (panel != p)
            {
                p.SetActive(false);
            }
        }
    }

    public void DeactivatePanel()
    {
        // Closes the parent of the clicked UI element, so the button must be a direct child of the
        // panel it closes.
        EventSystem.current.currentSelectedGameObject.transform.parent.gameObject.SetActive(false);
        topMenu.SetActive(true);
    }

    public void DeactivatePanel(GameObject panel)
    {
        panel.SetActive(false);
        topMenu.SetActive(true);
    }

    public void ActivateTutorial(GameObject tutorial)
    {
        tutorial.SetActive(true);
        tutorial.GetComponentInChildren<TutorialPopup>().CheckActive();
    }

    public void SetInventory()
    {
        // The inventory's Text children must come in the order energy, land, air berries, then
        // coins.
        Text[] amounts = inventory.GetComponentsInChildren<Text>();
        amounts[0].text = "x" + Save.current.berryAmounts[0];
        amounts[1].text = "x" + Save.current.berryAmounts[1];
        amounts[2].text = "x" + Save.current.berryAmounts[2];
        amounts[3].text = "x" + Save.current.money;
    }

    public void SetStatText()
    {
        energyText.text = "Energy: " + Save.current.pet.energy;
        landText.text = "Land Speed: " + Save.current.pet.landSpeed;
        airText.text = "Air Speed: " + Save.current.pet.airSpeed;
    }

    public void SetBerryAmounts()
    {
        // Berry counts are indexed by casting BerryType to int, the same indexing CreateBerry and
        // BuyHat use.
        energyAmt.text = Save.current.berryAmounts[(int)Berry.BerryType.Energy].ToString();
        landAmt.text = Save.current.berryAmounts[(int)Berry.BerryType.Land].ToString();
        airAmt.text = Save.current.berryAmounts[(int)Berry.BerryType.Air].ToString();
    }

    public void CreateBerry(int berryType)
    {
        //Not hungry
        if(Save.current.pet.hunger == 0)
        {
            petMood.SetMood(0, false);
            // Invoke calls SetHungry by name a second later to restore the normal bubble.
            petMood.Invoke("SetHungry", 1f);
            return;
        }

        //Doesn't have berry
        if(Save.current.berryAmounts[berryType] == 0)
        {
            petMood.SetMood(-1, false);
            petMood.Invoke("SetHungry", 1f);
            return;
        }


        //Check energy/land/air amounts
        switch (berryType)
        {
            case 0: //Energy
                // A stat at 50 or more refuses another berry of that type, so a stat can reach at
                // most 50 through this path.
                if (Save.current.pet.energy >= 50)
                {
                    petMood.SetMood(1, false);
                    petMood.Invoke("SetHungry", 1f);
                    return;
                }
                break;

            case 1: //Land
                if (Save.current.pet.landSpeed >= 50)
                {
                    petMood.SetMood(2, false);
                    petMood.Invoke("SetHungry", 1f);
                    return;
                }
                break;

            case 2: //Air
                if (Save.current.pet.airSpeed >= 50)
                {
                    petMood.SetMood(3, false);
                    petMood.Invoke("SetHungry", 1f);
                    return;
                }
                break;
        }


        //Create berry
        Vector2 pos = Vector2.zero;
        // Every berry spawns at the world origin and PetController moves the pet under it.
        GameObject newBerry = Instantiate(berryObject, pos, Quaternion.identity);
        newBerry.transform.localScale = Vector3.one;
        //Set type
        newBerry.GetComponent<Berry>().berryType = (Berry.BerryType)berryType;
        newBerry.GetComponent<CircleCollider2D>().isTrigger = false;

        //Particles
        ParticleSystem newParticle = Instantiate(berryParticles, newBerry.transform.position, Quaternion.identity);
        // Parenting makes the particles follow the berry and go away when the berry is destroyed.
        newParticle.transform.parent = newBerry.transform;

        //Remove from amounts
        Save.current.berryAmounts[berryType]--;
        SetBerryAmounts();
        SetInventory();
        SaveLoad.SaveData();


        topMenu.SetActive(false);
        // Closing the menus leaves the screen clear while the berry falls; PetController reopens
        // the feed panel once it is eaten.
        panels[0].SetActive(false); //Close feed panel
    }


    public void SetBodyPartRight()
    {
        // Cycling wraps: from Hat (4) right goes to Body, and from Body left goes to Hat.
        if((int)bodyPart < bodyPartLength - 1)
        {
            bodyPart++;
        }
        else
        {
            bodyPart = BodyPart.Body;
        }

        // Clearing the flag before the sliders are reloaded stops SaveColor from writing the old
        // part's slider values into the newly selected part.
        colorSlidersSet = false;
        SetCustomizeOptions();
    }

    public void SetBodyPartLeft()
    {
        if ((int)bodyPart > 0)
        {
            bodyPart--;
        }
        else
        {
            // (BodyPart)5 - 1 gives Hat, the last member.
            bodyPart = (BodyPart)bodyPartLength - 1;
        }

        colorSlidersSet = false;
        SetCustomizeOptions();
    }

    public void SetHatRight()
    {
        // Hats wrap the same way: with four hats, right from index 3 returns to 0.
        if(currHat < petAppearance.hats.Length - 1)
        {
            currHat++;
        }
        else
        {
            currHat = 0;
        }

        SetCustomizeOptions();
    }

    public void SetHatLeft()
    {
        if(currHat > 0)
        {
            currHat--;
        }
        else
        {
            currHat = petAppearance.hats.Length - 1;
        }

        SetCustomizeOptions();
    }

    public void SetCustomizeOptions()
    {
        // The white default is used only if bodyPart holds a value outside the enum.
        float[] colors = new float[3] {1, 1, 1};

        switch (bodyPart)
        {
            case BodyPart.Body:
                // colors refers to the saved array itself; it is only read here.
                colors = Save.current.pet.bodyColor;
                break;
            case BodyPart.Wings:
                colors = Save.current.pet.wingColor;
                break;
            case BodyPart.Beak:
                colors = Save.current.pet.beakColor;
                break;
            case BodyPart.Eyes:
                colors = Save.current.pet.eyeColor;
                break;
            case BodyPart.Hat:
                colors = Save.current.pet.hatColor;
                break;
        }

        // Eyes start as zeros, so a fresh pet shows all three eye sliders at 0.
        sliderR.value = colors[0];
        sliderG.value = colors[1];
        sliderB.value = colors[2];

        bodyPartText.text = bodyPart.ToString();

        colorSlidersSet = true;


        //Hat options
        Hat hat = petAppearance.hats[currHat];
        hatName.text = hat.name;

        // A hat without a sprite shows a fully transparent image instead of the previous hat's
        // sprite.
        if(hat.sprite == null)
        {
            hatImg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            hatImg.color = Color.white;
            hatImg.sprite = hat.sprite;
        }


        //Check hat cost
        if(Save.current.hatsOwned[hat.index] == true)
        {
            //User owns hat, select hat
            hatCost.gameObject.SetActive(false);
            Save.current.pet.hat = hat.index;
            SaveLoad.SaveData();
            petAppearance.SetHat();
        }
        else
        {
            hatCost.gameObject.SetActive(true);

            //Set berry icon
            Berry.BerryType type = petAppearance.hats[currHat].berryType;
            switch (type)
            {
                case Berry.BerryType.Energy:
                    hatCost.GetComponentInChildren<Image>().sprite = energyBerry;
                    break;
                case Berry.BerryType.Land:
                    hatCost.GetComponentInChildren<Image>().sprite = landBerry;
                    break;
                case Berry.BerryType.Air:
                    hatCost.GetComponentInChildren<Image>().sprite = airBerry;
                    break;
            }
            //Set text
            hatCost.GetComponentsInChildren<Text>()[0].text = (Save.current.berryAmounts[(int)type] + "/" + petAppearance.hats[currHat].berryCost);
            hatCost.GetComponentsInChildren<Text>()[1].text = (Save.current.money + "/" + petAppearance.hats[currHat].coinCost);
        }



    }

    public void SaveColor()
    {
        // Returns while the sliders are being loaded, so a partly updated slider set is never
        // saved.
        if(colorSlidersSet == false)
        {
            return;
        }


        // The Color is only a carrier; its channels equal the slider values.
        Color newColor = new Color(sliderR.value, sliderG.value, sliderB.value);

        switch (bodyPart)
        {
            case BodyPart.Body:
                Save.current.pet.bodyColor[0] = newColor.r;
                Save.current.pet.bodyColor[1] = newColor.g;
                Save.current.pet.bodyColor[2] = newColor.b;
                break;
            case BodyPart.Wings:
                Save.current.pet.wingColor[0] = newColor.r;
                Save.current.pet.wingColor[1] = newColor.g;
                Save.current.pet.wingColor[2] = newColor.b;
                break;
            case BodyPart.Beak:
                Save.current.pet.beakColor[0] = newColor.r;
                Save.current.pet.beakColor[1] = newColor.g;
                Save.current.pet.beakColor[2] = newColor.b;
                break;
            case BodyPart.Eyes:
                Save.current.pet.eyeColor[0] = newColor.r;
                Save.current.pet.eyeColor[1] = newColor.g;
                Save.current.pet.eyeColor[2] = newColor.b;
                break;
            case BodyPart.Hat:
                Save.current.pet.hatColor[0] = newColor.r;
                Save.current.pet.hatColor[1] = newColor.g;
                Save.current.pet.hatColor[2] = newColor.b;
                break;
        }

        SaveLoad.SaveData();
        // Saving before SetColor means the appearance is redrawn from data already on disk.
        GameObject.FindGameObjectWithTag("Player").GetComponent<PetAppearance>().SetColor();

    }

    /// <summary>
    /// A hat needs both its berry cost and its coin cost. With a cost of 5 berries and 20 coins and
    /// a stock of 6 and 30, the purchase leaves 1 and 10. An owned hat returns silently, and a
    /// shortfall shows the refusal bubble.
    /// </summary>
    public void BuyHat()
    {
        Hat hat = petAppearance.hats[currHat];

        if (Save.current.hatsOwned[hat.index] == true)
        {
            return; //User already owns hat
        }
        else
        {
            if (Save.current.berryAmounts[(int)hat.berryType] >= hat.berryCost)
            {
                //Enough money
                if(Save.current.money >= hat.coinCost)
                {
                    Save.current.hatsOwned[hat.index] = true;
                    Save.current.berryAmounts[(int)hat.berryType] -= hat.berryCost;
                    Save.current.money -= hat.coinCost;
                    SetInventory();
                    SaveLoad.SaveData();
                    // SetCustomizeOptions now finds the hat owned, so it also equips and saves it.
                    SetCustomizeOptions();
                    petAppearance.SetHat();
                    return; //Bought hat successfully
                }
                
            }

        }

        // The refusal uses no icon, only the "not" overlay and the buzz.
        petMood.SetMood(-1, false);
        petMood.Invoke("SetHungry", 1f);
    }

    public void ResetData()
    {
        // The fresh Save is written at once so the next load starts from default data.
        Save.current = new Save();
        SaveLoad.SaveData();
        Debug.Log("DATA RESET");

        // Destroying the persistent GameController lets scene 0 create a new one, whose Awake
        // reloads the reset data and runs the migrations again.
        Destroy(GameController.instance.gameObject);
        SceneManager.LoadScene(0);
    }

    public void SetVolume(float v)
    {
        // The new volume is applied right away but stored on disk only at the next
        // SaveLoad.SaveData.
        Save.current.volume = v;
        GameController.instance.SetVolume();
    }

    public void ExitGame()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }

   
}
