/*
 * A platform picks a random type in Start, colors itself to match and may spawn a coin above
 * itself. Moving platforms slide sideways and reverse when their trigger meets the platform layer.
 * Falling platforms drop once the player has stood on them long enough. Both types parent a landed
 * player so it rides along, and unparent it when contact ends.
 */
using UnityEngine;
public class Platform : MonoBehaviour
{
	private enum PlatformType
	{
		Normal,
		Falling,
		Moving
	}

	public float moveSpeed;
	public float fallTime;

	[Header("Coins")]
	public GameObject coinPrefab;
	public int coinChance; // 1 in coinChance chance of spawning if platform is it's range
	public float coinOffest;


	[Header("Colors")]
	public Color normalColor;
	public Color fallingColor;
	public Color movingColor;

	[HideInInspector]
	public int maxRnd = 3;

	private PlatformType platformType;
	private float timer;
	private SpriteRenderer sr;
	private Rigidbody2D rb2d;

	private void Start()
	{
		sr = GetComponentInChildren<SpriteRenderer>();
		rb2d = GetComponent<Rigidbody2D>();

		// Decide what type of platform this is
		int randomVal = Random.Range(0, maxRnd);
		// Random.Range(0, maxRnd) excludes maxRnd, so the default 3 allows any type and a maxRnd
		// of 1 always gives Normal.
		platformType = (PlatformType)randomVal;

		switch (platformType)
		{
			case PlatformType.Normal:
				sr.color = normalColor;
				break;
			case PlatformType.Falling:
				sr.color = fallingColor;
				// Play wiggle animation
				GetComponent<Animation>().Play();
				// Freeze horizontal movement and rotation
				rb2d.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
				break;
			case PlatformType.Moving:
				sr.color = movingColor;
				break;
		}

		// Random coin to spawn on us
		randomVal = Random.Range(0, coinChance);
		// With a coinChance of 4, the values 0 to 3 are drawn, so a coin appears with 1 in 4 odds.
		if (randomVal == 0)
		{
			Vector2 loc = new Vector2(transform.position.x, transform.position.y + coinOffest);
			Instantiate(coinPrefab, loc, Quaternion.identity);
		}
	}

	private void Update()
	{
		if (platformType == PlatformType.Moving)
		{
			transform.Translate(Vector2.right * moveSpeed * Time.deltaTime);
		}
	}

	private void OnCollisionStay2D(Collision2D collision)
	{
		// The player collider becomes a trigger after a hazard hit, so a fallen pet is neither
		// carried nor counted.
		if (collision.gameObject.CompareTag("Player") && collision.gameObject.GetComponent<PlayerController>().hasLanded && !collision.gameObject.GetComponent<BoxCollider2D>().isTrigger)
		{
			switch (platformType)
			{
				case PlatformType.Falling:
					collision.gameObject.transform.parent = transform;
					// The timer adds frame time only during unbroken contact, because exit resets
					// it. With a fallTime of 2, the player must stand for two seconds without
					// leaving.
					timer += Time.deltaTime;
					if (timer >= fallTime)
					{
						rb2d.isKinematic = false;
					}
					break;
				case PlatformType.Moving:
					collision.gameObject.transform.parent = transform;
					break;
			}
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (platformType == PlatformType.Falling || platformType == PlatformType.Moving)
		{
			if (collision.gameObject.CompareTag("Player"))
			{
				collision.gameObject.transform.parent = null;
				timer = 0;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.layer == LayerMask.NameToLayer("Platform"))
		{
			Rigidbody2D rb2d = collider.gameObject.GetComponent<Rigidbody2D>();
			// The direction reverses only on platforms with no Rigidbody2D or a kinematic one;
			// touching a dynamic body does not turn it.
			if (rb2d == null || (rb2d != null && rb2d.isKinematic))
			{
				moveSpeed *= -1;
			}
		}
	}
}
