// Stand-in for the Unity engine, which is not on these machines: MonoBehaviour and its coroutines, the player
// loop that calls a behaviour's Start, Update and OnGUI as Unity does, and the small services SFLoader.cs uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		private readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		public void StartCoroutine(IEnumerator routine)
		{
			if (Step(routine))
			{
				coroutines.Add(routine);
			}
		}

		internal void RunCoroutines()
		{
			foreach (IEnumerator routine in coroutines.ToArray())
			{
				WWW www = routine.Current as WWW;
				// Here any yielded value other than a WWW, such as null or a WaitForSeconds,
				// resumes the routine on the next frame. Unity instead waits for the time or
				// condition that value names.
				if ((www == null || www.isDone) && !Step(routine))
				{
					coroutines.Remove(routine);
				}
			}
		}

		private static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
				return false;
			}
		}
	}

	// Engine internals, not Unity API: runs one behaviour frame by frame until Application.Quit.
	public class PlayerLoop
	{
		private readonly MonoBehaviour behaviour;
		private readonly Action start;
		private readonly Action update;
		private readonly Action onGUI;
		private bool started;

		public PlayerLoop(MonoBehaviour behaviour)
		{
			this.behaviour = behaviour;
			start = Find("Start");
			update = Find("Update");
			onGUI = Find("OnGUI");
			Time.clock.Restart();
		}

		public void Frame()
		{
			if (!started)
			{
				started = true;
				Call(start);
			}
			Call(update);
			behaviour.RunCoroutines();
			Call(onGUI);
			GUI.EndFrame();
		}

		public void Run(int framesPerSecond)
		{
			while (!Application.quit)
			{
				Frame();
				Thread.Sleep(1000 / framesPerSecond);
			}
		}

		private Action Find(string name)
		{
			return (Action)Delegate.CreateDelegate(typeof(Action), behaviour, name, false, false);
		}

		private static void Call(Action callback)
		{
			try
			{
				callback?.Invoke();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
			}
		}
	}

	public static class Application
	{
		private static string dataPath;
		internal static bool quit;

		public static string persistentDataPath
		{
			get { return dataPath; }
			set { dataPath = Directory.CreateDirectory(value).FullName; }
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			quit = true;
		}
	}

	public static class Time
	{
		internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		/// <summary>
		/// Read live from the clock, so it changes within a frame, whereas Unity's Time.time stays
		/// fixed at the frame's start.
		/// </summary>
		public static float time => (float)clock.Elapsed.TotalSeconds;
	}

	public static class Screen
	{
		public static int width => 800;
		public static int height => 600;
	}

	public static class Mathf
	{
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public class AudioClip
	{
	}

	public static class AudioSource
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Console.WriteLine("PlayClipAtPoint: " + (clip == null ? "unassigned clip" : clip.ToString()) + ", volume " + volume);
		}
	}

	public class Camera
	{
		public static Camera main = new Camera();
		public Transform transform = new Transform();
	}

	public class Transform
	{
		public Vector3 position;
	}

	public struct Vector3
	{
	}
}
