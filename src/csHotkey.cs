/*
 * Fires the assigned button's click listeners when the named input button goes down.
 */
using UnityEngine;
using UnityEngine.UI;

public class csHotkey : MonoBehaviour {

	public Button _button;
	public string _hotkey ="Cancel";

	void Update () {
		if( Input.GetButtonDown( _hotkey ) && _button) {
			_button.onClick.Invoke();
		}
	}
}
