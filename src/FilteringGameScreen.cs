/*
 * Runs a timed left/right training session. After the play button, each trial shows one random
 * stimulus on a random side for stimuliDuty seconds, then a blank cooldown of stimuliPeriod
 * seconds, and records the trial when the cooldown ends. Update drives these two phases through
 * the displayStimuli and cooldown flags, while ControlButtonPressed scores at most one guess per
 * trial. Trial records collect in codeArr inside gameData, which is sent once stimuliAmount trials
 * have run, after which EndGame advances game.trainAttempt and ScreenOff picks the next scene.
 */
using UnityEngine;
using System;

public class FilteringGameScreen : ScreenBehaviour {

	public int attempt = 0;
	public float stimuliDuty = .75f;
	public float stimuliPeriod = 0.25f;
	public int stimuliAmount = 10;

	public FilteringStimuliController stimuliController;
	public Animator feedbackAnimator;
	public GameObject controlHolder;
	public GameObject introHolder;
	public GameObject stimuliHolder;
	public GameObject incorrectDisplay;
	public GameObject correctDisplay;
	public GameObject trackBlue;
	public GameObject trackYellow;

	private ScreenAnimator screenAnimator;
	private float periodCounter;
	private float cooldownCounter;
	private float responseDelay; 
	private float stimuliAppearTime;
	private string guess;
	private int stimuliCount;
	private bool displayStimuli;
	private bool cooldown;
	private bool beginGame;
	private bool responded;
	private JSONObject gameData;
	private JSONObject codeArr;

	void Start(){
		screenAnimator = gameObject.GetComponent<ScreenAnimator>();

		// EndGame and ScreenOff read this copy, so the next scene depends on the attempt this
		// screen started with.
		attempt = game.trainAttempt;

		NewGameData();

		screenAnimator.On();

		controlHolder.SetActive(false);
		stimuliHolder.SetActive(false);

		introHolder.SetActive(true);

		// Only attempts 0 and 1 turn on a track marker; any other value shows neither.
		if(game.trainAttempt == 0){
			trackYellow.SetActive(true);
		}

		if(game.trainAttempt == 1){
			trackBlue.SetActive(true);
		}
	}

	void NewGameData(){
		gameData = new JSONObject(JSONObject.Type.OBJECT);
		codeArr = new JSONObject(JSONObject.Type.ARRAY);

		gameData.AddField("user_id",game.uid);
		gameData.AddField("ts", DateTimeOffset.Now.ToString());

		gameData.AddField("gid", "train");
		gameData.AddField("attempt",attempt);
		// Logs the full cycle length, e.g. 0.25 + 0.75 = 1.0 s per trial with the defaults.
		gameData.AddField("period_s",stimuliPeriod + stimuliDuty);
		gameData.AddField("duty_s",stimuliDuty);
		gameData.AddField("codes",codeArr);

	}

	void SaveCode() {
		if(gameData == null){
			NewGameData();
		}

		JSONObject newCode = new JSONObject(JSONObject.Type.OBJECT);

		string code = string.Empty;

		// Joins the code entries into one string, e.g. {"A","B"} becomes "AB".
		for(int i = 0; i < stimuliController.currentStimuli.code.Length; i++){
			code = code + stimuliController.currentStimuli.code[i];
		}


		newCode.AddField("code",code);
		newCode.AddField("color",stimuliController.currentStimuli.color);
		newCode.AddField("guess",guess);
		

		// Display calls set exactly one of left and right, so only one answer field is added.
		if(stimuliController.left){
			newCode.AddField("answer","L");
		}

		if(stimuliController.right){
			newCode.AddField("answer","R");
		}

		newCode.AddField("delay_s",responseDelay);

		codeArr.Add(newCode);

		Debug.Log("Saved New Sequence");
	}
	
