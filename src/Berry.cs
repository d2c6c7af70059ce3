/*
 * A berry that acts by scene. In build index 0 it keeps its set type, starts kinematic, can be
 * dragged and stays clamped between minPos and maxPos. In any other scene it takes a random type
 * and falls under physics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Berry : MonoBehaviour
{
	public enum BerryType
	{
		Energy,
		Land,
		Air
	}
	public Sprite[] berrySprites;

	[HideInInspector]
	public BerryType berryType;

	[Header("Pet Scene Values")]
	public Vector2 minPos; // Left and Bottom bounds
	public Vector2 maxPos; // Right and Top bounds

	private int buildIndex; // Holds the current scene
	private Rigidbody2D rb2d;

	private void Start()
	{
		buildIndex = SceneManager.GetActiveScene().buildIndex;

		rb2d = GetComponent<Rigidbody2D>();

		if (buildIndex != 0)
		{
			// The int overload of Random.Range excludes its upper bound, so rnd is 0, 1 or 2, one
			// for each BerryType value.
			int rnd = Random.Range(0, 3);
			berryType = (BerryType)rnd;
		}
		else
		{
			rb2d.isKinematic = true;
		}

		// The type's int value indexes berrySprites, so the array needs at least three sprites in
		// enum order.
		GetComponent<SpriteRenderer>().sprite = berrySprites[((int)berryType)];
	}

	private void Update()
	{
		if (buildIndex == 0)
		{
			// Clamp the berry so it doesn't leave the screen
			Vector2 pos = transform.position;

			pos.x = Mathf.Clamp(pos.x, minPos.x, maxPos.x);
			pos.y = Mathf.Clamp(pos.y, minPos.y, maxPos.y);

			transform.position = pos;
		}
	}

	private void OnMouseDown()
	{
		ParticleSystem ps = GetComponentInChildren<ParticleSystem>();

		if (ps != null)
		{
			ps.Stop();
		}
	}

	private void OnMouseDrag()
	{
		if (buildIndex != 0)
		{
			return;
		}

		rb2d.isKinematic = true;

		// Convert mouse screen pos to world pos
		Vector2 screenPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

		transform.position = worldPos;
	}

	private void OnMouseUp()
	{
		if (buildIndex != 0)
		{
			return;
		}

		// WakeUp makes the released body respond to gravity at once, even if it had gone to sleep.
		rb2d.isKinematic = false;
		rb2d.WakeUp();
	}
}
