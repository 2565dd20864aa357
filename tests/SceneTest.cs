using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, with a fixed random seed and the printed lines captured.</summary>
public abstract class SceneTest : IDisposable {
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter ();

	protected SceneTest () {
		Engine.Reset ();
		UnityEngine.Random.InitState (1);
		Console.SetOut (log);
	}

	public void Dispose () {
		Console.SetOut (console);
	}

	protected string Log => log.ToString ();

	protected int Count (string text) {
		return Regex.Matches (Log, Regex.Escape (text)).Count;
	}

	protected static int Live (string name) {
		return UnityEngine.Object.FindObjectsOfType<Transform> ().Count (t => t.gameObject.name == name);
	}

	/// <summary>A scene whose race is under way: keypad chosen and the green light on.</summary>
	protected static Scene Race () {
		Scene scene = new Scene ();
		scene.Run ("press keypad");
		scene.Wait (3.1f);
		return scene;
	}
}
