using UnityEngine;
/// <summary>
/// Energy comes from the saved pet: each flap uses one, and it refills one per rechargeTime while
/// standing still.
/// </summary>
public class PlayerController : MonoBehaviour
{
	[Header("Audio")]
	public AudioClip landSound;
	public AudioClip owieSound;
	public AudioClip berrySound;
	public AudioClip coinSound;

	[Header("Energy")]
	public Transform energyBarContents;
	public float rechargeTime;

	[Header("Movement")]
	public float baseMoveForce;
	public float baseJumpForce;
	public float horBounds;

	[HideInInspector]
	public bool hasLanded = true;
	[HideInInspector]
	public bool dead;

	private int currEnergy;
	private int maxEnergy;
	private float landSpeed;
	private float airSpeed;
	private float energyTimer;
	private float maxCamDist;
	private bool grounded = true;
	private Rigidbody2D rb2d;
	private BoxCollider2D boxCol2d;
	private SpriteRenderer sr;
	private Animator anim;
	private AudioSource audioSrc;
	private LevelController levelControl;

	private void Start()
	{
		// One unit below the bottom edge of the camera view counts as off screen.
		maxCamDist = Camera.main.orthographicSize + 1;
		rb2d = GetComponent<Rigidbody2D>();
		boxCol2d = GetComponent<BoxCollider2D>();
		sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
		audioSrc = GetComponent<AudioSource>();
		levelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();

		currEnergy = Save.current.pet.energy;
		maxEnergy = currEnergy;

		// Each saved speed level adds 0.5, e.g. level 2 gives 2; these also serve as the velocity
		// caps.
		landSpeed = 1 + (Save.current.pet.landSpeed * 0.5f);
		airSpeed = 1 + (Save.current.pet.airSpeed * 0.5f);
	}

	private void Update()
	{
		// Die if player left the camera view
		if (transform.position.y < Camera.main.transform.position.y - maxCamDist)
		{
			gameObject.SetActive(false);
			if (!dead)
			{
				levelControl.GameOver();
			}
		}

		// Raycast at feet to check if grounded
		Vector2 raycastPos = new Vector2(
			transform.position.x - boxCol2d.bounds.size.x / 2,
			transform.position.y - (boxCol2d.bounds.size.y / 2 + 0.1f));

		RaycastHit2D hit = Physics2D.Raycast(raycastPos, Vector2.right, boxCol2d.bounds.size.x, 1 << LayerMask.NameToLayer("Platform"));

		// Check if grounded
		if (hit)
		{
			grounded = true;
		}
		else
		{
			grounded = false;
			hasLanded = false;
		}
		// Make sure that animation sets to grounded only when we're grounded and after we've landed
		anim.SetBool("Grounded", grounded);

		// If we've touched down and we hadn't registered a land
		if (grounded && !hasLanded)
		{
			// If we're not moving
			if (rb2d.velocity.y == 0)
			{
				anim.SetBool("Flapping", false);
				hasLanded = true;

				// Silent if dead, so the fall after a hazard plays no land sound.
				if (!dead) // Only play this once
				{
					audioSrc.PlayOneShot(landSound);
				}
			}
		}

		// Check for horizontal movement
		if (!dead && Time.timeScale > 0)
		{
			if (Input.GetButton("Horizontal"))
			{
				Vector2 moveValue = new Vector2(Input.GetAxis("Horizontal") * baseMoveForce, 0); // Movement
				if (grounded && hasLanded)
				{
					moveValue *= landSpeed;
				}
				else
				{
					moveValue *= airSpeed;
				}

				rb2d.AddForce(moveValue);

				Vector2 velocity = rb2d.velocity;
				// Check if we're going faster than allowed
				if (grounded)
				{
					if (rb2d.velocity.x > landSpeed)
					{
						velocity.x = landSpeed;
						rb2d.velocity = velocity;
					}
					else if (rb2d.velocity.x < -landSpeed)
					{
						velocity.x = -landSpeed;
						rb2d.velocity = velocity;
					}
				}
				else if (rb2d.velocity.x > airSpeed)
				{
					velocity.x = airSpeed;
					rb2d.velocity = velocity;
				}
				else if (rb2d.velocity.x < -airSpeed)
				{
					velocity.x = -airSpeed;
					rb2d.velocity = velocity;
				}

				energyTimer = 0;
				anim.SetBool("Walking", true);
			}
			else if (Mathf.Abs(rb2d.velocity.x) < 0.25)
			{
				anim.SetBool("Walking", false);
			}

			// Check jumping
			if ((currEnergy > 0 && Input.GetButtonDown("Jump")) || (currEnergy > 0 && Input.GetMouseButtonDown(0)))
			{
				Vector2 jumpForce = new Vector2(0, baseJumpForce);
				rb2d.AddForce(jumpForce);
				currEnergy--;
				SetEnergyBar();
				energyTimer = 0;
				audioSrc.Play();
				hasLanded = false;

				// Play the Flap animation once if not flapping otherwise just flap animation
				if (anim.GetBool("Flapping"))
				{
					// Already flapping: restart the clip from the start so each press shows a
					// flap.
					anim.Play("pet_flap", -1, 0);
				}
				else
				{
					anim.SetBool("Flapping", true);
				}
			}

			// Check energy recharging
			if (currEnergy < maxEnergy && grounded && hasLanded)
			{
				// Also recharges while parented to a platform, where velocity is never zero.
				if (rb2d.velocity == Vector2.zero || (transform.parent != null && transform.parent.GetComponentInParent<Rigidbody2D>() != null))
				{
					energyTimer += Time.deltaTime;

					if (energyTimer >= rechargeTime)
					{
						currEnergy++;
						SetEnergyBar();
						energyTimer = 0;
					}
				}
			}
		}

		// Keep horizontal within bounds
		float newHor = Mathf.Clamp(transform.position.x, -horBounds, horBounds);
		Vector2 newPos = new Vector2(newHor, transform.position.y);
		transform.position = newPos;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!dead && collision.gameObject.CompareTag("Enemy"))
		{
			dead = true;
			rb2d.velocity = Vector2.zero;
			// The collider becomes a trigger so the pet falls through platforms; that also blocks
			// the platform parenting checks.
			GetComponent<BoxCollider2D>().isTrigger = true;
			anim.SetBool("Fallen", true);
			audioSrc.PlayOneShot(owieSound);
			// Delayed so the fall animation plays before the results screen.
			levelControl.Invoke("GameOver", 1.0f);
			transform.parent = null;
		}
		else if (collision.gameObject.CompareTag("Collectable"))
		{
			if (collision.gameObject.GetComponent<Berry>())
			{
				// berryType indexes the saved array, which needs one slot per BerryType.
				Save.current.berryAmounts[(int)collision.gameObject.GetComponent<Berry>().berryType]++; // Add to the correct berry amount
				levelControl.berries++;
				audioSrc.PlayOneShot(berrySound);
			}
			else
			{
				Save.current.money++;
				levelControl.coins++;
				audioSrc.PlayOneShot(coinSound);
			}

			Destroy(collision.gameObject); // Destroy the collectable
		}
	}

	private void SetEnergyBar()
	{
		// Compare current energy to max energy and set the width based on that
		energyBarContents.localScale = new Vector2((float)currEnergy / maxEnergy, 1);
	}

	// Called from Animator
	public void FallAnimation()
	{
		anim.SetBool("PlayingFall", true);
	}
}
