// The start: dotnet run --project play -- [--data DIR] [--seed N], then one command a line on
// standard input (tap, drag, key escape, wait, look, quit).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program {
	static void Main(string[] args) {
		string data = Directory.GetCurrentDirectory();
		int? seed = null;
		// Flags come in pairs, so the loop stops one word short of the end: a flag given last with
		// no value is ignored, and any word that is neither flag is skipped.
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]).TrimEnd('/');
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
		}
		Host.Start(data, seed);
		// The opening frames run before the first command is read, so a look at once shows the
		// start after it has settled.
		Host.Frames(Host.Settle);
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// A missing word, a bad number or an unknown object name prints the exception's
			// message, and the loop reads the next line.
			try {
				switch (w[0]) {
				case "tap": Host.Tap(w[1], w.Length > 2 ? int.Parse(w[2]) : 0); break;
				case "drag": Host.Drag(w[1], F(w[2]), F(w[3]), w.Length > 4 ? int.Parse(w[4]) : 1); break;
				case "key": if (w[1] == "escape") Host.Key(KeyCode.Escape); break;
				case "wait": Host.Frames(int.Parse(w[1])); break;
				case "look": Console.WriteLine(Host.Look()); break;
				case "quit": return;
				default: Console.WriteLine("unknown command " + w[0]); break;
				}
			} catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException) {
				Console.WriteLine(e.Message);
			}
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
