/*
 * Drives the pet's movement and berry eating. Start begins the eating animation and sets the mood
 * bubble. FixedUpdate either walks toward a fixed target set by EndEating, or slides horizontally
 * under the current Collectable berry. When the pet touches a berry it raises the matching stat,
 * uses up one hunger, saves, refreshes appearance and the feed panel, spawns crumbs in the stat's
 * color and destroys the berry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PetController : MonoBehaviour
{
    public float moveSpeed;
    public Vector2 centerRoomPos;

    [Header("Customization")]
    public GameObject customizationPanel;
    public Vector2 customizationPos;

    [Header("Feed")]
    public GameObject feedPanel;
    public Vector2 feedPos;

    public ParticleSystem crumbs;
    public Color energyColor;
    public Color landColor;
    public Color airColor;

    private bool moveToTarget;
    private Vector2 target;

    private Animator anim;
    private AudioSource audioSrc;

    private PetUI petUI;
    private void Start()
    {
        petUI = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<PetUI>();

        audioSrc = GetComponent<AudioSource>();

        //Start eating
        anim = GetComponent<Animator>();
        anim.SetBool("Eating", true);

        GetComponentInChildren<MoodIndicator>().SetHungry();
    }

    private void FixedUpdate()
    {
        if (moveToTarget)
        {
            // moveSpeed is a distance per physics step, not scaled by time.
            transform.position = Vector2.MoveTowards(transform.position, target, moveSpeed);


            //Finished moving
            if(target == (Vector2)transform.position)
            {
                moveToTarget = false;
            }
        }
        //Follow food
        else if (GameObject.FindGameObjectWithTag("Collectable") != null)
        {
            // Only x follows the berry; keeping the pet's own y makes it walk along the floor
            // under the falling berry.
            target = new Vector2(GameObject.FindGameObjectWithTag("Collectable").transform.position.x, transform.position.y);
            transform.position = Vector2.MoveTowards(transform.position, target, moveSpeed);
        }

    }

    

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Collectable"))
        {
            audioSrc.Play();

            Color particleColor = Color.black;

            //Check type
            switch (collision.gameObject.GetComponent<Berry>().berryType)
            {
                case Berry.BerryType.Energy:
                    Save.current.pet.energy++;
                    particleColor = energyColor;
                    break;
                case Berry.BerryType.Land:
                    Save.current.pet.landSpeed++;
                    particleColor = landColor;
                    break;
                case Berry.BerryType.Air:
                    Save.current.pet.airSpeed++;
                    particleColor = airColor;
                    break;
            }
            //Reduce amount of food
            Save.current.pet.hunger--;

            // The stat and hunger change is saved before any visuals update.
            SaveLoad.SaveData();

            //Update sprite
            GetComponent<PetAppearance>().SetGrowth();

            //Open UI
            petUI.topMenu.SetActive(true);
            // Panel 0 is the feed panel; reopening it lets the player feed again right away.
            petUI.panels[0].SetActive(true);
            petUI.SetStatText();

            //Eat animation
            ParticleSystem newCrumbs = Instantiate(crumbs, collision.gameObject.transform.position, Quaternion.identity);
            ParticleSystem.MainModule main = newCrumbs.main;
            // The main module writes through to the spawned system, so each burst takes the eaten
            // berry's stat color.
            main.startColor = particleColor;

            // With the berry gone, FixedUpdate stops following once no other Collectable remains.
            Destroy(collision.gameObject);

        }
    }

    public void EndEating()
    {
        // The pet leaves its eating pose and walks to the room center only while feed or customize
        // is open; otherwise it stays put.
        if(petUI.panels[0].activeSelf == true || petUI.panels[1].activeSelf == true) //Feed or Customize panels open
        {
            anim.SetBool("Eating", false);

            moveToTarget = true;
            target = centerRoomPos;
        }
    }
}
