/*
 * Holds a pressed flag that is set on pointer down and cleared on pointer up.
 */
using UnityEngine;

public class csInput : MonoBehaviour
{

	bool _pressed = false;
	
	public void OnPointerDown()
	{
		_pressed = true;
	}

	public void OnPointerUp()
	{
		_pressed = false;
	}

	public bool IsPressed()
	{
		return _pressed;
	}
}
