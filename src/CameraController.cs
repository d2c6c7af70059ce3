/*
 * Follows the Player-tagged object upward only: the camera rises to the player's height and never
 * moves down.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private GameObject player;

	private void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}

	private void Update()
	{
		if (player != null)
		{
			if (player.transform.position.y > transform.position.y)
			{
				Vector3 newPos = transform.position;
				newPos.y = player.transform.position.y;
				transform.position = newPos;
			}
		}
	}
}
