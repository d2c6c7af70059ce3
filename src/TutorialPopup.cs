/*
 * Shows one line of a text asset as a tutorial popup and records in Save.current.tutorialsRead
 * that it has been seen. The same index picks both the text line and the read flag. CheckActive
 * hides the parent object if the flag is set; otherwise it shows the parent, pauses the game,
 * marks the flag and saves, and Unpause restores time. With checkBerries on and all three berry
 * counts at zero, it closes the feed panel and switches to the altLine text without marking
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
    public int tutorialLine;
    public bool activeOnStart;
    public TextAsset textFile;

    public Text textObject;

    [Header("Feed Tutorial")]
    public bool checkBerries;
    public GameObject feedPanel;

    [Tooltip("Will display when player has no berries.")]
    public int altLine;

    /// <summary>
    /// Holds the starting index, because tutorialLine can be overwritten with altLine.
    /// </summary>
    private int originalLine;
    private GameObject parentObj;

    private void Awake()
    {
        parentObj = transform.parent.gameObject;
        originalLine = tutorialLine;
        LoadDialogue(textFile);
    }

    void Start()
    {
        if (activeOnStart)
        {
            CheckActive();
        }
    }

    public void CheckActive()
    {
        // Covers calls made before Awake has set parentObj.
        if(!parentObj)
        {
            parentObj = transform.parent.gameObject;
        }

        if(Save.current.tutorialsRead[tutorialLine])
        {
            parentObj.SetActive(false);
        }
        else
        {
            parentObj.SetActive(true);
            // Time stays frozen until Unpause is called.
            Time.timeScale = 0;

            if (checkBerries)
            {
                int[] berryInv = Save.current.berryAmounts;

                if ((berryInv[0] == 0) && (berryInv[1] == 0) && (berryInv[2] == 0) && !Save.current.tutorialsRead[tutorialLine] && !Save.current.tutorialsRead[altLine])
                {
                    GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<PetUI>().DeactivatePanel(feedPanel);
                    tutorialLine = altLine;
                    LoadDialogue(textFile);
                }
                else
                {
                    // Once the player has berries, both the original and the alternate flags are
                    // set, so neither popup appears again.
                    Save.current.tutorialsRead[originalLine] = true;
                    Save.current.tutorialsRead[altLine] = true;
                    SaveLoad.SaveData();
                }
            }
            else
            {
                Save.current.tutorialsRead[tutorialLine] = true;
                SaveLoad.SaveData();
            }
        }
    }

    public void Unpause()
    {
        Time.timeScale = 1;
    }

    private void LoadDialogue(TextAsset textToLoad)
    {
        string[] lines = textToLoad.text.Split('\n');

        // tutorialLine must be below the file's line count, or this throws.
        textObject.text = lines[tutorialLine];
    }
}
