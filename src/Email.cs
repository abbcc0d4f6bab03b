using UnityEngine;
using System.Runtime.InteropServices;

public class Email {
    [DllImport ("__Internal")] private static extern void _CallEmail(string Title, string Message, string Recipent);
    
    public static void CallEmail(string Title, string Message, string Recipent) {
        // Only the iOS player links the native _CallEmail into the app ("__Internal"); elsewhere it is skipped.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            _CallEmail(Title, Message, Recipent);
        }
    }
}
