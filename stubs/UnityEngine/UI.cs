// Stand-in for Unity's engine: the UI components and their events (UnityEngine.UI, UnityEngine.Events).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();

		public void Invoke()
		{
			foreach (var c in calls.ToArray()) c();
		}
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();

		public void Invoke(T0 arg0)
		{
			foreach (var c in calls.ToArray()) c(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Only stored; Unity's Button ignores clicks while this is false, but nothing here checks
		/// it.
		/// </summary>
		public bool interactable = true;
	}

	public class Toggle : MonoBehaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : MonoBehaviour
	{
		public class SubmitEvent : UnityEvent<string> { }

		public string text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
		public Font font;
	}
}
