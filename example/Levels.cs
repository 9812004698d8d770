// The part that Unity's scene files play: builds each level that has scripts, by LevelController's
// index, from plain GameObjects named after the fields they fill and wired as the level would be.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a level's objects on demand. Build picks a builder by LevelController index, and each
/// builder makes GameObjects through Make, Animated and Screen. It then stores them in the public
/// fields of the components it adds, nested under one root per screen. Engine.Load calls Build
/// while its loading flag is set, so AddComponent sends no Awake during the build. AwakeAll runs
/// only once every field is wired. An index with no builder only prints a hint.
/// </summary>
public static class Levels
{
	/// <summary>The build settings' scene list: LevelController's constants, in index order.</summary>
	public static readonly string[] Names = typeof(LevelController).GetFields(BindingFlags.Public | BindingFlags.Static)
		.OrderBy(field => (int)field.GetValue(null)).Select(field => field.Name).ToArray();

	public static void Build(int level)
	{
		switch (level)
		{
			case LevelController.MAIN_MENU:
				BuildMainMenu();
				break;
			case LevelController.MEMORY_GAME:
				BuildMemoryGame();
				break;
			case LevelController.FILTERING_GAME:
				BuildFilteringGame();
				break;
			case LevelController.SURVEY:
				BuildSurvey();
				break;
			// Reached for any index not listed above. Load has already destroyed the previous
			// level's roots, so the level holds only objects kept by DontDestroyOnLoad.
			default:
				Console.WriteLine("A cutscene: go on with `load N`.");
				break;
		}
	}

