/*
 * Creates copies of spawnObject at this spawner, optionally a batch of startSpawnAmount on Start.
 */
using UnityEngine;

public class CowSpawner : MonoBehaviour {

	

	public GameObject spawnObject;
	public bool spawnAtStart;
	public int startSpawnAmount = 100;

	// Use this for initialization
	void Start () {
		if(spawnAtStart)
			SpawnCows (startSpawnAmount);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SpawnCow(){
		Instantiate (spawnObject, this.transform.position, transform.rotation);
	}

	public void SpawnCows(int amount)
	{
		for ( int i = 0 ; i < amount ; i ++) {
			// Each copy gets a random x offset within one unit to either side, so a batch does not
			// stack on one point.
			Vector2 pos = new Vector2(this.transform.position.x+Random.Range(-1f,1f),this.transform.position.y);
			Instantiate (spawnObject, pos, transform.rotation);
		}
	}
}
