// Stand-in for Unity's UI and its events: the host clicks a button or a toggle by name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		List<Action> listeners = new List<Action>();

		public void AddListener(Action call) { listeners.Add(call); }

		public void Invoke() { listeners.ForEach(l => l()); }
	}

	public class UnityEvent<T0>
	{
		List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0) { listeners.ForEach(l => l(arg0)); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	// Setting isOn to another value raises onValueChanged, as Unity does.
	public class Toggle : Component
	{
		bool _isOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
					return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
