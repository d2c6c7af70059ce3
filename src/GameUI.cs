/*
 * Drives the level's music and end screen. The Intro coroutine waits until time is unpaused, plays
 * the starting clip and then flies the intro text out when that clip ends. Update then replays the
 * day clip whenever nothing is playing and switches once to the night clip. It starts no music
 * after LevelController reports game over, when GameOverScreen shows the scores and plays the
 * jingle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
	public GameObject introText;

	[Header("Background Noise")]
	public AudioClip day;
	public AudioClip night;

	[Header("Game Over")]
	public GameObject gameOverPanel;
	public Text resultsText;
	public AudioClip endJingle;

	private bool introPlayed;
	private bool isNight;
	private AudioSource audioSrc;
	private LevelController levelControl;

	private void Start()
	{
		audioSrc = GetComponent<AudioSource>();
		levelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();

		StartCoroutine(Intro());
	}

	private void Update()
	{
		if (introPlayed && !audioSrc.isPlaying && !levelControl.gameOver) // Play the Day BGM when not playing
		{
			audioSrc.clip = day;
			audioSrc.Play();
		}
		else if (!isNight && ((int)Time.timeSinceLevelLoad) == 40 && !levelControl.gameOver) // When 40 seconds have elapsed, play Night BGM
		{
			isNight = true;
			audioSrc.Stop();
			audioSrc.clip = night;
			audioSrc.Play();
		}
	}

	public void LoadScene(int buildIndex)
	{
		SceneManager.LoadScene(buildIndex);
	}

	public void GameOverScreen(int height, int berries, int coins, int totalScore)
	{
		gameOverPanel.GetComponent<Animator>().SetBool("FlyIn", true);
		resultsText.text = "Height: " + height + "\n" + "Berries: " + berries + "\n" + "Coins: " + coins + "\n" + "Total Score: " + totalScore;
		audioSrc.Stop();
		audioSrc.PlayOneShot(endJingle);
	}

	private System.Collections.IEnumerator Intro()
	{
		while (Time.timeScale == 0)
		{
			yield return null;
		}

		audioSrc.Play(); // Start playing the song
		introPlayed = true;

		// WaitForSeconds uses scaled time, so pausing also delays the intro text.
		float waitTime = audioSrc.clip.length;
		yield return new WaitForSeconds(waitTime); // Wait till the song is finished

		introText.GetComponent<Animator>().SetBool("FlyOut", true); // Make intro text fly away

		yield return null;
	}
}
