/*
 * While the game is in GAMEON, moves the object by the Horizontal and Vertical input axes and
 * keeps it inside the box from MinPos to MaxPos.
 */
using UnityEngine;

public class UFOMovement : MonoBehaviour {

	public float HorizontalSpeed;
	public float VerticalSpeed;
	public Vector2 MinPos;
	public Vector2 MaxPos;
	public Beam BeamObject;
	public GameScript Game;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Game.State != GameScript.GameState.GAMEON)
		{
			return;
		}

		Vector2 newPos = transform.position;
		
		if(Mathf.Abs(Input.GetAxis("Horizontal")) > 0)
		{
			// The step is not scaled by Time.deltaTime, so HorizontalSpeed is in units per frame:
			// axis 0.5 with HorizontalSpeed 0.2 moves 0.1 units.
			newPos += new Vector2(HorizontalSpeed * Input.GetAxis("Horizontal"), 0);
		}
		
		if(Mathf.Abs(Input.GetAxis("Vertical")) > 0)
		{
			newPos += new Vector2(0, VerticalSpeed * Input.GetAxis("Vertical"));
		}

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
		
		transform.position = newPos;
	}

	
}
