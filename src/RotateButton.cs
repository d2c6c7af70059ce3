using UnityEngine;

/// <summary>
/// Rotate is relative, so Exit undoes Enter only if every Enter is followed by one Exit.
/// </summary>
public class RotateButton : ButtonEffect
{
	public float rotateAmt;

	private Vector3 rotation;

	/// <summary>
	/// Only rotateAmt on z is meant to turn; the button's own x and y rotation is left as it is.
	/// </summary>
	private void Start()
	{
		// Only rotate along z
		rotation = new Vector3(
			0,
			0,
			rotateAmt);
	}

	public override void Enter()
	{
		transform.Rotate(rotation);
	}

	public override void Exit()
	{
		transform.Rotate(-rotation);
	}
}
