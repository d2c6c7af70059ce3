using UnityEngine;
/// <summary>
/// Kills the pet if it lies below the pet object, otherwise destroys whatever drifts into this
/// trigger.
/// </summary>
public class ObjectDestroyer : MonoBehaviour
{
	private void OnTriggerStay2D(Collider2D collider)
	{
		// The player's own collider is skipped; a pet parented under a platform is found through
		// the platform's children.
		if (!collider.gameObject.CompareTag("Player"))
		{
			PlayerController player = collider.gameObject.GetComponentInChildren<PlayerController>(); // To check if we hit the pet

			if (player != null) // We hit the pet
			{
				player.gameObject.SetActive(false);
				FindObjectOfType<LevelController>().GameOver();
			}
			else // If it's not the pet, destroy it
			{
				Destroy(collider.gameObject); // Destroy the objects that are in us
			}
		}
	}
}
