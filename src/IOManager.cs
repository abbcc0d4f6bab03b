/*
 * Singleton hub that wires UI widgets to callbacks. The Set*CallBack methods look a widget up by
 * name through PageManager and hand it the callback, doing nothing when the name is not found; the
 * SetCustomCallBack overloads attach directly to a given widget. The public Action fields are
 * slots that other code fills. Each *CallBack method invokes its slot only when it is set, so an
 * empty slot makes the call a no-op.
 */
using UnityEngine;
using UnityEngine.UI;

public class IOManager{
	
	private IOManager(){}
	
	public static readonly IOManager Instance = new IOManager();

	public System.Action guestAction;
	public System.Action userAction;
	public System.Action vipAction;
	public System.Action loginAction;
	public System.Action backAction;
	public System.Action<bool> praticeAction;
	public System.Action<bool> quickMatchAction;
	public System.Action<string, bool> changeUISceneAction;
	public System.Action<string> inputFieldDataAction;
	/// <summary>
	/// Filled by the inputFieldDataAction handler for GetInputFieldDataString to return.
	/// </summary>
	public string inputFieldData; 
	
	public void SetButtonCallBack(string UIName, System.Action callFunction)
	{
		PageManager.ButtonSetting tempButton = PageManager.Instance.GetButtonGameObject(UIName);

		if(tempButton != null)
		{
			tempButton.buttonAction = callFunction;
			tempButton.AddUIButtonListener();	
		}
	}

	public void SetButtonCallBack(string UIName, System.Action<int> callFunction, int _parameter)
	{
		PageManager.ButtonSetting tempButton = PageManager.Instance.GetButtonGameObject(UIName);
		
		if(tempButton != null)
		{
			tempButton.buttonIntAction = callFunction;
			// Clearing first means repeated setup leaves this one int callback on the button
			// instead of stacking handlers.
			tempButton.buttonRef.onClick.RemoveAllListeners();
			// The lambda captures _parameter, so the button passes the value given at setup, e.g.
			// 3 for a call made with 3.
			tempButton.buttonRef.onClick.AddListener(() => tempButton.buttonIntAction(_parameter));
		}
	}

	public void SetToggleCallBack(string UIName, System.Action<bool> callFunction)
	{
		PageManager.ToggleSetting tempToggle = PageManager.Instance.GetToggleGameObject(UIName);

		if(tempToggle != null)
		{
			tempToggle.toggleAction = callFunction;
			tempToggle.AddUIToggleListener();	
		}
	}

	public void SetInputFieldCallBack(string UIName, System.Action<string> callFunction)
	{
		PageManager.InputFieldSetting tempInputField = PageManager.Instance.GetInputfieldGameObject(UIName);

		if(tempInputField != null)
		{
			tempInputField.inputFieldAction = callFunction;
			tempInputField.AddUIInputFieldListener();	
		}
	}

	public void SetCustomCallBack(Button UIObject, System.Action callFunction)
	{
		if(UIObject != null)
		{
			// Wrapped in a lambda, this listener cannot be removed on its own;
			// RemoveCustomCallBack clears every listener instead.
			UIObject.onClick.AddListener(() => callFunction());	
		}
	}
	
	public void SetCustomCallBack(Toggle UIObject, System.Action<bool> callFunction)
	{
		if(UIObject != null)
		{
			UIObject.onValueChanged.AddListener(x => callFunction(x));	
		}
	}

	public void SetCustomCallBack(InputField UIObject, System.Action<string> callFunction)
	{
		if(UIObject != null)
		{
			UIObject.onEndEdit.AddListener(x => callFunction(x));	
		}
	}

    /// <summary>
    /// Removes all click listeners on the button, including ones added elsewhere.
    /// </summary>
    public void RemoveCustomCallBack(Button UIObject, System.Action callFunction)
	{
		if(UIObject != null)
		{
			UIObject.onClick.RemoveAllListeners();
		}
	}
	
	public void RemoveCustomCallBack(Toggle UIObject, System.Action<bool> callFunction)
	{
		if(UIObject != null)
        {
            UIObject.onValueChanged.RemoveAllListeners();
        }
    }

    public void RemoveCustomCallBack(InputField UIObject, System.Action<string> callFunction)
    {
        if (UIObject != null)
        {
            UIObject.onEndEdit.RemoveAllListeners();
        }
    }

	public void GuestCallBack()
	{
		if(guestAction != null)
		{
			guestAction();	
		}
	}

	public void UserCallBack()
	{
		if(userAction != null)
		{
			userAction();	
		}
	}

	public void VipCallBack()
	{
		if(vipAction != null)
		{
			vipAction();	
		}
	}

	public void BackCallBack()
	{
		if(backAction != null)
		{
			backAction();	
		}
	}

	public void PraticeCallBack(bool selected)
    {
        if(praticeAction != null)
        {
            praticeAction(selected);    
        }
    }

    public void QuickMatchCallBack(bool selected)
    {
		if(quickMatchAction != null)
		{
			quickMatchAction(selected);	
		}
    }

	public void LoginCallBack()
	{
		if(loginAction != null)
		{
			loginAction();	
		}
	}
	
	public void InputFieldDataCallback(string callName)
	{
		if(inputFieldDataAction != null)
		{
			inputFieldDataAction(callName);	
		}
	}

	public void ToggleCallback(bool buttonFlag)
	{
		Debug.Log(buttonFlag);
	}
	
	/// <summary>
	/// The result is valid only if the inputFieldDataAction handler writes inputFieldData
	/// synchronously. With no handler it returns whatever value was left from before, which is null
	/// at first.
	/// </summary>
	public string GetInputFieldDataString(string name)
	{
		InputFieldDataCallback(name);	
		return inputFieldData;
	}

    public void ChangeScene(int sceneName)
    {
        // A numeric scene goes through as text with intFlag true, e.g. ChangeScene(2) calls the
        // handler with ("2", true).
        ChangeScene(sceneName.ToString(), true);
    }

	public void ChangeScene(string sceneName, bool intFlag = false)
	{
		if(changeUISceneAction != null)
		{
			changeUISceneAction(sceneName, intFlag);	
		}
	}
}
