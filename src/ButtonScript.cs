using UnityEngine;
using System;

public class ButtonScript : MonoBehaviour
{
	/// <summary>
	/// Raised with the button's name when the mouse is pressed on its collider.
	/// </summary>
	public event Action<string> ButtonClick;

	void Update()
	{
		if (!Input.GetMouseButtonDown(0) || ButtonClick == null)
		{
			return;
		}
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		if (hit.collider != null && hit.collider.gameObject == gameObject)
		{
			ButtonClick(gameObject.name);
		}
	}
}
