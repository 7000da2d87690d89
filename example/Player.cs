// The Player: the host's part of the engine and no more. It registers the game's scenes, starts
// the build's first scene, runs frames paced to the clock and feeds them the mouse and keys of a
// script, printing the log as it goes.
//
//   Player.exe windows|android [--frames FILE] [--script FILE] [--seconds N] [--gui] [--mouse]
//
// windows starts the Windows build at the start-up check screen (the tracking service stand-in
// must be running); android starts the Android build at the home screen, its activity stand-in
// playing the frames file. A script line is "SECONDS mouse X Y", "SECONDS down", "SECONDS up" or
// "SECONDS key NAME down|up" (mouse in screen pixels from the bottom left, key names of KeyCode).
// --mouse starts the mouse version.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Player
{
	public static int Main(string[] args)
	{
		if (args.Length < 1 || args[0] != "windows" && args[0] != "android")
		{
			Console.Error.WriteLine("usage: Player.exe windows|android [--frames FILE] [--script FILE] [--seconds N] [--gui] [--mouse]");
			return 2;
		}
		bool windows = args[0] == "windows";
		List<BodyFrame> frames = new List<BodyFrame>();
		List<string[]> script = new List<string[]>();
		float seconds = 20f;
		bool printGui = false;
		for (int i = 1; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--frames":
					frames = BodyFrame.Load(args[++i]);
					break;
				case "--script":
					foreach (string line in File.ReadAllLines(args[++i]))
					{
						if (line.Trim().Length > 0)
						{
							script.Add(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
						}
					}
					break;
				case "--seconds":
					seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
					break;
				case "--gui":
					printGui = true;
					break;
				case "--mouse":
					TAGlobal.isMouseVersion = true;
					break;
			}
		}

		Host.EchoLog = true;
		Scenes.Register(windows);
		if (!windows)
		{
			AndroidActivity.Instance.Start(frames);
		}
		Host.LoadScene(windows ? Scenes.WINDOWS_FIRST : Scenes.ANDROID_FIRST);

		Stopwatch clock = Stopwatch.StartNew();
		int next = 0;
		while (!Host.QuitRequested && Time.realtimeSinceStartup < seconds)
		{
			for (; next < script.Count && float.Parse(script[next][0], CultureInfo.InvariantCulture) <= Time.realtimeSinceStartup; next++)
			{
				Apply(script[next]);
			}
			Host.Frame();
			int ahead = (int)(Time.realtimeSinceStartup * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
			{
				Thread.Sleep(ahead);
			}
		}
		if (printGui)
		{
			foreach (GUICall call in GUI.Recorded)
			{
				Console.WriteLine("gui: " + call);
			}
		}
		RenbeTroRelease(windows);
		return 0;
	}

	static void Apply(string[] e)
	{
		switch (e[1])
		{
			case "mouse":
				Input.SetMousePosition(float.Parse(e[2], CultureInfo.InvariantCulture), float.Parse(e[3], CultureInfo.InvariantCulture));
				break;
			case "down":
			case "up":
				Input.SetKey(KeyCode.Mouse0, e[1] == "down");
				break;
			case "key":
				Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), e[2]), e[3] == "down");
				break;
		}
	}

	/// <summary>
	/// Closes the SDK's pipes, so the process can end.
	/// </summary>
	static void RenbeTroRelease(bool windows)
	{
		if (windows)
		{
			IxraVia.RenbeTro.ReleaseInstance();
		}
	}
}
