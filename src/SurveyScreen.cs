using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class SurveyScreen : ScreenBehaviour {

	public GameObject loader;
	public InputField inputEmail;
	public InputField inputIndustry;
	public InputField inputJob;
	public Button buttonSubmit;

	private JSONObject userData;
	private bool validEmail;

	// Use this for initialization
	void Start () {
		// A saved skipSurvey flag means the survey was already sent, so the scene returns straight
		// to the main menu.
		bool skipSurvey;
		game.globalSaveData.GetField(out skipSurvey, "skipSurvey", false);
		if (skipSurvey)
		{
			Application.LoadLevel(LevelController.MAIN_MENU);
		}
		DebugConsole.Log(game.uid);
		buttonSubmit.interactable = false;
		loader.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Re-evaluated every frame, so the button turns off again if any field becomes invalid or
		// empty, and stays off while the loader shows a send in progress.
		if (validEmail && inputIndustry.text != string.Empty && inputJob.text != string.Empty && !loader.activeSelf)
		{
			buttonSubmit.interactable = true;
		} else
		{
			buttonSubmit.interactable = false;
		}
	}

	/// <summary>
	/// Only runs when wired to the email field, so validEmail stays false until the field reports a
	/// change.
	/// </summary>
	public void ValidateEmail()
	{
		validEmail = IsValidEmail(inputEmail.text);
		Debug.Log("email!!!" + (validEmail));

	}

	public void submitForm()
	{
		buttonSubmit.interactable = false;
		loader.SetActive(true);

		userData = new JSONObject(JSONObject.Type.OBJECT);
		userData.AddField("gid", "survey");
		userData.AddField("uid", game.uid);
		userData.AddField("email", inputEmail.text);
		userData.AddField("job", inputJob.text);
		userData.AddField("industry", inputIndustry.text);

		// They fire for any send through Main, so each handler takes both off before it acts.
		game.SentToDralaren_Success += FormSubmitted_Success;
		game.SentToDralaren_Fail += FormSubmitted_Fail;

		game.SendToDralaren(userData);
	}

	/// <summary>
	/// Failed sends are queued by Main for retry, so the survey is not marked done and will show
	/// again.
	/// </summary>
	void FormSubmitted_Fail(JSONObject obj, string error)
	{
		game.SentToDralaren_Success -= FormSubmitted_Success;
		game.SentToDralaren_Fail -= FormSubmitted_Fail;

		//Go to main screen
		Application.LoadLevel(LevelController.MAIN_MENU);
	}

	void FormSubmitted_Success(JSONObject obj)
	{
		game.SentToDralaren_Success -= FormSubmitted_Success;
		game.SentToDralaren_Fail -= FormSubmitted_Fail;

		//Save Survey
		game.globalSaveData.AddField("skipSurvey", true);
		game.Save();

		//Go to main screen
		Application.LoadLevel(LevelController.MAIN_MENU);
	}
	
	/// <summary>
	/// Case-insensitive match on the whole string; \A and \Z reject leading text and trailing text
	/// other than a final newline.
	/// </summary>
	bool IsValidEmail(string email) {
		string emailValidationString = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
		return Regex.IsMatch(email, emailValidationString, RegexOptions.IgnoreCase);
	}
}
