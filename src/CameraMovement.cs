/*
 * Each frame, places the camera at the followed transform's x and y, clamped into the box from
 * MinPos to MaxPos, with z fixed at -1.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	public Transform Follow;
	public Vector2 MinPos;
	public Vector2 MaxPos;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 newPos = Follow.position;

		if(newPos.x < MinPos.x)
		{
			newPos.x = MinPos.x;
		}
		if(newPos.y < MinPos.y)
		{
			newPos.y = MinPos.y;
		}
		if(newPos.x > MaxPos.x)
		{
			newPos.x = MaxPos.x;
		}
		if(newPos.y > MaxPos.y)
		{
			newPos.y = MaxPos.y;
		}

		transform.position = new Vector3(newPos.x, newPos.y,-1);
	}
}
