/*
 * A base behaviour that caches its GameObject and Transform in Awake and exposes them as an active
 * flag and a 2D position. A subclass that overrides Awake must call this one first, or both
 * properties read null fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ExGameObject : MonoBehaviour
{
	[HideInInspector] public GameObject _gameObject;
	[HideInInspector] public Transform _transform;

	public virtual void Awake()
	{
		_gameObject = gameObject;
		_transform = transform;
	}

	public virtual void OnTriggerStay(Collider other)
	{
	}

	public bool _active
	{
		get { return _gameObject.activeSelf; }
		set { _gameObject.SetActive(value); }
	}

	public Vector2 _position
	{
		get { return _transform.position; }
		// Only x and y are taken from the value; the current z is kept.
		set { _transform.position = new Vector3(value.x, value.y, _transform.position.z); }
	}
}
