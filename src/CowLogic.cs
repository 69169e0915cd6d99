/*
 * Drives a cow as a timed, random state machine. Start builds a table of allowed next states and a
 * duration for each state, then enters Spacing. Each Update counts the timer down, draws a random
 * successor when it runs out, and moves the cow while it is Walking. Entering a state sets the
 * animator's cowstate integer and, except for Sleeping, swaps and restarts the audio clip. A tilt
 * beyond one degree forces Panicking, and setLockedPanicState holds the cow in Panicking by
 * skipping all timer and transition logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class CowLogic : MonoBehaviour {

	public enum CowState{
		Sleeping,
		Spacing,
		Walking,
		Panicking
	}

	public enum CowDirection{
		Left,
		Right
	}



	public CowDirection currentDirection;
	public CowState currentState;
	public float currentStateTimer;
	public bool currentStateInitialized;

	public float walkingSpeed;
	public float runningSpeed;


	public AudioClip audio_spacin1;
	public AudioClip audio_spacing2;
	public AudioClip audio_panic;
	public AudioClip audio_walking;


	public Animator anim;


	private bool hasFlipped;




	public bool lockedPanickState;



	/// <summary>
	/// Keyed by a state's int value; the list is what updateState draws the next state from.
	/// </summary>
	public  Dictionary<int,List<int>> stateConnDict = new Dictionary<int,List<int>>();
	/// <summary>
	/// Seconds each state lasts before a new one is drawn; initState reads it for every state, so
	/// each state needs an entry or the lookup throws.
	/// </summary>
	public  Dictionary<int,float> stateTimerSettings = new Dictionary<int, float>();




	// Use this for initialization
	void Start () {
		createStateConnections();
		createStateTimerSettings();
		initState(CowState.Spacing);


		
	}
	
	void createStateConnections(){
		
		// Repeated entries weight the draw: of these 7 entries, 4 lead to Walking, 1 to Sleeping
		// and 2 back to Spacing.
		List<int> stateSpacing = new List<int>();
		stateSpacing.Add((int)CowState.Walking);
		stateSpacing.Add((int)CowState.Walking);
		stateSpacing.Add((int)CowState.Walking);
		stateSpacing.Add((int)CowState.Walking);

		stateSpacing.Add((int)CowState.Sleeping);

		stateSpacing.Add((int)CowState.Spacing);
		stateSpacing.Add((int)CowState.Spacing);

		stateConnDict.Add ((int)CowState.Spacing,stateSpacing);




		List<int> stateWalking = new List<int>();
		stateWalking.Add((int)CowState.Spacing);
		stateConnDict.Add((int)CowState.Walking,stateWalking);

		
		List<int> statePanic = new List<int>();
		statePanic.Add((int)CowState.Spacing);
		stateConnDict.Add((int)CowState.Panicking,statePanic);

		List<int> stateSleeping = new List<int>();
		stateSleeping.Add((int)CowState.Spacing);
		stateConnDict.Add((int)CowState.Sleeping,stateSleeping);



	}

	void createStateTimerSettings(){
		stateTimerSettings.Add((int)CowState.Spacing,4f);
		stateTimerSettings.Add((int)CowState.Panicking,5.0f);
		stateTimerSettings.Add((int)CowState.Sleeping,5f);
		stateTimerSettings.Add((int)CowState.Walking,3f);
	}

	void setDirection(CowDirection cowDir){
		
		// hasFlipped tracks whether localScale.x is currently negated, so only a real change of
		// direction flips the sprite; repeating the same direction leaves it unchanged.
		if(cowDir == CowDirection.Right && hasFlipped == true){
			Flip ();
			hasFlipped = false;
		}
		if(cowDir == CowDirection.Left && hasFlipped == false){
			Flip ();
			hasFlipped = true;
		}
		currentDirection = cowDir;
	}




	void Flip(){
		Vector3 theScale = transform.localScale;

		
		theScale.x *= -1;


		transform.localScale = theScale;
	}





	void cowDoMove(float speed){

		Vector2 newPos = transform.position;



		
		if(currentDirection == CowDirection.Left){
			// Speed is in units per second: speed 2 over a 0.02 s frame moves 0.04 units.
			newPos += new Vector2(speed*-1*Time.deltaTime,0);
		}
		if(currentDirection == CowDirection.Right){
			newPos += new Vector2(speed*1*Time.deltaTime,0);
		}


		transform.position = newPos;


	}

	void cowDoSleep(){
	}

	void cowDoSpacing(){
	}


	void updateState(){

		if (lockedPanickState)
			return;


		Vector3 rotVector = transform.rotation.eulerAngles;
		// eulerAngles.z lies in 0..360, so values above 180 are shifted to a signed tilt, e.g. 359
		// becomes -1.
		float rotZ = rotVector.z > 180f ? rotVector.z - 360f : rotVector.z;

		if (rotZ > 1f || rotZ < -1f) {
			// Without this check the cow would re-enter Panicking every tilted frame, resetting
			// its timer and restarting the panic clip.
			if (currentState != CowState.Panicking) {
				Debug.Log ("rotation:" + rotZ.ToString ());
				print ("CowState panic");
				initState (CowState.Panicking);
			}
		}
		
		

		// Panicking also times out after 5 s and returns to Spacing, though a remaining tilt
		// panics it again next frame.
		currentStateTimer -= Time.deltaTime;





		if(currentStateTimer < 0.0f){
			currentStateInitialized = false;
		

			List<int> connStates = stateConnDict[(int)currentState];
			// The int overload excludes the upper bound, so the index is always within 0..Count-1.
			int randomIndex = Random.Range(0,connStates.Count);
			CowState newState = (CowState)connStates[randomIndex];
			initState(newState);

			
		}




	}


	void initState(CowState state){
		
		currentState = state;
		currentStateTimer = stateTimerSettings [(int)state];
		if (currentState == CowState.Walking) {
			// Direction is drawn only on entering Walking and stays fixed for that walk.
			setDirection (randomDirection ());
		}




		switch (currentState) {
			case CowState.Walking:
				anim.SetInteger("cowstate",1);
				audio.Stop ();
				audio.clip = audio_walking;
				audio.Play ();
				break;
			case CowState.Panicking:
				anim.SetInteger("cowstate",0);
				audio.Stop ();
				audio.clip = audio_panic;
				audio.Play ();
				break;
			// Sleeping leaves the previous clip as it is.
			case CowState.Sleeping:
				anim.SetInteger("cowstate",2);
				break;
			case CowState.Spacing:
				anim.SetInteger("cowstate",0);
				audio.Stop ();
				audio.clip = audio_spacin1;
				audio.Play ();
				break;
			default:
				anim.SetInteger("cowstate",0);
				break;
		}

		currentStateInitialized = true;
	}



	// Update is called once per frame
	void Update () {
			
	

		updateState ();
		
		if (!currentStateInitialized)
			return;
		
		
		switch (currentState) {
			case CowState.Walking:
				cowDoMove (walkingSpeed);
				break;
			case CowState.Panicking:
				break;
			case CowState.Sleeping:
			cowDoSleep ();
				break;
			case CowState.Spacing:
			cowDoSpacing ();
				break;
		}



	
	}

	CowDirection randomDirection(){
		float value = Random.value;

		// Random.value lies in 0..1, so each direction comes up about half the time.
		if (value > 0.5)
			return CowDirection.Left;


		return CowDirection.Right;
	}


	/// <summary>
	/// Only a change of the flag triggers a transition: locking enters Panicking, unlocking returns
	/// to Spacing.
	/// </summary>
	public void setLockedPanicState(bool flag){
		if (flag && (!lockedPanickState)) {

			initState(CowState.Panicking);
		}

		if (!flag && lockedPanickState) {
			initState(CowState.Spacing);
		}

		lockedPanickState = flag;

	}


}
