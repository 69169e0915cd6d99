using UnityEngine;

public class Portal : MonoBehaviour {

	public GameScript Game;
	public Beam BeamObject;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "cow")
		{
			// Removed from the beam's list before Destroy, so Beam never pushes a destroyed
			// object. Each cow scores 100.
			BeamObject.RemoveObject(other.gameObject);
			Destroy(other.gameObject);
			Game.Score += 100;
		}
	}
}
