// Starts the game at level 0 and plays it from standard input, one action a line. The collector's URL
// is the COLLECTOR_URL setting, else the collector stand-in's default on this machine.
using System;

var player = new Player();
player.Start(Environment.GetEnvironmentVariable("COLLECTOR_URL") ?? "http://127.0.0.1:8765/api/alpha");
string line;
while ((line = Console.ReadLine()) != null)
{
	if (Console.IsInputRedirected)
	{
		Console.WriteLine("> " + line);
	}
	try
	{
		player.Do(line);
	}
	catch (Exception e)
	{
		Console.WriteLine("Cannot do that (" + e.Message + "); see the README for the actions.");
	}
}
