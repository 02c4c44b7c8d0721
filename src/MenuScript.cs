/*
 * Frees the cursor for the menu, starts the game on the Flap button or StartGame, and toggles
 * post-processing with P in scene 0.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class MenuScript : MonoBehaviour {
	PostProcessingBehaviour postFX;
	// Use this for initialization
	void Start () {
		postFX = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PostProcessingBehaviour>();
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Flap"))
		{
			StartGame();
		}
		// Only scene 0 toggles here; GameController handles P during play.
		if(Input.GetKeyDown(KeyCode.P) && Application.loadedLevel == 0)
		{
			postFX.enabled = !postFX.enabled;
		}
	}

	public void StartGame()
	{
		Application.LoadLevel(1);
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
