/*
 * Persistent singleton that loads the save, brings older save data up to the current array sizes,
 * counts the pet's age and applies the saved volume. The first instance survives scene loads; any
 * later copy destroys itself before touching data. The hat migration reads the hat list from a
 * Player-tagged object with PetAppearance, which must be present in the first scene.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    public AudioMixer mainMixer;

    public static GameController instance;
    private GameObject player;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Returning here keeps a duplicate from loading the save again and overwriting the
            // values the live instance already changed.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        // Data has to be loaded before the migrations below, since they all read and patch
        // Save.current.
        SaveLoad.LoadData();

        player = GameObject.FindGameObjectWithTag("Player");


        // Old entries are copied into the front of the new nine-slot array; added slots start as
        // false, so new tutorials count as unread.
        if (Save.current.tutorialsRead.Length != 9)
        {
            bool[] prevBool = Save.current.tutorialsRead;
            Save.current.tutorialsRead = new bool[9];
            for (int i = 0; i < prevBool.Length; i++)
            {
                Save.current.tutorialsRead[i] = prevBool[i];
            }
            Debug.Log("SAVE VARIABLE tutorialsRead UPDATED FROM A PREVIOUS VERSION");
        }

        if (Save.current.hatsOwned == null)
        {
            Save.current.hatsOwned = new bool[player.GetComponent<PetAppearance>().hats.Length];
            // With no saved ownership at all, only hat 0 starts as owned.
            Save.current.hatsOwned[0] = true;
            Debug.Log("SAVE VARIABLE hatsOwned UPDATED FROM A PREVIOUS VERSION");
        }
        else if(Save.current.hatsOwned.Length != player.GetComponent<PetAppearance>().hats.Length)
        {
            bool[] prevBool = Save.current.hatsOwned;
            Save.current.hatsOwned = new bool[player.GetComponent<PetAppearance>().hats.Length];
            for (int i = 0; i < prevBool.Length; i++)
            {
                Save.current.hatsOwned[i] = prevBool[i];
            }
            Debug.Log("SAVE VARIABLE hatsOwned UPDATED FROM A PREVIOUS VERSION");
        }


        if (Save.current.pet.hatColor == null)
        {
            Save.current.pet.hatColor = new float[] { 1, 1, 1 };
            Debug.Log("SAVE VARIABLE pet.hatColor UPDATED FROM A PREVIOUS VERSION");
        }
    }

    private void Start()
    {
        SetVolume();
    }

    private void Update()
    {
        // Age grows in seconds of play while the game runs; it is stored on disk only when
        // something calls SaveLoad.SaveData.
        Save.current.age += Time.deltaTime;
    }

    public void SetVolume()
    {
        // The mixer must expose a parameter named "Volume"; the saved value is passed through
        // unchanged.
        mainMixer.SetFloat("Volume", Save.current.volume);
    }
}
