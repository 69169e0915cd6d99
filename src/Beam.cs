using UnityEngine;
using System.Collections.Generic;

public class Beam : MonoBehaviour {

	public float MaxForce;
	public float MinDragForce;
	private List<GameObject> mCowsInBeam = new List<GameObject>();
	public GameScript Game;

	// Use this for initialization
	void Start () {
	
	}

	public List<GameObject> GetBeamObjects()
	{
		return mCowsInBeam;
	}

	public void RemoveObject(GameObject obj)
	{
		mCowsInBeam.Remove(obj);
	}
	
	// Update is called once per frame
	void Update () {

		if(Game.State != GameScript.GameState.GAMEON)
		{
			return;
		}

		if(Input.GetButton("Pull"))
		{
			float force = MaxForce;
			// Force drops 15% per object in entry order, e.g. MaxForce 100 gives 100, 85, 72.25.
			// Only objects still above MinDragForce snap to the beam's x.
			foreach(GameObject obj in mCowsInBeam)
			{
				Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
				rb.AddForce(new Vector2(0.0f, force));
				// This torque tilts cows, which sends CowLogic into Panicking.
				rb.AddTorque(0.05f);

				//Force the object to the center of the beam once the pull force is high enough
				if(force > MinDragForce)
				{
					Vector2 targetPos = obj.transform.position;
					targetPos.x = transform.position.x;
					obj.transform.position = targetPos;
				}

				force *= 0.85f;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "cow")
		{
			// Repeated enter events keep a single entry per cow.
			if(mCowsInBeam.Contains(other.gameObject) == false)
			{
				mCowsInBeam.Add(other.gameObject);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(mCowsInBeam.Contains(other.gameObject))
		{
			mCowsInBeam.Remove(other.gameObject);
		}
	}
}
