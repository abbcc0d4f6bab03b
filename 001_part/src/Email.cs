using UnityEngine;
using System.Runtime.InteropServices;

public class Email {
    [DllImport ("__Internal")] private static extern void _CallEmail(string Title, string Message, string Recipent);
    
    public static void CallEmail(string Title, string Message, string Recipent) {
        // Skipped only in the macOS editor; other platforms call the native _CallEmail.
        if (Application.platform != RuntimePlatform.OSXEditor) {
            _CallEmail(Title, Message, Recipent);
        }
    }
}
