using UnityEngine;

/// <summary>
/// Holds the main scene light for the lightning flash.
/// </summary>
public class csLight : MonoBehaviour
{

	//static instance
	public static csLight _light = null;

	public Light _lightMain;

	private void Awake()
	{
	    // static instance
	    _light = this;
	}

}
