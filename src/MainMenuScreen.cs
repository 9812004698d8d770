/*
 * Runs the title screen: Play either leaves at once when the save marks the survey as done, or
 * shows the sign-in panel, whose two buttons both leave. Leaving plays the screen's Off animation
 * and loads the intro cutscene once it finishes.
 */
using UnityEngine;

public class MainMenuScreen : ScreenBehaviour {

	private ScreenAnimator screenAnimator;

	public GameObject signInDisplay;
	public GameObject playDisplay;

	// Use this for initialization
	void Start () {
		game = FindObjectOfType<Main>();
		screenAnimator = gameObject.GetComponent<ScreenAnimator>();
		screenAnimator.On();
		playDisplay.SetActive(true);
		signInDisplay.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SignInWithLinkedIn_OnClick()
	{
		Application.OpenURL("https://signin.example/auth/linkedin?uid=" + game.uid + "&ref=daylight");
		BeginExitScreen();
	}

	public void NoLinkedIn_OnClick()
	{
		BeginExitScreen();
	}

	public void PlayButton_OnClick()
	{
		bool skipSurvey;
		game.globalSaveData.GetField(out skipSurvey, "skipSurvey", false);
		if (skipSurvey)
		{
			BeginExitScreen();
		} else
		{
			signInDisplay.SetActive(true);
			playDisplay.SetActive(false);
			signInDisplay.GetComponent<Animator>().Play("GUI_SignIn_Popup");
		}
	}

	public void BeginExitScreen()
	{
		// Removing before adding keeps a single ExitScreen subscription, so repeated clicks load
		// the level only once per Off.
		screenAnimator.OnOff -= ExitScreen;
		screenAnimator.OnOff += ExitScreen;
		screenAnimator.Off();
	}
	
	void ExitScreen()
	{
		//Start Intro Cutscene
		Application.LoadLevel(LevelController.CUTSCENE_INTRO);
	}
}
