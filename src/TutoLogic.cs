using UnityEngine;

public class TutoLogic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The scene name must match a scene in the build.
	/// </summary>
	public void StartGame()
	{
		Application.LoadLevel("GameScene");
	}

	public void QuitGame()
	{
		// Has no effect when run in the editor.
		Application.Quit();
	}
}
