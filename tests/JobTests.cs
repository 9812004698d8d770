/*
 * Runs the game through a scripted player and checks what it leaves behind: the JSON save file,
 * which UI objects are active, the loaded level, and the records a collector receives. Every test
 * first calls Start. Tests that inspect sent records also call StartCollector. In the queuing test
 * the collector starts only after two surveys have been submitted, which is how those first sends
 * end up in the save's dataArr queue. Player commands either load a level by number, press a named
 * control, or call a screen method by name.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
	[Fact]
	public void TheSaveFileIsWrittenReadBackRenewedForAnotherVersionAndCleared()
	{
		Start();
		var save = Save();
		Assert.Equal(Object.FindObjectOfType<Main>().uid, (string)save["uid"]);
		Assert.Equal(Application.version, (string)save["version"]);
		// A second Main is added while one already runs, and exactly one object with Main must
		// remain.
		new GameObject("Main").AddComponent<Main>();
		Assert.Single(Engine.Objects, obj => obj.GetComponent<Main>() != null);

		// The edited save is written to disk before restarting, so Start must read these values
		// back into Main.
		save["uid"] = "player-7";
		save["memory_attempts"] = 3;
		File.WriteAllText(SavePath, save.ToJsonString());
		Start();
		var main = Object.FindObjectOfType<Main>();
		Assert.Equal("player-7", main.uid);
		Assert.Equal(3, main.memoryAttempts);

		// A version other than Application.version makes the next Start ignore the stored uid and
		// rewrite the save under the current version.
		save["version"] = "0.9";
		File.WriteAllText(SavePath, save.ToJsonString());
		Start();
		Assert.NotEqual("player-7", Object.FindObjectOfType<Main>().uid);
		Assert.Equal(Application.version, (string)Save()["version"]);

		// A plain press keeps the file, and only the press with LeftShift held deletes it.
		player.Do("press \"Clear Save\"");
		player.Wait(Player.Step);
		Assert.True(File.Exists(SavePath));
		player.Do("press \"Clear Save\" LeftShift");
		player.Wait(Player.Step);
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void AFailedSendIsQueuedAndTheNextSendThatSucceedsBringsIt()
	{
		Start();
		// No collector is running yet, so both sends stay queued in submission order and
		// skipSurvey is never set.
		foreach (string email in new[] { "first@example.com", "second@example.com" })
		{
			player.Do("load 8");
			FillSurvey(email, "Games", "Tester");
			player.Do("SurveyScreen.submitForm");
			Until(() => Application.loadedLevelName == Levels.Names[LevelController.MAIN_MENU]);
		}
		Assert.Equal(new[] { "first@example.com", "second@example.com" }, Save()["dataArr"].AsArray().Select(json => (string)json["email"]));
		Assert.Null(Save()["skipSurvey"]);

		StartCollector();
		player.Do("load 8");
		FillSurvey("third@example.com", "Games", "Tester");
		player.Do("SurveyScreen.submitForm");
		// The third record and both queued ones must arrive, and the queue must empty.
		Until(() => Collected().Count >= 3 && Save()["dataArr"].AsArray().Count == 0);
		// More frames, for any queued record sent a second time to arrive.
		int frames = 0;
		Until(() => ++frames >= 30);
		var emails = Collected().Select(json => (string)json["email"]).ToList();
		// The fresh record arrives first. The queued pair may come in either order, so it is
		// sorted before comparing.
		Assert.Equal("third@example.com", emails[0]);
		Assert.Equal(new[] { "first@example.com", "second@example.com" }, emails.Skip(1).Order());
	}

	[Fact]
	public void PlayShowsTheSignInPopupWhoseButtonsLeadToTheIntro_UnlessSkipSurveyIsSaved()
	{
		Start();
		var main = Object.FindObjectOfType<Main>();
		player.Do("MainMenuScreen.PlayButton_OnClick");
		// Play opens the sign-in popup instead of the play display. Either popup button leads to
		// the intro cutscene.
		Assert.True(Active("signInDisplay"));
		Assert.False(Active("playDisplay"));
		player.Do("MainMenuScreen.NoLinkedIn_OnClick");
		player.Wait(0.1f);
		AssertLevel(LevelController.CUTSCENE_INTRO);

		player.Do("load 0");
		player.Do("MainMenuScreen.PlayButton_OnClick");
		// Printed captures output during the call, so the opened URL can be checked for the
		// player's uid.
		string printed = Printed(() => player.Do("MainMenuScreen.SignInWithLinkedIn_OnClick"));
		Assert.Contains("OpenURL: https://", printed);
		Assert.Contains("uid=" + main.uid, printed);
		player.Wait(0.1f);
		AssertLevel(LevelController.CUTSCENE_INTRO);

		player.Do("load 0");
		// Setting skipSurvey directly in the in-memory save data is enough to bypass the popup.
		main.globalSaveData.AddField("skipSurvey", true);
		player.Do("MainMenuScreen.PlayButton_OnClick");
		Assert.False(Active("signInDisplay"));
		player.Wait(0.1f);
		AssertLevel(LevelController.CUTSCENE_INTRO);
	}

	[Fact]
	public void TheMemoryGameGrowsOnSuccess_MarksFails_SendsAfterThreeAndEndsAfterTheSecondAttempt()
	{
		StartCollector();
		Start();
		player.Do("load 1");
		player.Do("MemoryGameScreen.NewGame");
		string digits = ReadDigits();
		Assert.Equal(4, digits.Length);
		// Key "1" is moved to (40, 20) while the mouse sits at (45, 22). The recorded touch
		// position checked further down is the mouse's, not the key's.
		Find("1").transform.position = new Vector3(40, 20, 0);
		Input.mousePosition = new Vector3(45, 22, 0);
		// A digit typed and then deleted leaves the field empty, yet both presses still appear in
		// the recorded touches.
		Press("1", "delete");
		Assert.Equal(string.Empty, Find("digit1").GetComponent<Text>().text);
		Submit(digits);
		Assert.True(Active("success"));

		// Each success lengthens the next sequence by one, here from 4 to 5 digits.
		string next = ReadDigits();
		Assert.Equal(5, next.Length);
		// The first failure shows only the first marker. After the second failure the sequence is
		// back to 4 digits, and the third failure sends one record with all four guesses.
		Submit("1");
		Assert.True(Active("incorrectMarker1"));
		Assert.False(Active("incorrectMarker2"));
		ReadDigits();
		Submit("2");
		Assert.Equal(4, ReadDigits().Length);
		Submit("3");
		Until(() => Collected().Count == 1);
		var codes = Collected()[0]["codes"].AsArray();
		Assert.Equal(new[] { digits, "1", "2", "3" }, codes.Select(code => (string)code["guess"]));
		Assert.Equal(new[] { digits, next }, codes.Take(2).Select(code => (string)code["code"]));
		Assert.Equal(new[] { "1", "delete" }.Concat(digits.Select(c => c.ToString())).Append("submit"),
			codes[0]["touches"].AsArray().Select(touch => (string)touch["item"]));
		Assert.Equal("{\"x\":45,\"y\":22}", codes[0]["touches"][0]["pos"].ToJsonString());
		Assert.True(Active("gameoverDisplay"));
		// One finished session raises memory_attempts to 2.
		Assert.Equal(2, (int)Save()["memory_attempts"]);

		// On the second session, three failures lead to the filtering cutscene instead of the game
		// over screen.
		player.Do("MemoryGameScreen.NewGame");
		foreach (string guess in new[] { "4", "5", "6" })
		{
			ReadDigits();
			Submit(guess);
		}
		Until(() => Application.loadedLevelName == Levels.Names[LevelController.CUTSCENE_FILTERING]);
		Assert.Equal(2, Collected().Count);

		player.Do("load 1");
		player.Do("MemoryGameScreen.NewGame");
		foreach (string guess in new[] { "7", "8", "9" })
		{
			ReadDigits();
			Submit(guess);
		}
		Until(() => Collected().Count == 3);
		// A third session still sends its record, and memory_attempts goes from 2 to 4 across the
		// two extra sessions.
		Assert.Equal(4, (int)Save()["memory_attempts"]);
	}

	[Fact]
	public void ClearingAllSequencesSendsTheSessionOnceAndLeavesTheSecondAttemptToPlay()
	{
		StartCollector();
		Start();
		player.Do("load 1");
		player.Do("MemoryGameScreen.NewGame");
		// After all 8 sequences are cleared, exactly one record with 8 codes is sent. The game
		// then stays on game over with the keypad hidden, and a new game restarts at 4 digits.
		for (int sequence = 0; sequence < 8; sequence++)
		{
			Submit(ReadDigits());
		}
		Until(() => Collected().Count == 1);
		Assert.Equal(8, Collected()[0]["codes"].AsArray().Count);
		Assert.Equal(string.Empty, Find("digit1").GetComponent<Text>().text);
		player.Wait(3f);
		AssertLevel(LevelController.MEMORY_GAME);
		Assert.True(Active("gameoverDisplay"));
		Assert.False(Active("keypad"));
		Assert.Equal(2, (int)Save()["memory_attempts"]);

		player.Do("MemoryGameScreen.NewGame");
		Assert.Equal(4, ReadDigits().Length);
	}

	[Fact]
	public void TheTutorialWantsLeftOnRedThenRightOnBlue()
	{
		Start();
		player.Do("load 2");
		// Pressing right first is wrong: the incorrect display shows and red stays up. Left then
		// right advances from red to blue to ready.
		player.Do("FilteringTutorial.rightButton");
		Assert.True(Object.FindObjectOfType<FilteringTutorial>().incorrectDisplay.activeSelf);
		Assert.True(Active("redDisplay"));

		player.Do("load 2");
		player.Do("FilteringTutorial.leftButton");
		Assert.True(Active("blueDisplay"));
		Assert.False(Active("redDisplay"));
		player.Do("FilteringTutorial.rightButton");
		Assert.True(Active("readyDisplay"));
		Assert.False(Active("tutorialControls"));
	}

	[Fact]
	public void TheFilteringGameSendsStimuliAmountTrialsThenLeadsOn_SkipSendsNothing()
	{
		StartCollector();
		Start();
		player.Do("load 2");
		// The first load shows the yellow track, and the reload further down shows blue.
		Assert.True(Active("trackYellow"));
		player.Do("FilteringGameScreen.PlayButton_OnClick");
		var holder = Find("stimuliHolder");
		var expected = new System.Collections.Generic.List<string>();
		bool shown = false;
		for (int frame = 0; frame < 1000 && Application.loadedLevelName == Levels.Names[LevelController.FILTERING_GAME]; frame++)
		{
			// The visible stimulus is the first active child of stimuliHolder. Its name gives the
			// side, with names starting with "left" taken as L and everything else as R.
			var pattern = holder.transform.Cast<Transform>().FirstOrDefault(child => child.gameObject.activeSelf);
			// The shown flag counts each stimulus once, on the frame it first appears, not on
			// every frame it stays visible.
			if (pattern != null && !shown)
			{
				string side = pattern.gameObject.name.StartsWith("left") ? "L" : "R";
				// Even-numbered trials are answered with the shown side and odd ones are left
				// unanswered. For stimuli L, R, L the expected list becomes "LL", "Rnone", "LL",
				// which must match answer + guess.
				bool press = expected.Count % 2 == 0;
				if (press)
				{
					player.Do("FilteringGameScreen.ControlButtonPressed " + side);
				}
				expected.Add(side + (press ? side : "none"));
			}
			shown = pattern != null;
			player.Wait(Player.Step);
		}
		AssertLevel(LevelController.CUTSCENE_FILTERINGINBETWEEN);
		Until(() => Collected().Count == 1);
		var codes = Collected()[0]["codes"].AsArray();
		Assert.Equal(10, codes.Count);
		Assert.Equal(expected, codes.Select(code => (string)code["answer"] + (string)code["guess"]));

		player.Do("load 2");
		Assert.True(Active("trackBlue"));
		player.Do("FilteringGameScreen.Skip_OnClick");
		player.Wait(0.1f);
		AssertLevel(LevelController.CUTSCENE_ENDGAME);
		// Skipping adds no second record.
		Assert.Single(Collected());
	}

	[Fact]
	public void SubmitWaitsForAValidForm_ASentSurveyIsSkippedAfterwardsAndLetsLaterGamesRun()
	{
		StartCollector();
		Start();
		player.Do("load 8");
		var submit = Find("buttonSubmit").GetComponent<Button>();
		// A malformed email or an empty third field keeps submit disabled.
		FillSurvey("not-an-email", "Games", "Tester");
		Assert.False(submit.interactable);
		FillSurvey("ann@example.com", "Games", string.Empty);
		Assert.False(submit.interactable);
		FillSurvey("ann@example.com", "Games", "Tester");
		Assert.True(submit.interactable);

		player.Do("SurveyScreen.submitForm");
		player.Wait(Player.Step);
		// Submit is disabled again one step after sending.
		Assert.False(submit.interactable);
		Until(() => Application.loadedLevelName == Levels.Names[LevelController.MAIN_MENU]);
		Assert.True((bool)Save()["skipSurvey"]);
		Assert.Equal("ann@example.com", (string)Collected()[0]["email"]);

		player.Do("load 1");
		player.Do("MemoryGameScreen.NewGame");
		foreach (string guess in new[] { "1", "2", "3" })
		{
			ReadDigits();
			Submit(guess);
		}
		// With the survey already sent, three failures still send the memory record, and play
		// stays on the memory game's game over.
		Until(() => Collected().Count == 2);
		player.Wait(0.5f);
		AssertLevel(LevelController.MEMORY_GAME);
		Assert.True(Active("gameoverDisplay"));

		// Because skipSurvey is saved, loading the survey level ends on the main menu.
		player.Do("load 8");
		player.Wait(0.1f);
		AssertLevel(LevelController.MAIN_MENU);
	}
}