	// Update is called once per frame
	void Update () {

		if(beginGame){

			if(displayStimuli){
				periodCounter += Time.deltaTime;
				
				// With a duty of 0.75 s, the first frame past 0.75 s ends the display and counts
				// the trial.
				if(periodCounter > stimuliDuty){
					CooldownStimuli();
					stimuliCount += 1;
					Debug.Log("Trial: "+ stimuliCount);
				}
			}
		
			if(cooldown){
				cooldownCounter += Time.deltaTime;
				
				if(cooldownCounter > stimuliPeriod){

					// ClearStimuli leaves currentStimuli set, so a press during cooldown still
					// counts; with no press the trial logs guess "none" and a delay of 0.
					if(!responded && stimuliController.currentStimuli != null){
						responseDelay = 0;
						guess = "none";
					}

					SaveCode();

					// stimuliCount rises as each display ends, so the session ends after
					// stimuliAmount trials.
					if(stimuliCount >= stimuliAmount){
						Debug.Log("GAME END");
						game.SendToDralaren(gameData);
						EndGame();

					}else{
						ShowStimuli();
					}
				}
				
			}
		}
		
	}
	
	void EndGame(){
		game.trainAttempt = attempt + 1;
		beginGame = false;
		// ScreenOff is attached to OnOff before Off is called, and it loads the next scene.
		screenAnimator.OnOff += ScreenOff;
		screenAnimator.Off();

		controlHolder.SetActive(false);
		stimuliHolder.SetActive(false);
		introHolder.SetActive(false);

	}
	void CooldownStimuli () {
		
		stimuliController.ClearStimuli();
		periodCounter = 0f;
		cooldownCounter = 0f;
		cooldown = true;
		displayStimuli = false;
		
	}
	
	void ShowStimuli(){
		// Side 0 shows a right-side stimulus and side 1 a left-side one.
		int side = Mathf.FloorToInt(UnityEngine.Random.value * 2);
		
		if(side == 0){
			stimuliController.DisplayRightStimuli();
		}
		
		if (side == 1) {
			stimuliController.DisplayLeftStimuli();
		}
		
		periodCounter = 0f;
		cooldownCounter = 0f;
		// Base time for responseDelay in ControlButtonPressed.
		stimuliAppearTime = Time.time;
		
		responded = false;
		displayStimuli = true;
		cooldown = false;
		
	}
	
	void DisplayIncorrect(){
		incorrectDisplay.SetActive(true);
		incorrectDisplay.GetComponent<Animator>().Play("Popout");
	}
	
	void DisplayCorrect(){
		correctDisplay.SetActive(true);
		correctDisplay.GetComponent<Animator>().Play("Popout");
	}
	
	public void ScreenOff(){
		if(attempt == 0){
			Application.LoadLevel(LevelController.CUTSCENE_FILTERINGINBETWEEN);
		}
		if(attempt == 1){
			Application.LoadLevel(LevelController.CUTSCENE_ENDGAME);
		}
	}
	
	
	//PRESS METHODS
	public void ControlButtonPressed (string key)
	{
		if(key == "L"){
			screenAnimator.CustomAnimation("TrainLeft");
		}
		
		if(key == "R"){
			screenAnimator.CustomAnimation("TrainRight");
		}
		
		// The button animation plays on every press, but only the first press per trial is scored.
		if(responded || stimuliController.currentStimuli == null)
			return;		
		
		if(key == "L" && stimuliController.left || key == "R" && stimuliController.right){
			DisplayCorrect();
		}else{
			DisplayIncorrect();
		}
		
		// E.g. appearing at 10.0 s and pressed at 10.4 s gives a delay of 0.4 s.
		responseDelay = Time.time - stimuliAppearTime;
		guess = key;
		responded = true;
		
	}
	
	public void PlayButton_OnClick(){
		beginGame = true;
		cooldown = false;
		controlHolder.SetActive(true);
		stimuliHolder.SetActive(true);
		introHolder.SetActive(false);
		ShowStimuli();
	}

	/// <summary>
	/// Skipping ends without sending gameData, but still advances game.trainAttempt.
	/// </summary>
	public void Skip_OnClick(){
		EndGame();
	}
}
