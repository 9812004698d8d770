using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class MemoryGameScreen : ScreenBehaviour {

	public int totalSequences = 8;
	public int numAttempts = 2;
	public int startingDigits = 4;
	public int allowedFails = 3;
	public float digitDisplayTime = 0.75f;
	public float digitDisplayCooldownTime = 0.5f;
	public float incorrectDisplayTime = 0.75f;

	public EnteredSequenceDisplay enteredSequenceDisplay;
	public SequenceCounterDisplay sequenceCounterDisplay;

	public GameObject digitDisplay;
	public GameObject incorrectDisplay;
	public GameObject gameoverDisplay;
	public GameObject gameStartDisplay;
	public GameObject getReadyDisplay;
	public GameObject keypad;

	public GameObject incorrectMarker1;
	public GameObject incorrectMarker2;
	public GameObject incorrectMarker3;

	private ScreenAnimator screenAnimator;

	private int currentSequence;
	private int displayDigitIndex;
	private int incorrectCount;
	private int prevAttempts;
	private int attempt;

	private float displayDigitCurrentCount;
	private float displayIncorrectCurrentCount;
	private float displayGetReadyCurrentCount;

	private bool displayingSequence;
	private bool displayingIncorrect;
	private bool displayingGetReady;
	private bool gameEnd;

	private JSONObject gameData;
	private JSONObject sequenceData;
	private JSONObject sequenceArr;
	private JSONObject codeArr;
	private JSONObject guessArr;

	private List<int> sequence = new List<int>();
	private List<int> enteredSequence = new List<int>();

	private JSONObject touchesArr = new JSONObject(JSONObject.Type.ARRAY);
	
	// Use this for initialization
	void Start () {
		screenAnimator = gameObject.GetComponent<ScreenAnimator>();

		//Update Attempt Count
		game.globalSaveData.GetField(out prevAttempts, "memory_attempts", 0);

		NewGameData();
		attempt++;
		gameoverDisplay.SetActive(false);
		getReadyDisplay.SetActive(false);

		DisplayGameStart(true);

		screenAnimator.On();
	}

	void NewGameData()
	{
		gameData = new JSONObject(JSONObject.Type.OBJECT);
		sequenceArr = new JSONObject(JSONObject.Type.ARRAY);
		gameData.AddField("codes", sequenceArr);
		gameData.AddField("gid", "vault");
		gameData.AddField("user_id", game.uid);
		gameData.AddField("attempt", (prevAttempts + attempt));
		gameData.AddField("period_s", digitDisplayTime + digitDisplayCooldownTime);
		gameData.AddField("duty_s", digitDisplayCooldownTime);
	}

	void SaveJSONObjectSequence()
	{
		sequenceData = new JSONObject(JSONObject.Type.OBJECT);

		if (gameData == null)
		{
#if DAYLIGHT_DEBUG
			DebugConsole.Log("Daylight: GameData Null, Generating...");
#endif
			NewGameData();
		} else
		{
			sequenceArr.Add(sequenceData);
		}

		sequenceData.AddField("code", SequenceToString());
		sequenceData.AddField("guess", GuessToString());
		sequenceData.AddField("touches", touchesArr);
		sequenceData.AddField("ts", DateTimeOffset.Now.ToString());
		touchesArr = new JSONObject(JSONObject.Type.ARRAY);
	}

	//EVENT METHOD CALLED WHEN SCREEN ANIMATION IS COMPLETE
	public void EndGame ()
	{
		Application.LoadLevel(LevelController.CUTSCENE_FILTERING);
	}
	
	// Update is called once per frame
	void Update () {
		if (screenAnimator.playingOff)
		{
			return;
		}

		if (displayingIncorrect)
		{
			displayIncorrectCurrentCount += Time.deltaTime;

			if (displayIncorrectCurrentCount > incorrectDisplayTime)
			{
				if (incorrectCount >= allowedFails)
				{
					game.SendToDralaren(gameData);
					NewGameData();
					if (attempt == numAttempts)
					{
						keypad.SetActive(false);
						screenAnimator.OnOff += EndGame;
						screenAnimator.Off();
					} else
					{
						gameoverDisplay.SetActive(true);
						DisplayIncorrect(false);
						keypad.SetActive(false);
						screenAnimator.CustomAnimation("ToVault2");
						attempt++;
						game.memoryAttempts = prevAttempts + attempt;

						game.Save();
					}
				} else
				{
					GenerateSequence(startingDigits + currentSequence);
					DisplayIncorrect(false);
					DisplaySequence(true);
				}
			}
		}

		if (currentSequence == totalSequences)
		{
			currentSequence = 0;
			game.SendToDralaren(gameData);
			NewGameData();
			if (attempt == numAttempts)
			{
				keypad.SetActive(false);
				screenAnimator.OnOff += EndGame;
				screenAnimator.Off();
			} else
			{
				gameoverDisplay.SetActive(true);
				DisplayIncorrect(false);
				keypad.SetActive(false);
				screenAnimator.CustomAnimation("ToVault2");
				attempt++;
				game.memoryAttempts = prevAttempts + attempt;

				game.Save();
			}
		}

		if (displayingGetReady)
		{
			displayGetReadyCurrentCount += Time.deltaTime;
			if ( displayGetReadyCurrentCount < 2){
				return;
			}
			if (displayGetReadyCurrentCount > 2)
			{
				displayGetReadyCurrentCount = 0;
				getReadyDisplay.SetActive(false);
				digitDisplay.SetActive(true);
				displayingGetReady = false;
			}
		}

		if (displayingSequence && !displayingGetReady)
		{
			displayDigitCurrentCount += Time.deltaTime;

			if (displayDigitCurrentCount > digitDisplayTime && displayDigitIndex >= sequence.Count)
			{
				//End Sequence
				DisplaySequence(false);
				return;
			}
			
			if (displayDigitCurrentCount > digitDisplayTime)
			{
				digitDisplay.GetComponentInChildren<Text>().text = sequence[displayDigitIndex].ToString();
				digitDisplay.GetComponent<Animator>().Play("Popup");
				displayDigitIndex++;
				displayDigitCurrentCount = 0f;
			}
		}
	}

	#region Keypad Methods

	public void KeyPadButtonPressed(int keyVal)
	{
		//Special
		if (keyVal == 11)
		{
			DeleteDigit();
			//press the digit Delete key
			return;
		}
		if (keyVal == 12)
		{
			SubmitSequence();
			//press the submit key
			return;
		}
		AddDigit(keyVal);
	}

	private void DeleteDigit()
	{
		if (enteredSequence.Count - 1 < 0)
		{
			return;
		}
		enteredSequence.RemoveAt(enteredSequence.Count - 1);
		enteredSequenceDisplay.RemoveDigit();
	}

	private void AddDigit(int val)
	{
		if (enteredSequence.Count == 12)
		{
			return;
		}
		enteredSequence.Add(val);
		enteredSequenceDisplay.AddDigit(val);
	}

	void SubmitSequence()
	{
		if (enteredSequence.Count == 0)
		{
			return;
		}
		SaveJSONObjectSequence();
		if (EvalSequence())
		{
			Success();
		} else
		{
			Fail();
		}

		enteredSequenceDisplay.ClearDisplay();
	}

	#endregion

	#region Sequence Methods	
	void GenerateSequence(int length)
	{
		sequence.Clear();
		enteredSequence.Clear();

		//Create Random Sequence
		for (uint i = 0; i < length; i++)
		{
			int digit = Mathf.FloorToInt(UnityEngine.Random.value*10.0f) % 10;
			sequence.Add(digit);
		}
	}

	bool EvalSequence()
	{
		if (enteredSequence.Count != sequence.Count)
		{
			return false;
		}

		//Check Entered Sequence with Game Sequence
		for (int i = 0; i < sequence.Count; i++)
		{
			if (sequence[i] != enteredSequence[i])
			{
				return false;
			}
		}

		return true;
	}

	string SequenceToString ()
	{
		string str = string.Empty;
		for (int i = 0; i < sequence.Count; i++)
		{
			str += sequence[i].ToString();
		}
		return str;
	}

	string GuessToString ()
	{
		string str = string.Empty;
		for (int i = 0; i < enteredSequence.Count; i++)
		{
			str += enteredSequence[i].ToString();
		}
		return str;
	}
	#endregion

	#region Game Methods
	public void RestartGame()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void NewGame()
	{
		incorrectCount = 0;
		currentSequence = 0;
		displayDigitIndex = 0;
		GenerateSequence(startingDigits);
		DisplayGameStart(false);
		DisplaySequence(true);
		gameStartDisplay.SetActive(false);
		gameoverDisplay.SetActive(false);
		ClearFailMarkers();
		sequenceCounterDisplay.ChangeAllSwitchStates(SequenceDisplay.LOCKED);
	}

	void Success()
	{
		sequenceCounterDisplay.ChangeSwitchState(currentSequence, SequenceDisplay.SUCCESS);
		currentSequence++;
		if (currentSequence == totalSequences)
		{
			return;
		}
		sequenceCounterDisplay.ChangeSwitchState(currentSequence, SequenceDisplay.CURRENT);

		GenerateSequence(startingDigits + currentSequence);
		DisplaySequence(true);
	}

	void Fail()
	{
		sequenceCounterDisplay.ChangeSwitchState(currentSequence, SequenceDisplay.LOCKED);
		if (currentSequence > 0)
		{
			currentSequence--;
		}
		sequenceCounterDisplay.ChangeSwitchState(currentSequence, SequenceDisplay.CURRENT);

		DisplayIncorrect(true);
		incorrectCount++;

		if (incorrectCount == 1)
		{
			incorrectMarker1.SetActive(true);
		}

		if (incorrectCount == 2)
		{
			incorrectMarker2.SetActive(true);
		}

		if (incorrectCount == 3)
		{
			incorrectMarker3.SetActive(true);
		}
	}

	void ClearFailMarkers()
	{
		incorrectMarker1.SetActive(false);
		incorrectMarker2.SetActive(false);
		incorrectMarker3.SetActive(false);
	}

	void DisplayGameStart(bool state)
	{
		if (state)
		{
			gameStartDisplay.SetActive(true);
			keypad.SetActive(false);
			digitDisplay.SetActive(false);
		} else
		{
			gameStartDisplay.SetActive(false);
		}
	}

	void DisplayIncorrect (bool state)
	{
		if (state)
		{
			incorrectDisplay.SetActive(true);
			displayIncorrectCurrentCount = 0f;
			displayingIncorrect = true;
			incorrectDisplay.GetComponent<Animator>().Play("Popup");
		} else
		{
			incorrectDisplay.SetActive(false);
			displayingIncorrect = false;
		}
	}

	void DisplaySequence (bool state)
	{
		if (state)
		{
			keypad.SetActive(false);
			gameStartDisplay.SetActive(false);
			getReadyDisplay.SetActive(true);
			displayingGetReady = true;
			getReadyDisplay.GetComponent<Animator>().Play("On");
			displayDigitIndex = 0;
			displayDigitCurrentCount = digitDisplayTime;
			displayingSequence = true;
		} else
		{
			keypad.SetActive(true);
			digitDisplay.SetActive(false);
			displayDigitIndex = 0;
			displayingSequence = false;
		}
	}
	#endregion

#region Touch Recording Methods

	public void ButtonPressed(Button button)
	{
		if (touchesArr == null) {
			return;
		}
		JSONObject touch = new JSONObject();
		JSONObject touchPosition = new JSONObject(JSONObject.Type.ARRAY);
		touch.AddField("pos", touchPosition);
		touch.AddField("ts", DateTimeOffset.Now.ToString());
		touch.AddField("item", button.gameObject.name);
		
		Vector3 loc = Input.mousePosition;
		
		touchPosition.AddField("x", loc.x);
		touchPosition.AddField("y", loc.y);
		
		touchesArr.Add(touch);
	}

#endregion
}
