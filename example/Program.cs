// The start: does Unity's part for the loader. Sets the data folder (the first argument), creates the SFloader
// component and runs the player loop at about 60 frames a second; a line typed on the console clicks the button
// of that caption. It ends when the loader calls Application.Quit, or on Ctrl+C.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = args[0];
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			Application.Quit();
		};
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				GUI.Click(line.Trim());
			}
		}) { IsBackground = true }.Start();
		new PlayerLoop(new SFloader()).Run(60);
	}
}
