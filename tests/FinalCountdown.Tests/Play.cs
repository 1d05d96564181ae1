using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes through the stand-in's frames, as a player would.
static class Play
{
	/// <summary>
	/// The game must read this same key for the saved level.
	/// </summary>
	public const string LevelKey = "Current Level Index";

	public static void Start(string scene = MetaGame.SceneName, int savedLevel = 0)
	{
		Host.Reset();
		Scenes.Register();
		// Only a positive level is saved, so 0 starts without one.
		if (savedLevel > 0)
			PlayerPrefs.SetInt(LevelKey, savedLevel);
		Host.Start(scene);
		Host.Wait(1);
	}

	// From the main menu, New game or Continue to the saved level, and Ready.
	public static void Level(int level)
	{
		Start(savedLevel: level);
		// Level 1 starts a new game, and any other level continues from the save.
		Click(level == 1 ? "New Game" : "Continue");
		Host.Wait(1.5f);
		Click("Ready");
		Host.Wait(1);
	}

	public static GameObject Find(string name)
	{
		var found = Program.Find(name);
		// The assertion names the missing object instead of failing later on null.
		Assert.True(found != null, "no active object " + name);
		return found;
	}

	public static T Find<T>() where T : Object
	{
		// Returns null when none exists, and unlike Find(name) nothing checks that.
		return Object.FindObjectOfType<T>();
	}

	public static void Click(string name)
	{
		Host.Click(Find(name));
		// One step lets the click take effect before the next check.
		Host.Step();
	}

	public static void Press(KeyCode key)
	{
		Host.PressKey(key);
		Host.Step();
	}

	public static bool Visible(string name)
	{
		// Reads the animator's Visible flag, not whether the object is active.
		return Find(name).GetComponent<Animator>().GetBool("Visible");
	}

	public static string Text(string name)
	{
		return Find(name).GetComponent<Text>().text;
	}

	public static AudioSource Music { get { return Find("Music").GetComponent<AudioSource>(); } }

	public static string[] LoadedScenes
	{
		get { return Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name).ToArray(); }
	}

	// Runs until the condition holds, at most the given game time.
	public static void Until(System.Func<bool> condition, float seconds = 30)
	{
		for (var end = Time.time + seconds; !condition() && Time.time < end;)
			Host.Step();
		// The condition is checked once more, so a success on the last step still passes.
		Assert.True(condition(), "not reached in " + seconds + " s");
	}
}
