/*
 * Shows a warning sign and plays a sound while a "Boom" object stays inside this trigger, and
 * hides the sign once contact ends. OnTriggerStay only raises a flag, and FixedUpdate compares it
 * with the shown state and then clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class AlertDetect : MonoBehaviour
{
	private bool isShowAlert;
	private bool isContactBoom;
	private exSpriteAnimation alertSpriteAnimation;
	private GameObject alertGameObject;

	public virtual void Awake()
	{
		alertGameObject = transform.Find("AlertSign").gameObject;
		alertSpriteAnimation = (exSpriteAnimation)alertGameObject.GetComponent(typeof(exSpriteAnimation));
	}

	public virtual void InitGame()
	{
		isContactBoom = false;
		isShowAlert = false;
		alertGameObject.SetActive(false);
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.gameObject.name == "Boom") isContactBoom = true;
	}

	public virtual void FixedUpdate()
	{
		// Keeps the body awake, since a sleeping rigidbody stops getting trigger-stay callbacks.
		rigidbody.WakeUp();
		if (isContactBoom && !isShowAlert)
		{
			AudioManager.PlaySound("alert");
			isShowAlert = true;
			alertGameObject.SetActive(true);
			alertSpriteAnimation.PlayDefault();
		}
		else if (!isContactBoom && isShowAlert)
		{
			isShowAlert = false;
			alertGameObject.SetActive(false);
		}
		// Cleared every step, so the alert stays up only while contact is reported again.
		isContactBoom = false;
	}
}
