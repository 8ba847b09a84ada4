using System;
using UnityEngine;

// The start: does the engine's part, loads the intro and takes one command a line until the input
// ends or the game quits. The first argument is the file that keeps the saved values.
public static class Program
{
	public static void Main(string[] _args)
	{
		Engine.Reset(_args.Length > 0 ? _args[0] : "playerprefs.txt");
		Console.WriteLine(Scenes.Start());
		string _line;
		while (!Engine.QuitRequested && (_line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Scenes.Run(_line));
		}
	}
}
