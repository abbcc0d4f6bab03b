/*
 * Extends Unity's button with a click hook that passes the clicked button itself to the callback.
 */
using System;

public class Button : UnityEngine.UI.Button
{
	public virtual void AddClickEvent(Action<Button> callback)
	{
		onClick.AddListener(() => callback(this));
	}
}
