/*
 * Turns a vertical drag into a single lane change. OnMouseDown records the press height, and
 * Update waits for 50 reference units of movement, moves up or down, then clears the shared hold
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class GameInput : MonoBehaviour
{
	private PlayerController playerController;
	private float clickPositionY;
	private float heightScale;

	public virtual void Awake()
	{
		playerController = (PlayerController)GameObject.Find("/Game/GamePlay/Player").GetComponent(typeof(PlayerController));
		// Converts pixels to a 768-tall reference: on a 1536-pixel screen, a 100-pixel drag counts
		// as 50.
		heightScale = 768F / Screen.height;
	}

	public virtual void Update()
	{
		if (!GloVar.isPlaying || !GloVar.isHoldingControl) return;
		
		if (Mathf.Abs(Input.mousePosition.y - clickPositionY) * heightScale < 50F) return;
		
		if (Input.mousePosition.y > clickPositionY) playerController.MoveUp();
		else playerController.MoveDown();
		
		GloVar.isHoldingControl = false;
	}

	public virtual void OnMouseDown()
	{
		clickPositionY = Input.mousePosition.y;
		GloVar.isHoldingControl = true;
	}

	public virtual void OnMouseUp()
	{
		GloVar.isHoldingControl = false;
	}
}
