// Stand-in for the Unity engine's UI, not the engine: texts, images and buttons hold what is set,
// a button's click calls its listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
	}

	public struct Navigation
	{
		public enum Mode
		{
			None = 0,
			Automatic = 3
		}

		public Mode mode;
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public Navigation navigation;

		public class ButtonClickedEvent
		{
			private List<Action> _listeners = new List<Action>();

			public void AddListener(Action _listener)
			{
				_listeners.Add(_listener);
			}

			public void Invoke()
			{
				_listeners.ForEach(_l => _l());
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;

		private void OnEnable()
		{
			current = this;
		}

		public void SetSelectedGameObject(GameObject _selected)
		{
			currentSelectedGameObject = _selected;
		}
	}
}
