using UnityEngine;

/// <summary>
/// Rotate is relative, so Exit undoes Enter only if every Enter is followed by one Exit.
/// </summary>
public class RotateButton : ButtonEffect
{
	public float rotateAmt;

	private Vector3 rotation;

	/// <summary>
	/// The x and y here are quaternion components, not Euler angles; only rotateAmt on z is meant
	/// to turn.
	/// </summary>
	private void Start()
	{
		// Only rotate along z
		rotation = new Vector3(
			transform.rotation.x,
			transform.rotation.y,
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
