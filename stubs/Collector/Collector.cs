// Stand-in for the collector server at Main.DralarenURL, which is not ours and cannot be had. It listens
// on loopback only, takes a POST on any path, prints its body on one line, appends that line to a file
// and answers 200. Nothing else: no checks and no canned answers.
// Port: the first argument, else the COLLECTOR_PORT setting, else 8765. File: COLLECTOR_FILE, else
// collected.jsonl in the working folder.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

public static class Collector
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("COLLECTOR_PORT") ?? "8765";
		string file = Path.GetFullPath(Environment.GetEnvironmentVariable("COLLECTOR_FILE") ?? "collected.jsonl");
		Start(int.Parse(port), file);
		Console.WriteLine("Collector listening on http://127.0.0.1:" + port + "/, appending to " + file);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Serves in the background until the listener is stopped.</summary>
	public static HttpListener Start(int port, string file)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		_ = Serve(listener, file);
		return listener;
	}

	private static async Task Serve(HttpListener listener, string file)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			if (context.Request.HttpMethod == "POST")
			{
				string body = new StreamReader(context.Request.InputStream).ReadToEnd().ReplaceLineEndings(" ");
				Console.WriteLine(body);
				File.AppendAllText(file, body + "\n");
				context.Response.StatusCode = 200;
			} else
			{
				context.Response.StatusCode = 405;
			}
			context.Response.Close();
		}
	}
}
