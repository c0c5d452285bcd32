// Stand-in for Unity's UI controls (UnityEngine.UI Selectable, Button, Toggle, Slider, InputField, ScrollRect):
// plain state. A click is the host calling button.onClick.Invoke(). A slider keeps its value in its range (whole numbers
// if so set) and tells its change event when the value changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		// Listeners added at run time belong to this button only: a copy made by Instantiate starts with none.
		[field: NonSerialized]
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		// What the scene sets on a slider: its range and the handlers its change event calls.
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();

		float current;
		public virtual float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (current == v) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}
}
