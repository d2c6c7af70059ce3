/*
 * Swaps a furniture object's sprite according to how far one saved stat has progressed toward a
 * goal, and shows that stat as a hover label. Start reads the stat chosen in the inspector from
 * Save.current and builds the label text. SetFurniture then picks one of three sprites and appends
 * the next target to the label. OnMouseEnter shows the label at the object's screen position, but
 * not while any PetUI panel is open or a Collectable exists. A MainCanvas-tagged object carrying
 * PetUI must exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Furniture : MonoBehaviour
{
    public Stat stat;
    public Text statText;
    public Sprite sprite1;
    public Sprite sprite2;


    [Header("Prefab Values")]
    public Sprite noteSprite;
    public int highScoreGoal;
    public int totalScoreGoal;
    public int coinGoal;
    public int berryGoal;


    public GameObject tutorial;

    private string statInfo;
    private SpriteRenderer sr;
    private GameObject[] panels;

    public enum Stat { HighScore, TotalScore, Coins, Berries }

    private void Start()
    {
        statText.gameObject.SetActive(false);
        sr = GetComponent<SpriteRenderer>();

        // The panel list is captured once here and shared with PetUI, so hover checks see the same
        // panel objects the menus toggle.
        panels = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<PetUI>().panels;


        switch (stat)
        {
            case Stat.HighScore:
                statInfo = "High score: " + Save.current.highScore;
                SetFurniture(Save.current.highScore, highScoreGoal);
                break;
            case Stat.TotalScore:
                statInfo = "Total score: " + Save.current.totalScore;
                SetFurniture(Save.current.totalScore, totalScoreGoal);
                break;
            case Stat.Coins:
                statInfo = "Coins collected: " + Save.current.totalMoney;
                SetFurniture(Save.current.totalMoney, coinGoal);
                break;
            case Stat.Berries:
                statInfo = "Berries collected: " + Save.current.totalBerries;
                SetFurniture(Save.current.totalBerries, berryGoal);
                break;
        }
    }

    private void OnMouseEnter()
    {
        foreach (GameObject panel in panels)
        {
            if (panel.activeInHierarchy)
            {
                return;
            }
        }

        if (GameObject.FindGameObjectWithTag("Collectable"))
        {
            return;
        }
        

        statText.gameObject.SetActive(true);
        statText.text = statInfo;
        // The label is a UI element, so the object's world position is converted to screen
        // coordinates to place it over the furniture.
        statText.transform.position = Camera.main.WorldToScreenPoint(transform.position);
    }


    private void OnMouseExit()
    {
        statText.gameObject.SetActive(false);
    }

    void SetFurniture(int currStat, int goal)
    {
        // The halfway mark uses integer division: with goal 10, a stat of 4 shows the note sprite
        // and label "x: 4/5", 7 shows sprite1 and "x: 7/10", and 10 or more shows sprite2 with no
        // target. With an odd goal of 7 the halfway mark is 3.
        if (currStat < goal / 2)
        {
            //No furniture
            sr.sprite = noteSprite;
            statInfo += "/" + goal / 2;
        }
        else if (currStat < goal)
        {
            //Half furniture
            sr.sprite = sprite1;
            statInfo += "/" + goal;
            // The tutorial popup is opened only at the half stage, and CheckActive is left to
            // decide whether it stays visible.
            tutorial.SetActive(true);
            tutorial.GetComponentInChildren<TutorialPopup>().CheckActive();
        }
        else
        {
            //Full furniture
            sr.sprite = sprite2;
        }
    }
}
