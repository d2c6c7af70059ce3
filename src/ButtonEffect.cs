/*
 * Base for button hover effects; the default methods only log warnings.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour
{
	public virtual void Enter()
	{
		Debug.LogWarning("Enter() is empty.");
	}

	public virtual void Exit()
	{
		Debug.LogWarning("Exit() is empty.");
	}
}
