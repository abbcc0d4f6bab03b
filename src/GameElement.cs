/*
 * A pooled track item that reports car contact to the camera's GameManager and deactivates itself
 * on touch, except reducers and bounce pads.
 */
using System;
using UnityEngine;

[Serializable]
public class GameElement : ExGameObject
{
	private GameManager gameManager;

	public override void Awake()
	{
		base.Awake();
		gameManager = (GameManager)Camera.main.GetComponent(typeof(GameManager));
	}

	public override void OnTriggerStay(Collider other)
	{
		if (other.gameObject.name == "Car")
		{
			gameManager.Contact(_gameObject);
			if (_gameObject.name != "Reducer" && _gameObject.name != "Bounce") _active = false;
		}
	}
}
