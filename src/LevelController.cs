using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spawns platforms, walls and falling objects ahead of the player, runs the level timer and sky
/// colour, and saves totals on game over.
/// </summary>
public class LevelController : MonoBehaviour
{
	[Header("Platform Spawning")]
	public GameObject platformPrefab;
	public GameObject rowPrefab;
	public GameObject spikePrefab;
	public float horOffset;
	public float vertOffset;
	/// <summary>
	/// Random.Range(0, longChance) hits 0 once in longChance rolls; 1 always spawns a row.
	/// </summary>
	public int longChance; // 1 in longChance chance of spawning row
	/// <summary>
	/// A spike appears when the roll equals platChance - 2, so platChance must be at least 2 for
	/// spikes to appear.
	/// </summary>
	public int platChance; // 1 in platChance chance of spawning spike

	[Header("Wall Spawning")]
	public GameObject wallPrefab;
	public float wallX;

	[Header("Falling Object Spawning")]
	public GameObject berry;
	public GameObject owie;
	public Image warningImg;
	public float spawnX;
	public float spawnYOffset;

	[Header("Time")]
	public int levelTime;
	public Text timeText;

	// Day color shouldn't change
	[Header("Background")]
	public SpriteRenderer sky;
	public Color sunsetCol; // Color for when the sky is done transitioning (20 seconds before level end)
	public Color nightCol; // Color for when the sky is done transitioning (Level end)
	public float skyFadeTime;

	[HideInInspector]
	public bool gameOver;
	[HideInInspector]
	public int berries;
	[HideInInspector]
	public int coins;

	private int height;
	private float levelTimer;
	private float currPlatHeight;
	private float currWallHeight = -0.5f;
	private float orthSize;
	private float cameraHeight;
	private GameObject player;
	private bool sunsetStarted;
	private bool nightStarted;

	private void Start()
	{
		orthSize = Camera.main.orthographicSize;
		cameraHeight = Camera.main.transform.position.y;
		// First platform row sits vertOffset above the bottom edge of the view.
		currPlatHeight = -orthSize + cameraHeight + vertOffset;
		player = GameObject.FindGameObjectWithTag("Player");

		// Fill the initial view; these loops never end if vertOffset is not positive.
		do
		{
			SpawnPlatforms();
		} while (currPlatHeight < orthSize + cameraHeight);

		do
		{
			SpawnWalls();
		} while (currWallHeight < orthSize + cameraHeight);

		levelTimer = levelTime;
		timeText.text = levelTime.ToString();

		InvokeRepeating("SpawnObjects", 1f, 1f);

		// Hunger is set on entering the level.
		Save.current.pet.hunger = 3;
	}

	private void Update()
	{
		if (!gameOver)
		{
			// The timer is counted in seconds down from levelTime; the int casts hold each
			// threshold for a whole second, and the flags keep each fade single.
			if (levelTimer > 0)
			{
				levelTimer -= Time.deltaTime;
				timeText.text = ((int)levelTimer).ToString();
				if ((int)levelTimer == 40 && !sunsetStarted)
				{
					sunsetStarted = true;
					StartCoroutine(SkyColor(sunsetCol, skyFadeTime)); // Change the sky to sunset color
				}
				else if ((int)levelTimer == 20 && !nightStarted)
				{
					nightStarted = true;
					StartCoroutine(SkyColor(nightCol, skyFadeTime)); // Change the sky to night color
				}
			}
			else
			{
				GameOver();
			}
		}

		if (player != null)
		{
			// Spawn platforms if player is 1/2 screen height to end
			if (currPlatHeight - player.transform.position.y <= orthSize + 1)
			{
				SpawnPlatforms();
			}

			// Spawn walls if player is 1/2 screen height to end
			if (currWallHeight - player.transform.position.y <= orthSize + 1)
			{
				SpawnWalls();
			}

			// Update height
			if (height < player.transform.position.y)
			{
				height = (int)player.transform.position.y;
			}
		}
	}

