/*
 * Controls the player's car. It changes between three lanes by tweening y with iTween, bounces
 * with the collider turned off for a time, spins the tires and plays an explosion. InitGame undoes
 * every effect of a round. Keyboard lane changes are read only on non-mobile platforms and only
 * while GloVar.isPlaying is true.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	private Transform		myTransform;
	private Transform		myCarTransform;
	private GameObject		myGameObject;
	private Animation		myAnimation;
	private AnimationState	myAnimationState;
	private exSpriteAnimation	mySpriteAnimation;
	private exSprite		mySprite;
	private GameObject		carShadow;
	private Rigidbody		myRigidBody;
	private Collider		myCollider;
	
	private Transform		tireTransform1;
	private Transform		tireTransform2;
	private ParticleSystem	particle;
	
	/// <summary>
	/// Lane number from 1 to 3; GloVar.lanePositions is read at laneNum-1.
	/// </summary>
	private int 			laneNum = 2;
	/// <summary>
	/// While true, lane changes are ignored; Bounce sets it, and ResetBounce or InitGame clears it.
	/// </summary>
	[HideInInspector] public bool isBouncing;
	
	public virtual void Awake()
	{
		myTransform = transform;
		myCarTransform = GameObject.Find("/Game/GamePlay/Player/Car").transform;
		myGameObject = gameObject;
		myAnimation = GameObject.Find("/Game/GamePlay/Player/Car").animation;
		mySpriteAnimation = (exSpriteAnimation)GameObject.Find("/Game/GamePlay/Player/Car").GetComponent(typeof(exSpriteAnimation));
		mySprite = (exSprite)GameObject.Find("/Game/GamePlay/Player/Car").GetComponent(typeof(exSprite));
		myRigidBody = rigidbody;
		myCollider = GameObject.Find("/Game/GamePlay/Player/Car").collider;
		tireTransform1 = GameObject.Find("/Game/GamePlay/Player/Car/tire1").transform;
		tireTransform2 = GameObject.Find("/Game/GamePlay/Player/Car/tire2").transform;
		particle = (ParticleSystem)GameObject.Find("/Game/GamePlay/Player/Particle System").GetComponent(typeof(ParticleSystem));
		carShadow = GameObject.Find("/Game/GamePlay/Player/CarShadow");
		myAnimationState = myAnimation["CarBounce"];
	}
	
	public virtual void Start () {
		InitGame();
	}
	
	public virtual void Update () {
		// Keeps the rigidbody awake on every frame.
		myRigidBody.WakeUp();
		
		if(Application.platform != RuntimePlatform.IPhonePlayer &&
			Application.platform != RuntimePlatform.Android &&
			GloVar.isPlaying)
		{
				// GetKeyDown fires once per press, and up takes priority when both keys are
				// pressed in the same frame.
				if (Input.GetKeyDown("up"))
				{
					MoveUp ();
				}
				else if (Input.GetKeyDown("down"))
				{
					MoveDown ();
				}
		}
	}
	
	public virtual void InitGame()
	{
		// Reset position to lane 2
		iTween.Stop(myGameObject);
		// Any running tween is stopped before the reset so it can't keep moving the car away from
		// the reset position.
		laneNum = 2;
		
		myAnimation.Stop();
		
		Vector3 position = myTransform.position;
		position.y = -102;
		myTransform.position = position;
		
		Vector3 carPosition = myCarTransform.localPosition;
		carPosition.y = 0;
		myCarTransform.localPosition = carPosition;
		
		// A ResetBounce still pending from the last round is cancelled; the collider and flag are
		// reset directly below.
		CancelInvoke("ResetBounce");
		
		myCollider.enabled = true;
		isBouncing = false;
		
		mySpriteAnimation.Stop();
		mySpriteAnimation.SetDefaultSprite();
		mySprite.enabled = true;
		tireTransform1.gameObject.SetActive(true);
		tireTransform2.gameObject.SetActive(true);
		particle.Stop();
		carShadow.SetActive(true);
		
		GloVar.isHoldingControl = false;
	}
	
	// Move up a lane
	public virtual void MoveUp()
	{
		if(isBouncing) return;
		
		// For example, lane 2 moves to lane 1 at lanePositions[0]; at lane 1, nothing happens.
		if(laneNum > 1){
			laneNum--;
			Move(GloVar.lanePositions[laneNum-1]);
		}
	}
	
	// Move down a lane
	public virtual void MoveDown()
	{
		if(isBouncing) return;
		
		if(laneNum < 3){
			laneNum++;
			Move(GloVar.lanePositions[laneNum-1]);
		}
	}
	
	public virtual void CancelMove()
	{
		iTween.Stop(myGameObject);
	}
	
	// Perform move
	private void Move(int num)
	{
		// The previous tween is stopped so quick presses don't pile up; the new 0.1 s ease-out
		// tween starts from the current y.
		iTween.Stop(myGameObject);
		Boo.Lang.Hash moveArgs = new Boo.Lang.Hash();
		moveArgs.Add("y", num);
		moveArgs.Add("time", 0.1f);
		moveArgs.Add("easetype", "easeOutQuad");
		iTween.MoveTo(myGameObject, moveArgs);
	}
	
	//Bounce car
	public virtual void Bounce()
	{
		// Both the animation speed and the length of time the collider stays off come from
		// GameManager.linearEasing.
		myAnimationState.speed = GameManager.linearEasing(1f, 2f, 200f);
		myCollider.enabled = false;
		isBouncing = true;
		myAnimation.Play("CarBounce");

		// Cancelling first means a repeat bounce restarts the timer instead of being cut short by
		// the earlier ResetBounce.
		CancelInvoke("ResetBounce");
		Invoke("ResetBounce", GameManager.linearEasing(0.5f, 0.25f , 200f));
	}
	
	public virtual void ResetBounce()
	{
		myCollider.enabled = true;
		isBouncing = false;
	}
	
	//Tire Rotation
	public virtual void UpdateSpeed(float speed)
	{
		
		// Rotate takes degrees, so each call turns both tires by speed degrees, clockwise about z.
		tireTransform1.Rotate(0, 0, -speed);
		tireTransform2.Rotate(0, 0, -speed);
	}
	
	public virtual void Explode()
	{
		// InitGame reverses each of these steps: it resets the sprite and shows the tires and
		// shadow again with the particles stopped.
		mySpriteAnimation.PlayDefault();
		tireTransform1.gameObject.SetActive(false);
		tireTransform2.gameObject.SetActive(false);
		carShadow.SetActive(false);
		particle.Play();
	}
}
