using UnityEngine;
using UnityEngine.UI;

public class GameScript : MonoBehaviour {

	public enum GameState
	{
		GAMESTART,
		ROUNDSTART,
		GAMEON,
		ROUNDEND,
		GAMEEND
	}

	public int Score;
	public Text ScoreText;
	public Text TimeText;
	public int Round;
	public int MaxRounds;
	public GameState State;
	public GameObject RoundStartUI;
	public Text RoundText;
	public Text CounterText;
	public GameObject GameEndUI;
	public Text TotalScoreText;
	public GameObject GameUI;
	private float time;
	public float RoundDuration;
	// Use this for initialization
	void Start () {
		Score = 0;
		State = GameState.GAMESTART;
		time = 0;
	}
	
	// Update is called once per frame
	void Update () {

		//The flow of the game, goes through the states
		//Game start -> round start -> game on -> round end -> game end || round start
		switch(State)
		{
		case GameState.GAMESTART:
			// Scaled deltaTime is 0 here, but ROUNDSTART sets timeScale back to 1 on the next
			// frame.
			Time.timeScale = 0;
			Round = 1;
			GameEndUI.SetActive(false);
			time = 0;
			State = GameState.ROUNDSTART;
			SpawnCows();
			break;

		case GameState.ROUNDSTART:
			Time.timeScale = 1;
			RoundStartUI.SetActive(true);
			RoundText.text = "ROUND "+ Round;

			// The counter counts up, so time 2.4 shows "3". After 3 s it shows "GO!", and after 4
			// s play starts.
			CounterText.text = (((int)time) +1).ToString();
			if(time > 3) {CounterText.text = "GO!";}

			if(time > 4)
			{
				time = 0;
				State = GameState.GAMEON;
				RoundStartUI.SetActive(false);
			}
			break;
		case GameState.GAMEON:
			Time.timeScale = 1;
			ScoreText.text = "Score: " + Score;
			GameUI.SetActive(true);
			float tempTime = RoundDuration - time;
			// Truncation shows 59.3 s left as "60". The round ends once the remainder goes
			// negative.
			TimeText.text = ((int) tempTime +1 ).ToString();
			if(tempTime < 0)
			{
				State = GameState.ROUNDEND;
				GameUI.SetActive(false);
				Round ++;
			}
			break;
		case GameState.ROUNDEND:
			Time.timeScale = 0;
			// Round was already incremented in GAMEON, so it passes MaxRounds after the last round.
			if(Round > MaxRounds)
			{
				State = GameState.GAMEEND;
			}
			else
			{
				//Up those cows :)
				
				transform.position = new Vector2(0,0);
				State = GameState.ROUNDSTART;
				time = 0;
				SpawnCows();
			}
			break;
		case GameState.GAMEEND:
			Time.timeScale = 0;
			GameEndUI.SetActive(true);
			TotalScoreText.text = Score.ToString();
		break;
		}

		// Added after the switch, so a reset to 0 starts the next frame at one deltaTime. With
		// timeScale 0, time stops advancing.
		time += Time.deltaTime;




	}

	public void PlayAgain()
	{
		Application.LoadLevel("GameScene");
	}
	public void MainMenu()
	{
		Application.LoadLevel("StartScene");
	}

	public void SpawnCows()
	{
		GameObject[] spawns = GameObject.FindGameObjectsWithTag("spawn");
		
		foreach(GameObject spawn in spawns)
		{
			CowSpawner cs = spawn.GetComponent<CowSpawner>();
			// Gives two cows per spawner per round number, e.g. 6 each in round 3. Every "spawn"
			// object needs a CowSpawner, or this throws.
			cs.SpawnCows(Round*2);
		}
	}
}