	/// <summary>
	/// Can be reached from the timer, the destroyer, a hazard hit or falling off screen; only the
	/// first call ends the run, so the totals are added once.
	/// </summary>
	public void GameOver()
	{
		if (gameOver)
		{
			return;
		}

		gameOver = true;
		player.GetComponent<PlayerController>().dead = true;
		player.transform.parent = null;

		// Each unit of height, berry and coin is worth one point, e.g. 30 + 4 + 2 = 36.
		int totalScore = height + berries + coins;

		// Update stats
		Save.current.totalScore += totalScore; // Add the score to total score
		Save.current.totalBerries += berries; // Add the berries to total berries
		Save.current.totalMoney += coins; // Add the coins to total money

		if (Save.current.highScore < totalScore)
		{
			Save.current.highScore = totalScore; // Update high score if you got a new high score
		}

		// Stops any sky fade still running so it does not fight the night fade.
		StopAllCoroutines();
		StartCoroutine(SkyColor(nightCol, skyFadeTime)); // Change the sky to night color
		GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<GameUI>().GameOverScreen(height, berries, coins, totalScore);

		SaveLoad.SaveData();
	}

	/// <summary>
	/// Called every second; half owies, half berries.
	/// </summary>
	private void SpawnObjects()
	{
		if (gameOver)
		{
			return;
		}

		float x = Random.Range(-spawnX, spawnX);
		Vector2 spawnPt = new Vector2(x, Camera.main.transform.position.y + orthSize + spawnYOffset);

		// Object to be spawned
		int rnd = Random.Range(0, 2);
		GameObject obj = rnd == 0 ? owie : berry;

		// Spawn the object
		Instantiate(obj, spawnPt, Quaternion.identity);

		// Spawn the warning prefab for it
		spawnPt.y = Camera.main.transform.position.y + orthSize - warningImg.sprite.bounds.size.y / 2; // Place at bottom of screen
		spawnPt = Camera.main.WorldToScreenPoint(spawnPt);

		Image img = Instantiate(warningImg, spawnPt, Quaternion.identity);
		img.transform.SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform);
	}

	private void SpawnPlatforms()
	{
		Vector2 plat;
		int numObjs = 0; // Number of actual platforms
		int rnd = Random.Range(0, longChance);

		// Holds spikes to destroy
		GameObject[] spikes = new GameObject[3];

		// Should spawn row otherwise spawn individually
		if (rnd == 0)
		{
			plat = new Vector2(0, currPlatHeight);
			GameObject row = Instantiate(rowPrefab, plat, Quaternion.identity);
			SpawnPlatformRow(row);
		}
		else
		{
			int index = 0;
			// Steps of horOffset from -horOffset to +horOffset give exactly three columns when
			// horOffset is positive.
			for (float i = -horOffset; i <= horOffset; i += horOffset)
			{
				rnd = Random.Range(0, platChance);
				plat = new Vector2(i, currPlatHeight);
				if (rnd == platChance - 2)
				{
					GameObject spike = Instantiate(spikePrefab, plat, Quaternion.identity);
					spikes[index] = spike;
					index++;
				}
				else
				{
					Instantiate(platformPrefab, plat, Quaternion.identity);
					numObjs++;
				}
			}

			// If row should have atleast one platform, but none have been spawned
			// BUT ONLY SPAWN ON EVEN NUMBERS!
			if (numObjs == 0 && currPlatHeight % 2 == 0)
			{
				foreach (GameObject spike in spikes) // Remove spikes
				{
					// Spikes fill the array from index 0, so the first empty slot ends the list.
					if (spike)
					{
						Destroy(spike);
					}
					else
					{
						break;
					}
				}
				// The cast truncates, so the replacement platform lands on a whole x between
				// -horOffset and horOffset.
				rnd = (int)Random.Range(-horOffset, horOffset);  // Add a random platform
				plat = new Vector2(rnd, currPlatHeight);
				Instantiate(platformPrefab, plat, Quaternion.identity);
			}
		}

		currPlatHeight += vertOffset;
	}

	/// <summary>
	/// Walls are one unit tall; a pair, mirrored on the right, is placed per step.
	/// </summary>
	private void SpawnWalls()
	{
		Vector2 wall = new Vector2(-wallX, currWallHeight);
		Instantiate(wallPrefab, wall, Quaternion.identity);

		wall = new Vector2(wallX, currWallHeight);
		GameObject rightWall = Instantiate(wallPrefab, wall, Quaternion.identity);
		rightWall.GetComponent<SpriteRenderer>().flipX = true;

		currWallHeight++;
	}

	/// <summary>
	/// Every layout has at least three entries, which the neighbour checks rely on for locations[1]
	/// and locations[i + 1].
	/// </summary>
	private void SpawnPlatformRow(GameObject rowObj)
	{
		// Get a random row
		float[] locations;
		int select = Random.Range(0, 5);
		switch (select)
		{
			case 0:
				locations = new float[5] { -6f, -3f, 0f, 3f, 6f };
				break;
			case 1:
				locations = new float[4] { -6f, -3f, 3f, 6f };
				break;
			case 2:
				locations = new float[3] { -3f, 0f, 3f };
				break;
			case 3:
				locations = new float[4] { -6f, -3f, 0f, 6f };
				break;
			case 4:
				locations = new float[4] { -6f, 0f, 3f, 6f };
				break;
			default:
				locations = new float[1];
				break;
		}

		// Set row platform locations and resize any obj that is bordering a gap
		for (int i = 0; i < locations.Length; i++)
		{
			Vector2 loc = new Vector2(locations[i], currPlatHeight);

			GameObject obj = Instantiate(platformPrefab, loc, Quaternion.identity);
			obj.transform.parent = rowObj.transform;

			// Row shouldn't have multiple platforms
			obj.GetComponent<Platform>().maxRnd = 1;

			// Row shouldn't have RB or Platform Effector
			Destroy(obj.GetComponent<Rigidbody2D>());
			Destroy(obj.GetComponent<PlatformEffector2D>());

			// Get the box collider
			BoxCollider2D collider = obj.GetComponent<BoxCollider2D>();
			// Make sure it's part of the composit
			collider.usedByComposite = true;
			// Default size
			collider.size = new Vector2(3.0f, 0.5f);

			// Check if first platform
			if (i == 0)
			{
				// If the second platform is not adjacent, then trim it
				if (locations[1] - locations[0] != 3f)
				{
					// Resize the size to be from the left most
					collider.size = new Vector2(2.9f, 0.5f);
				}
				else
				{
					// Move it to the right to be centered
					collider.offset = new Vector2(0.1f, -0.1f);
				}

			}
			// Check if last platform
			else if (i == locations.Length - 1)
			{
				// If the second to last platform is not adjacent, then trim it
				if (locations[i] - locations[i - 1] != 3f)
				{
					// Resize the size to be from the left most
					collider.size = new Vector2(2.9f, 0.5f);
				}
				else
				{
					// Move it to the left to be centered
					collider.offset = new Vector2(-0.1f, -0.1f);
				}
			}
			else
			{
				// Check if next to something on the right
				if (locations[i] - locations[i - 1] != 3f)
				{
					// Move it to the right to be centered
					collider.offset = new Vector2(0.1f, -0.1f);
				}
				// Check if next to something on the left
				else if (locations[i + 1] - locations[i] != 3f)
				{
					// Move it to the left to be centered
					collider.offset = new Vector2(-0.1f, -0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Steps assume 60 frames per second; at another frame rate the colour overshoots or stops
	/// short. E.g. 2 seconds gives 120 steps of (new - old) / 120.
	/// </summary>
	private System.Collections.IEnumerator SkyColor(Color newColor, float seconds)
	{
		Color oldColor = sky.color;
		Color newSkyColor = oldColor;
		float coroutineTimer = 0;
		float steps = seconds * 60.0f;
		float deltaR = (newColor.r - oldColor.r) / steps;
		float deltaG = (newColor.g - oldColor.g) / steps;
		float deltaB = (newColor.b - oldColor.b) / steps;

		do
		{
			newSkyColor.r += deltaR;
			newSkyColor.g += deltaG;
			newSkyColor.b += deltaB;

			sky.color = newSkyColor;
			coroutineTimer += Time.deltaTime;

			yield return null;
		} while (coroutineTimer <= seconds);
	}
}
