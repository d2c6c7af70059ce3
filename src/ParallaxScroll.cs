using UnityEngine;

public class ParallaxScroll : MonoBehaviour
{
	public float parallaxSpeed;

	private float prevCamY;

	private void Start()
	{
	}

	/// <summary>
	/// Moves down by the camera's climb this frame scaled by speed; prevCamY starts at 0, so the
	/// first frame uses the full camera height.
	/// </summary>
	private void Update()
	{
		float delta = Camera.main.transform.position.y - prevCamY;
		transform.Translate(Vector2.down * delta * parallaxSpeed);

		prevCamY = Camera.main.transform.position.y;
	}
}
