// Stand-in for the Prime31 device plug-in: the device's alert dialog and mail composer print what they would show.
using System;
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour { }
}

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Console.WriteLine("[device] alert \"" + title + "\": " + message + " [" + positiveButton + "]");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Console.WriteLine("[device] alert \"" + title + "\": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		// isHTML is ignored here, while the Prime31 plug-in uses it to mark the mail body as HTML.
		Console.WriteLine("[device] mail composer: to " + toAddress + ", subject " + subject + ", body " + text);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	public static void AnswerAlert(string label)
	{
		Console.WriteLine("[device] alert answered: " + label);
		alertButtonClickedEvent?.Invoke(label);
	}
}
