using System;
using UnityEngine;

/// <summary>
/// Starts the game: builds the scene, lets it start, then runs one typed command a line from
/// standard input until the input ends or the game quits. Log lines are printed as they come.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Application.logMessageReceived += (text, stack, type) =>
			Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (type == LogType.Exception ? " " + stack.Split((char)10)[0].Trim() : ""));
		var host = HostScene.Build();
		host.Wait(1);
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			host.Execute(line, Console.Out);
		}
	}
}