	/// <summary>
	/// A null parent makes a root object, which Load destroys on the next level change. With active
	/// false, the object and everything under it fail activeInHierarchy until SetActive(true), so
	/// their behaviours get no Awake, Start or Update.
	/// </summary>
	private static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var obj = new GameObject(name);
		obj.transform.parent = parent?.transform;
		obj.SetActive(active);
		return obj;
	}

	private static GameObject Animated(string name, GameObject parent, bool active = true)
	{
		var obj = Make(name, parent, active);
		obj.AddComponent<Animator>();
		return obj;
	}

	/// <summary>A screen's object: its Animator, the screen, and the ScreenAnimator that plays it.</summary>
	private static T Screen<T>() where T : ScreenBehaviour, new()
	{
		// The Animator is added before the screen, so root.GetComponent<Animator>() returns this
		// one. BuildFilteringGame relies on that for the tutorial's mainAnimator.
		var obj = Animated(typeof(T).Name, null);
		var screen = obj.AddComponent<T>();
		obj.AddComponent<ScreenAnimator>();
		return screen;
	}

	private static void BuildMainMenu()
	{
		var menu = Screen<MainMenuScreen>();
		menu.signInDisplay = Animated("signInDisplay", menu.gameObject);
		menu.playDisplay = Make("playDisplay", menu.gameObject);
	}

	private static void BuildMemoryGame()
	{
		var screen = Screen<MemoryGameScreen>();
		var root = screen.gameObject;

		screen.enteredSequenceDisplay = Make("EnteredSequenceDisplay", root).AddComponent<EnteredSequenceDisplay>();
		// Twelve Text objects, digit1 to digit12, in that order in the array.
		screen.enteredSequenceDisplay.digitText = Enumerable.Range(1, 12)
			.Select(i => Make("digit" + i, screen.enteredSequenceDisplay.gameObject).AddComponent<Text>()).ToArray();

		screen.sequenceCounterDisplay = Make("SequenceCounterDisplay", root).AddComponent<SequenceCounterDisplay>();
		// Eight switch objects, switch1 to switch8. The array holds the GameObjects, not their
		// SequenceDisplay components, and each has locked, current and success children, all
		// active.
		screen.sequenceCounterDisplay.switches = Enumerable.Range(1, 8).Select(i =>
		{
			var switchObj = Make("switch" + i, screen.sequenceCounterDisplay.gameObject);
			var display = switchObj.AddComponent<SequenceDisplay>();
			display.locked = Make("locked", switchObj);
			display.current = Make("current", switchObj);
			display.success = Make("success", switchObj);
			return switchObj;
		}).ToArray();

		screen.digitDisplay = Animated("digitDisplay", root);
		// No field holds this Text. It is reached through digitDisplay's children or by its name
		// "digit", as GameTest.Find does.
		Make("digit", screen.digitDisplay).AddComponent<Text>();
		screen.incorrectDisplay = Animated("incorrectDisplay", root, false);
		screen.getReadyDisplay = Animated("getReadyDisplay", root);
		screen.gameoverDisplay = Make("gameoverDisplay", root);
		screen.gameStartDisplay = Make("gameStartDisplay", root);
		screen.keypad = Make("keypad", root);
		// Split gives twelve names: the ten digits, delete and submit. Nothing wires the Buttons'
		// clicks. Player.Call finds a Button by object name when a method takes one, and
		// GameTest.Press sends the keypad calls itself.
		foreach (string key in "0 1 2 3 4 5 6 7 8 9 delete submit".Split(' '))
		{
			Make(key, screen.keypad).AddComponent<Button>();
		}
		// The three markers start hidden, unlike the keypad and displays above them.
		screen.incorrectMarker1 = Make("incorrectMarker1", root, false);
		screen.incorrectMarker2 = Make("incorrectMarker2", root, false);
		screen.incorrectMarker3 = Make("incorrectMarker3", root, false);
	}

	private static void BuildFilteringGame()
	{
		var screen = Screen<FilteringGameScreen>();
		var root = screen.gameObject;

		screen.controlHolder = Make("controlHolder", root);
		screen.introHolder = Make("introHolder", root);
		screen.stimuliHolder = Make("stimuliHolder", root);
		screen.stimuliController = Make("FilteringStimuliController", root).AddComponent<FilteringStimuliController>();
		// Each code passes three strings through Stimuli's params array. For example, left2 gets
		// color "red" and code ["1", "1", "0"].
		screen.stimuliController.leftStimuli = new[]
		{
			Stimuli(screen.stimuliHolder, "left1", "red", "1", "0", "0"),
			Stimuli(screen.stimuliHolder, "left2", "red", "1", "1", "0"),
		};
		screen.stimuliController.rightStimuli = new[]
		{
			Stimuli(screen.stimuliHolder, "right1", "blue", "0", "0", "1"),
			Stimuli(screen.stimuliHolder, "right2", "blue", "0", "1", "1"),
		};
		// The tutorial later makes objects with these same two names. A search by name returns the
		// screen's, since they are created first.
		screen.correctDisplay = Animated("correctDisplay", root, false);
		screen.incorrectDisplay = Animated("incorrectDisplay", root, false);
		screen.trackBlue = Make("trackBlue", root, false);
		screen.trackYellow = Make("trackYellow", root, false);
		screen.feedbackAnimator = Make("feedbackAnimator", root).AddComponent<Animator>();

		var tutorial = Make("FilteringTutorial", screen.introHolder).AddComponent<FilteringTutorial>();
		tutorial.redDisplay = Make("redDisplay", tutorial.gameObject, false);
		tutorial.blueDisplay = Make("blueDisplay", tutorial.gameObject, false);
		tutorial.readyDisplay = Make("readyDisplay", tutorial.gameObject, false);
		tutorial.correctDisplay = Animated("correctDisplay", tutorial.gameObject, false);
		tutorial.incorrectDisplay = Animated("incorrectDisplay", tutorial.gameObject, false);
		tutorial.tutorialControls = Make("tutorialControls", tutorial.gameObject);
		// This is the Animator that Screen<T> put on the screen root, not feedbackAnimator's
		// separate one.
		tutorial.mainAnimator = root.GetComponent<Animator>();
	}

	/// <summary>
	/// The params array is stored as given, with no copy or length check.
	/// </summary>
	private static GameObject Stimuli(GameObject holder, string name, string color, params string[] code)
	{
		var obj = Make(name, holder);
		var stimuli = obj.AddComponent<FilteringStimuli>();
		stimuli.color = color;
		stimuli.code = code;
		return obj;
	}

	private static void BuildSurvey()
	{
		// Built without Screen<T>, so this root has no Animator or ScreenAnimator.
		var survey = Make("SurveyScreen").AddComponent<SurveyScreen>();
		survey.loader = Make("loader", survey.gameObject);
		survey.inputEmail = Make("inputEmail", survey.gameObject).AddComponent<InputField>();
		survey.inputIndustry = Make("inputIndustry", survey.gameObject).AddComponent<InputField>();
		survey.inputJob = Make("inputJob", survey.gameObject).AddComponent<InputField>();
		survey.buttonSubmit = Make("buttonSubmit", survey.gameObject).AddComponent<Button>();
	}
}
