// Stand-in for DebugConsole, an on-screen log console for Unity: each line it is given is printed to
// standard output.
using System;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	public static void Log(string message)
	{
		Console.WriteLine(message);
	}

	public static void Log(string message, string color)
	{
		Console.WriteLine(message);
	}
}
