// The engine's part at a terminal: runs the frames at a fixed step and delivers the player's actions,
// one a line (see the README for the commands).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
	public const float Step = 1 / 30f;

	/// <summary>Whether `wait` takes as long as it says; tests turn it off.</summary>
	public bool RealTime = true;

	/// <summary>Points Main at the collector, loads level 0 and runs its first frame.</summary>
	public void Start(string collectorUrl)
	{
		Main.DralarenURL = collectorUrl;
		Engine.Start(Levels.Names, Levels.Build);
		Wait(Step);
	}

	public void Do(string line)
	{
		string[] words = Regex.Matches(line, "\"([^\"]*)\"|\\S+")
			.Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Value).ToArray();
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
			case "wait":
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "type":
				Find(words[1]).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
				break;
			case "press":
				Engine.Press(words.Skip(1));
				break;
			case "load":
				Application.LoadLevel(int.Parse(words[1]));
				Wait(2 * Step);
				break;
			case "show":
				foreach (var root in Engine.Objects.Where(obj => obj.transform.parent == null && obj.activeSelf))
				{
					Show(root, string.Empty);
				}
				break;
			default:
				Call(words);
				break;
		}
	}

	public void Wait(float seconds)
	{
		for (int frame = 0; frame < Math.Round(seconds / Step); frame++)
		{
			Engine.Frame(Step);
			if (RealTime)
			{
				Thread.Sleep(TimeSpan.FromSeconds(Step));
			}
		}
	}

	/// <summary>`Type.Method [ARG]`: what a button or field wired in the level calls.</summary>
	private static void Call(string[] words)
	{
		string[] names = words[0].Split('.');
		var type = typeof(Main).Assembly.GetType(names[0]);
		var target = type == null ? null : Engine.Objects.Select(obj => obj.GetComponent(type)).FirstOrDefault(found => found != null);
		var method = target?.GetType().GetMethod(names.Last());
		if (method == null)
		{
			Console.WriteLine("Nothing in this level answers " + words[0]);
			return;
		}
		object[] args = method.GetParameters().Select(parameter => parameter.ParameterType == typeof(Button)
			? Find(words[1]).GetComponent<Button>()
			: Convert.ChangeType(words[1], parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	private static GameObject Find(string name) => Engine.Objects.First(obj => obj.name == name);

	/// <summary>
	/// Each active object, with its text and "(off)" for a button that can't be pressed; children with
	/// none of their own are listed on their parent's line.
	/// </summary>
	private static void Show(GameObject obj, string indent)
	{
		var children = obj.transform.Cast<Transform>().Select(child => child.gameObject).Where(child => child.activeSelf).ToList();
		var leaves = children.Where(child => !child.transform.Cast<Transform>().Any()).ToList();
		Console.WriteLine(indent + Describe(obj) + (leaves.Count > 0 ? ": " + string.Join(", ", leaves.Select(Describe)) : string.Empty));
		foreach (var child in children.Except(leaves))
		{
			Show(child, indent + "  ");
		}
	}

	private static string Describe(GameObject obj)
	{
		string text = obj.GetComponent<Text>()?.text ?? obj.GetComponent<InputField>()?.text;
		var button = obj.GetComponent<Button>();
		return obj.name + (!string.IsNullOrEmpty(text) ? " \"" + text + "\"" : string.Empty) + (button != null && !button.interactable ? " (off)" : string.Empty);
	}
}
