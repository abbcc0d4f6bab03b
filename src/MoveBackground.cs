/*
 * Scrolls three background layers left at different rates for parallax, then wraps each layer's x
 * back into range so it repeats endlessly.
 */
using UnityEngine;

public class MoveBackground : MonoBehaviour {
	
	private Transform myTransform;
	private Transform[]	bgLayer;
	
	private string[]	bgLayerName = new string[] { "BuildingBack", "BuildingFront", "Road" };
	/// <summary>
	/// Multipliers on the scroll amount: the road moves the full amount and both building layers
	/// move under a fifth of it.
	/// </summary>
	private float[]		layerSpeed  = new float[] {  0.16f,  0.18f, 1.00f };
	private int[]		layerLimit  = new int[]   {    845,    792,    1024 };
	
	// Use this for initialization
	public virtual void Awake() {
		myTransform = transform;
		bgLayer = new Transform[3];
		for ( int i = 0; i < bgLayer.Length ; i++ )
			bgLayer[i] = myTransform.Find( bgLayerName[i] );
	}
	
	public virtual void adjustBg(float adjustNum){
		for ( int i = 0; i < bgLayer.Length ; i++ ) {
			Vector3 position = bgLayer[i].localPosition;
			position.x = position.x - (adjustNum*layerSpeed[i]);
			bgLayer[i].localPosition = position;
		}
		
		for ( int i = 0; i < bgLayer.Length ; i++ ) {
			Vector3 position = bgLayer[i].localPosition;
			if(position.x < -layerLimit[i]) {
				// C# remainder keeps the sign, so the road at -1030 becomes -1030 % 1024 = -6.
				position.x = position.x%layerLimit[i];
				bgLayer[i].localPosition = position;
			} else
			if(position.x > 0) {
				// A negative scroll that pushes a layer past 0 shifts it back by one width.
				position.x = position.x-layerLimit[i];
				bgLayer[i].localPosition = position;
			}
		}
	}
}
