/*
 * Turns one typed line into a verb and an argument and acts on it. Input verbs set Input, send
 * mouse messages or fire UI events, then advance one frame; wait runs the engine for some seconds,
 * and show prints the active hierarchy. It returns false only for quit, which ends Program's read
 * loop.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The host's input and screen: one typed command a line.
public static class Commands
{
	public static bool Execute(string line)
	{
		// Splits into at most two parts: for "type FriendPage_Search_InputField two words", arg is
		// everything after type, and nameText splits it into the field name and "two words".
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		string[] nameText = arg.Split(' ', 2);
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(arg));
				return true;
			case "key":
				Input.PressKey(arg);
				break;
			case "press":
				Input.mousePosition = new Vector3(0, Number(arg), 0);
				Engine.SendMessage("OnMouseDown");
				break;
			case "move":
				Input.mousePosition = new Vector3(0, Number(arg), 0);
				break;
			case "release":
				Engine.SendMessage("OnMouseUp");
				break;
			case "click":
				UnityEngine.UI.Button button = Find<UnityEngine.UI.Button>(arg);
				if (button) button.onClick.Invoke();
				break;
			case "toggle":
				Toggle toggle = Find<Toggle>(arg);
				if (toggle) toggle.isOn = !toggle.isOn;
				break;
			case "type":
				InputField field = Find<InputField>(nameText[0]);
				string text = nameText.Length > 1 ? nameText[1] : "";
				if (field)
				{
					field.text = text;
					field.onEndEdit.Invoke(text);
				}
				break;
			case "show":
				if (arg == "") foreach (GameObject root in Engine.Roots) Show(root, "");
				else if (GameObject.Find(arg)) Show(GameObject.Find(arg), "");
				else Console.WriteLine("no object " + arg);
				return true;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: wait SECONDS | key up|down | press Y | move Y | release | click NAME | toggle NAME | type NAME TEXT | show [PATH] | quit");
				return true;
		}
		// Reached only by the input verbs, which break; wait, show, quit and unknown verbs return
		// before this frame.
		Engine.Frame();
		return true;
	}

	private static float Number(string text)
	{
		// Invariant culture means a dot is the decimal separator; text that isn't a number throws
		// FormatException, which Program's loop logs.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static T Find<T>(string name) where T : Component
	{
		GameObject found = GameObject.Find(name);
		T component = found && found.activeInHierarchy ? found.GetComponent<T>() : null;
		if (!component) Console.WriteLine("no " + typeof(T).Name + " " + name);
		return component;
	}

	private static void Show(GameObject go, string indent)
	{
		// An inactive object is skipped together with all its children.
		if (!go.activeSelf) return;
		Vector3 p = go.transform.position;
		// Positions are world positions with at most one decimal, so (12.34, 5) prints as (12.3,
		// 5).
		string line = indent + go.name + " (" + p.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
		exSpriteFont font = go.GetComponent<exSpriteFont>();
		Text label = go.GetComponent<Text>();
		InputField field = go.GetComponent<InputField>();
		Toggle toggle = go.GetComponent<Toggle>();
		if (font) line += " \"" + font.text + "\"";
		if (label) line += " \"" + label.text + "\"";
		if (field) line += " [" + field.text + "]";
		if (toggle) line += toggle.isOn ? " on" : " off";
		Console.WriteLine(line);
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ");
	}
}
