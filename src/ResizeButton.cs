/*
 * Enter grows the RectTransform by deltaWidth and deltaHeight from the size stored in Start, so
 * repeated Enters don't stack, and Exit restores that size.
 */
using UnityEngine;

public class ResizeButton : ButtonEffect
{
	public float deltaWidth;
	public float deltaHeight;

	private float width;
	private float height;

	private RectTransform rect;

	private void Start()
	{
		rect = GetComponent<RectTransform>();
		width = rect.sizeDelta.x;
		height = rect.sizeDelta.y;
	}

	public override void Enter()
	{
		rect.sizeDelta = new Vector2(width + deltaWidth, height + deltaHeight);
	}

	public override void Exit()
	{
		rect.sizeDelta = new Vector2(width, height);
	}
}
