/*
 * Shows frames per second in a text label, averaged over windows of about a quarter second and
 * coloured red below 20, yellow below 30 and green otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class csFPS : MonoBehaviour {
	
	public Text _fpsText;
	public const bool _isVisible = true;
	
	private int _frameCount = 0;
	private float _dt = 0.0F;
	private float _fps = 0.0F;
	private float _updateRate = 4.0F;
	
	// Update is called once per frame
	private void Update () 
	{
		if(_fpsText)
		{
			_frameCount++;
			_dt += Time.deltaTime;
			// Subtracting 0.25 instead of resetting carries the extra time into the next window;
			// for example, 16 frames in 0.26 s gives about 61.5 fps.
			if (_dt > 1.0F/_updateRate)
			{
				_fps = _frameCount / _dt ;
				_frameCount = 0;
				_dt -= 1.0F/_updateRate;
			}
			
			// The label refreshes every frame but shows the last window's value, which is 0 until
			// the first window closes.
			_fpsText.text = "fps: "+((int)_fps);
			if(_fps<20)
			{
				_fpsText.color = Color.red;
			}
			else if(_fps<30)
			{
				_fpsText.color = Color.yellow;
			}
			else
			{
				_fpsText.color = Color.green;
			}
		}
	}
}
