using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with its own save folder and a collector port on loopback
/// that is closed until StartCollector.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly Player player = new Player { RealTime = false };
	private readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;
	private readonly int port;
	private HttpListener collector;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
	}

	public void Dispose()
	{
		collector?.Close();
		Directory.Delete(folder, true);
	}

	protected void Start() => player.Start("http://127.0.0.1:" + port + "/api/alpha");

	protected void StartCollector() => collector = Collector.Start(port, Path.Combine(folder, "collected.jsonl"));

	protected string SavePath => Path.Combine(folder, "globalData.json");

	protected JsonNode Save() => JsonNode.Parse(File.ReadAllText(SavePath));

	protected List<JsonNode> Collected()
	{
		string file = Path.Combine(folder, "collected.jsonl");
		return File.Exists(file) ? File.ReadAllLines(file).Select(line => JsonNode.Parse(line)).ToList() : new List<JsonNode>();
	}

	protected static GameObject Find(string name) => Engine.Objects.First(obj => obj.name == name);

	protected static bool Active(string name) => Find(name).activeInHierarchy;

	protected static void AssertLevel(int level) => Assert.Equal(Levels.Names[level], Application.loadedLevelName);

	/// <summary>Runs frames, giving requests time to come back, until the condition holds.</summary>
	protected void Until(Func<bool> condition)
	{
		for (int frame = 0; frame < 500 && !condition(); frame++)
		{
			player.Wait(Player.Step);
			Thread.Sleep(10);
		}
		Assert.True(condition());
	}

	protected static string Printed(Action action)
	{
		var output = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		} finally
		{
			Console.SetOut(output);
		}
		return printed.ToString();
	}

	/// <summary>Reads the digits of the next sequence off the screen as they pop up, until the keypad shows.</summary>
	protected string ReadDigits()
	{
		var keypad = Find("keypad");
		var digit = Find("digit").GetComponent<Text>();
		string digits = string.Empty;
		for (int frame = 0; frame < 300 && keypad.activeSelf; frame++)
		{
			player.Wait(Player.Step);
		}
		digit.text = string.Empty;
		for (int frame = 0; frame < 1000 && !keypad.activeSelf; frame++)
		{
			player.Wait(Player.Step);
			digits += digit.text;
			digit.text = string.Empty;
		}
		return digits;
	}

	/// <summary>Presses the keys as the keypad's buttons do: the touch is recorded, then the key.</summary>
	protected void Press(params string[] keys)
	{
		foreach (string key in keys)
		{
			player.Do("MemoryGameScreen.ButtonPressed " + key);
			player.Do("MemoryGameScreen.KeyPadButtonPressed " + (key == "delete" ? "11" : key == "submit" ? "12" : key));
		}
	}

	protected void Submit(string digits) => Press(digits.Select(c => c.ToString()).Append("submit").ToArray());

	protected void FillSurvey(string email, string industry, string job)
	{
		player.Do("type inputEmail " + email);
		player.Do("SurveyScreen.ValidateEmail");
		player.Do("type inputIndustry " + industry);
		player.Do("type inputJob " + job);
		player.Wait(Player.Step);
	}
}
