/*
 * Resets the engine world with player prefs kept in PrefsFile, registers the build scenes, loads
 * the scene named by the first argument or else the MetaGame scene, and steps one frame before
 * reading any command. Each input line goes to Run, which splits it into a command word and an
 * argument, maps it to a Host call, and then steps one more frame. Commands that return early skip
 * that step: wait, state and unknown ones. Find and State read only active objects; State prints
 * the loaded scenes, MetaGame's private fields read by reflection, the cursor, every visible
 * screen's contents and every circuit element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: starts the player on the MetaGame scene (or on a level scene alone, as a designer does),
// then plays it from commands on standard input, one a line.
public static class Program
{
	/// <summary>
	/// Host.Reset keeps player prefs in this file, so what the game saves there outlasts one run
	/// and is read again on the next.
	/// </summary>
	public const string PrefsFile = "finalcountdown-prefs.txt";

	/// <summary>
	/// Printed at start, for an unknown command, and for a wait whose seconds don't parse.
	/// </summary>
	const string Usage = "commands: wait SECONDS | press KEY | click NAME | hover NAME | leave NAME | type NAME = TEXT | send METHOD NAME | state | # comment";

	public static void Main(string[] args)
	{
		Host.Reset(PrefsFile);
		Scenes.Register();
		// A scene name as the first argument starts that scene instead, and it must be one that
		// Scenes.Register added.
		Host.Start(args.Length > 0 ? args[0] : MetaGame.SceneName);
		Host.Step();
		Console.WriteLine(Usage);
		string line;
		// Quitting is checked before each read, so once a command makes the game quit, the rest of
		// the input stays unread. ReadLine gives null at end of input.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank and comment lines are dropped here, without an echo or a frame step.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Run(line);
		}
		Console.WriteLine(Host.QuitRequested ? "Quit." : "End of input.");
	}

	static void Run(string line)
	{
		// The line splits at its first space: "type First Name = Ann" gives command "type" and
		// argument "First Name = Ann". A line without a space has an empty argument.
		var space = line.IndexOf(' ');
		var command = space < 0 ? line : line.Substring(0, space);
		var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
		case "wait":
			// Invariant culture makes "0.5" parse the same in every locale. Host.Wait steps whole
			// frames until that much game time has passed.
			if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
				Host.Wait(seconds);
			else
				Console.WriteLine(Usage);
			// Returning here, unlike break, skips the frame step at the end, since wait has
			// already stepped frames and state changes nothing.
			return;
		case "state":
			Console.Write(State());
			return;
		case "press":
			// The key must match a KeyCode name, case included. The error message lists every name
			// but the first.
			if (Enum.TryParse(argument, out KeyCode key))
				Host.PressKey(key);
			else
				Console.WriteLine("no key " + argument + " (" + string.Join(", ", Enum.GetNames(typeof(KeyCode)).Skip(1)) + ")");
			break;
		case "click":
		case "hover":
		case "leave":
		case "type":
		case "send":
			// Type splits only at the first '=', so the text may itself hold '='. Without any '=',
			// parts has one element and the typing is refused below.
			var parts = command == "type" ? argument.Split(new[] { '=' }, 2) : new[] { argument };
			// For send the argument is METHOD NAME: "send OnMouseDown Switch A" gives the name
			// "Switch A", and the method is the first word. With no space, both are the whole
			// argument.
			var name = command == "send" ? argument.Substring(argument.IndexOf(' ') + 1) : parts[0].Trim();
			var target = Find(name);
			if (target == null)
				Console.WriteLine("no object " + name);
			else if (command == "click")
				Host.Click(target);
			else if (command == "hover")
				Host.Hover(target);
			else if (command == "leave")
				Host.Leave(target);
			else if (command == "type" && target.GetComponent<InputField>() != null && parts.Length == 2)
				target.GetComponent<InputField>().text = parts[1].Trim();
			else if (command != "send" || !Host.Send(target, argument.Split(' ')[0]))
				Console.WriteLine("can't " + command + " " + argument);
			break;
		default:
			Console.WriteLine(Usage);
			return;
		}
		// This one frame lets the game react before the next command; a pressed key, for example,
		// is seen by Input.GetKeyDown only during this frame.
		Host.Step();
	}

	// An active object by its name, or by the end of its path ("Win Screen/Replay").
	public static GameObject Find(string name)
	{
		// An exact name wins. Otherwise the hierarchy path must end in "/" plus the name, so "Win
		// Screen/Replay" picks that one of the several Replay buttons. Either way, the first match
		// among active objects is taken.
		return Host.Find(name) ?? Host.Objects.FirstOrDefault(go => go.GetHierarchyName().EndsWith("/" + name));
	}

	// What a player would see and hear now.
	public static string State()
	{
		var text = new System.Text.StringBuilder();
		var metaGame = MetaGame.Instance;
		text.AppendLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
		if (metaGame != null)
		{
			// These fields are private, so they are read by name through reflection and must keep
			// these exact names.
			var music = (AudioSource)Host.GetField(metaGame, "_MusicSoundSource");
			var snapshot = Host.Snapshot((UnityEngine.Audio.AudioMixer)Host.GetField(metaGame, "_MasterMixer"));
			text.AppendLine("level: " + metaGame.CurrentLevel + (metaGame.IsPaused ? " (paused)" : "") + (metaGame.CaptureMode ? " (capture mode)" : "")
				+ "; player: " + metaGame.PlayerFirstName + " " + metaGame.PlayerLastName + ", " + metaGame.PlayerGender + ", next of kin " + metaGame.PlayerNextOfKin);
			// Music is named only while it plays a clip. The mixer part shows the snapshot
			// Host.Snapshot reports, or none.
			text.AppendLine("music: " + (music.isPlaying && music.clip != null ? music.clip.name : "none") + "; mixer: " + (snapshot == null ? "none" : snapshot.name));
		}
		text.AppendLine("cursor: " + (Host.CursorTexture == null ? "arrow" : Host.CursorTexture.name));
		// Any Animator whose Visible bool is set counts as a screen. Screens nested inside it are
		// left out of its contents and get lines of their own here.
		foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.GetBool("Visible")))
			text.AppendLine("screen " + animator.name + ":" + Contents(animator.transform));
		foreach (var element in UnityEngine.Object.FindObjectsOfType<CircuitElement>())
			text.AppendLine("  " + element.name + ": " + Describe(element));
		return text.ToString();
	}

	// The texts and buttons of a screen, leaving out the screens inside it.
	static string Contents(Transform screen)
	{
		var items = new List<string>();
		foreach (Transform child in screen)
		{
			// Inactive children are skipped, and so are nested screens, meaning Animators without
			// a Button. Main menu buttons carry both an Animator and a Button, so they are still
			// listed as buttons.
			if (!child.gameObject.activeSelf || child.GetComponent<Animator>() != null && child.GetComponent<Button>() == null)
				continue;
			var button = child.GetComponent<Button>();
			var label = child.GetComponent<Text>();
			// Checks go in this order: a button is listed by name without its label child, then
			// non-empty text, then input and toggle values. Anything else is searched through its
			// own children.
			if (button != null)
				items.Add("[" + child.name + (button.interactable ? "" : " (disabled)") + "]");
			else if (label != null && label.text.Length > 0)
				items.Add("\"" + label.text + "\"");
			else if (child.GetComponent<InputField>() != null || child.GetComponent<Toggle>() != null)
				items.Add(child.name + "=" + (child.GetComponent<InputField>() != null ? child.GetComponent<InputField>().text : child.GetComponent<Toggle>().isOn.ToString()));
			else
				items.Add(Contents(child).Trim());
		}
		// Empty items drop out and every other item gets a leading space. A screen with one text
		// and two buttons reads "screen NAME: "TEXT" [A] [B]", and a screen with nothing shown
		// adds an empty string.
		return string.Concat(items.Where(i => i.Length > 0).Select(i => " " + i));
	}

	static string Describe(CircuitElement element)
	{
		// On or off comes from OutputState, and only the first matching type in the chain adds its
		// detail. An open switch reads "off, open"; a wire that is neither cut nor cuttable adds
		// nothing.
		var state = element.OutputState ? "on" : "off";
		if (element is Switch)
			state += ((Switch)element).State ? ", closed" : ", open";
		else if (element is Wire)
			state += ((Wire)element).IsCut ? ", cut" : ((Wire)element).Cutable ? ", cuttable" : "";
		else if (element is Timer)
			state += ((Timer)element).IsRunning ? ", running" : "";
		else if (element is DetonationBox)
			state += ", " + ((DetonationBox)element).CurrentState + ", " + ((DetonationBox)element).Seconds + " s";
		else if (element is RotarySwitchIn)
			state += ", input " + ((RotarySwitchIn)element).SelectedInput;
		else if (element is RotarySwitchOut)
			state += ", output " + ((RotarySwitchOut)element).SelectedOutput;
		return state;
	}
}
