/*
 * Runs each level script to its outcome on a minimal board built in code, as if its scene were
 * started alone so that MetaGame brings it in and runs it. Level<T> is the shared entry point. It
 * resets Host, registers the scenes and defines a "Level" scene that creates the board and the
 * tagged script. It then hands both to a build callback, starts the scene and waits 0.2 s.
 * Elements are placed at board positions with two pin counts. Scenes.Connect joins them by pin
 * index, while Scenes.Link puts a Trace or Wire object between two pins. Each test then clicks
 * switches, wires or dialog OK buttons, waits for beats, and asserts tutorial or dialog texts and
 * the win or lose screen.
 */
using UnityEngine;
using Xunit;

// Each level script run to its outcome through MetaGame, on a small board built here as its scene would hold it.
public class LevelTests
{
	// A "Level" scene with a board and the level script on the "Game Script" object, started alone: MetaGame comes in and runs it.
	static T Level<T>(System.Action<Circuit, T> build) where T : GameScriptBehaviour
	{
		// Host.Reset comes first, so a second Level call in the same test rebuilds everything from
		// scratch; tests use this to replay the other outcome.
		Host.Reset();
		Scenes.Register();
		// The script is filled in by the scene's setup callback, so the returned value is the
		// instance the build callback configured.
		T script = null;
		Host.AddScene("Level", () =>
		{
			var board = Scenes.Board("Board");
			script = Scenes.Make<T>("Game Script", null);
			// The GameScript tag and the Board reference are set before build runs, so the
			// callback sees the script already wired as its scene would hold it.
			script.tag = "GameScript";
			Scenes.Set(script, "Board", board);
			build(board, script);
		});
		Host.Start("Level");
		Host.Wait(0.2f);
		return script;
	}

	[Fact]
	public void IntroToDetonatorBox_WonByDisarmingAfterItsTutorial_LostWhenItsSecondsRunOut()
	{
		// The build lambda captures seconds, so setting it to 1 before the second Level call
		// rebuilds the box with a 1 s countdown.
		var seconds = 60;
		System.Action<Circuit, IntroToDetonatorBox> build = (board, script) =>
		{
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 3);
			Scenes.Set(battery, "_State", true);
			var box = Scenes.Element<DetonationBox>("Detonation Box", board, new Vector2(0.2f, 0), 4, 0);
			Scenes.Set(box, "_Seconds", seconds);
			Scenes.Connect(battery, 0, box, 0);
			// For i = 1 and 2, battery outputs 1 and 2 each feed a switch whose output goes to box
			// input 2 or 3; battery output 0 powers box input 0.
			for (var i = 1; i <= 2; i++)
			{
				var disarm = Scenes.Element<Switch>("Switch " + i, board, new Vector2(0, 0.1f * i), 1, 1);
				Scenes.Connect(battery, i, disarm, 0);
				Scenes.Connect(disarm, 0, box, 1 + i);
			}
			script.DetonationBox = box;
			// One marker object and one square object serve every marker and square field the
			// tutorial uses.
			script.BottomMarker = script.DetonatorMarker = (RectTransform)Scenes.Make("Marker", null, typeof(RectTransform)).transform;
			script.LedsSquare = script.DetonateSquare = script.DisarmSquare = script.PowerSquare = script.BatterySquare =
				Scenes.Make("Square", null, typeof(Animator), typeof(TutorialSquare)).GetComponent<TutorialSquare>();
		};

		Level(build);
		Assert.Equal("Oh my god! What is this? It looks dangerous!", Play.Text("Tutorial Box/Text"));
		// Ten OK clicks, 0.2 s apart, step through the tutorial to its last line, after which the
		// box hides. Disarming both switches brings the box back with the "Fantastic!" line, whose
		// OK leads to the win screen.
		for (var i = 0; i < 10; i++) { Play.Click("Tutorial Box/OK"); Host.Wait(0.2f); }
		Assert.Equal("Go ahead, disarm the bomb!", Play.Text("Tutorial Box/Text"));
		Assert.False(Play.Visible("Tutorial Box"));
		Play.Click("Switch 1");
		Play.Click("Switch 2");
		Play.Until(() => Play.Visible("Tutorial Box"), 2);
		Assert.Equal(DetonationBox.State.Disarmed, Play.Find<DetonationBox>().CurrentState);
		Assert.StartsWith("Fantastic!", Play.Text("Tutorial Box/Text"));
		Play.Click("Tutorial Box/OK");
		Play.Until(() => Play.Visible("Win Screen"), 2);

		// In the second run, the ten clicks take about 2 s, so the 1 s box has expired by then.
		// Seconds reads 0 and the timer-expired lose text shows.
		seconds = 1;
		Level(build);
		for (var i = 0; i < 10; i++) { Play.Click("Tutorial Box/OK"); Host.Wait(0.2f); }
		Play.Until(() => Play.Visible("Lose Screen"), 3);
		Assert.Equal(0, Play.Find<DetonationBox>().Seconds);
		Assert.Equal("Sorry, the timer expired... and you are dead!", Play.Text("Lose Screen/Text"));
	}

	[Fact]
	public void IntroToXORGate_BothSwitchesOnLeaveTheXOROff_AndWin()
	{
		Level<IntroToXORGate>((board, script) =>
		{
			// Battery outputs 0 and 1 feed the two switches, which drive XOR inputs 0 and 1. The
			// XOR reaches the LED through a Linked Trace, the one in script.Traces whose current
			// display the tutorial turns on after four OKs.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 2);
			Scenes.Set(battery, "_State", true);
			var xor = Scenes.Element<XORGate>("XOR Gate", board, new Vector2(0.1f, 0), 2, 1);
			script.TopSwitch = Scenes.Element<Switch>("Top Switch", board, new Vector2(0, 0.1f), 1, 1);
			script.BottomSwitch = Scenes.Element<Switch>("Bottom Switch", board, new Vector2(0, -0.1f), 1, 1);
			Scenes.Connect(battery, 0, script.TopSwitch, 0);
			Scenes.Connect(battery, 1, script.BottomSwitch, 0);
			Scenes.Connect(script.TopSwitch, 0, xor, 0);
			Scenes.Connect(script.BottomSwitch, 0, xor, 1);
			script.Traces = new[] { Scenes.Link<Trace>(xor, 0, Scenes.Element<Led>("LED", board, new Vector2(0.2f, 0), 1, 0), 0) };
			script.ORBox = Scenes.Make("OR Box", null, typeof(Animator), typeof(TutorialSquare)).GetComponent<TutorialSquare>();
			script.ORMarker = (RectTransform)Scenes.Make("Marker", null, typeof(RectTransform)).transform;
		});
		var led = Play.Find<Led>();
		Assert.False(Play.Find<Trace>().ShowCurrent);
		for (var i = 0; i < 4; i++) { Play.Click("Tutorial Box/OK"); Host.Wait(0.2f); }
		Assert.True(Play.Find<Trace>().ShowCurrent);

		// Top switch alone turns the XOR and the LED on, which advances the tutorial text. Both
		// switches on leave the XOR off; that line and two more OKs end in a win.
		Play.Click("Top Switch");
		Host.Wait(0.7f);
		Assert.True(led.OutputState);
		Assert.Equal("Good, the current is passing through, now flip the bottom switch!", Play.Text("Tutorial Box/Text"));
		Play.Click("Tutorial Box/OK");
		Play.Click("Bottom Switch");
		Host.Wait(0.7f);
		Assert.False(Play.Find<XORGate>().OutputState || led.OutputState);
		Assert.StartsWith("Exactly! See how both switches are on", Play.Text("Tutorial Box/Text"));
		for (var i = 0; i < 2; i++) { Play.Click("Tutorial Box/OK"); Host.Wait(0.2f); }
		Play.Until(() => Play.Visible("Win Screen"), 2);
	}

	[Fact]
	public void OffBoardWiresBomb_FBIGuyTalksOnTheRight_WonWhenItsTimerStops()
	{
		Level<OffBoardWiresBomb>((board, script) =>
		{
			// The power switch starts on and feeds Timer input 0, while the crystal feeds input 1.
			// Clicking the power switch stops the timer within 3.2 s.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 2);
			Scenes.Set(battery, "_State", true);
			var power = Scenes.Element<Switch>("Power Switch", board, new Vector2(-0.1f, 0.1f), 1, 1);
			Scenes.Set(power, "_State", true);
			var crystal = Scenes.Element<Crystal>("Crystal", board, new Vector2(-0.1f, -0.1f), 1, 1);
			script.Timer = Scenes.Element<Timer>("Timer", board, new Vector2(0.1f, 0), 2, 1);
			Scenes.Connect(battery, 0, power, 0);
			Scenes.Connect(battery, 1, crystal, 0);
			Scenes.Connect(power, 0, script.Timer, 0);
			Scenes.Connect(crystal, 0, script.Timer, 1);
		});
		// The FBIGuy dialog sits under Right Dialog Location. Its three opening lines are each
		// closed with OK before play goes on.
		Assert.True(Play.Visible("FBIGuy"));
		Assert.Equal("Right Dialog Location", Play.Find("FBIGuy").transform.parent.name);
		foreach (var line in new[] { "Oh crap what is this?", "This thing has a timer!", "Turn it off, turn it off!" })
		{
			Assert.Equal(line, Play.Text("FBIGuy/Text"));
			Play.Click("FBIGuy/OK");
			Host.Wait(0.2f);
		}
		Assert.True(Play.Find<Timer>().IsRunning);

		Play.Click("Power Switch");
		Host.Wait(3.2f);
		Assert.False(Play.Find<Timer>().IsRunning);
		Assert.Equal("Good Job! I think it's off now.", Play.Text("FBIGuy/Text"));
		// The win screen waits until the closing "Good Job!" line is acknowledged.
		Assert.False(Play.Visible("Win Screen"));
		Play.Click("FBIGuy/OK");
		Play.Until(() => Play.Visible("Win Screen"), 2);
	}

	[Fact]
	public void M01_WonByDisarmingItsDetonationBox()
	{
		Level<M01>((board, script) =>
		{
			// Battery outputs go to box inputs 0 and 3, the switch, and AND input 1. The switch
			// drives AND input 0, and the AND output reaches box input 2 through a Trace. Clicking
			// the switch turns the AND on and disarms the box.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
			Scenes.Set(battery, "_State", true);
			script.DetonationBox = Scenes.Element<DetonationBox>("Detonation Box", board, new Vector2(0.2f, 0), 4, 0);
			var and = Scenes.Element<AndGate>("AND Gate", board, new Vector2(0.05f, 0), 2, 1);
			var disarm = Scenes.Element<Switch>("Switch", board, new Vector2(-0.1f, 0), 1, 1);
			Scenes.Connect(battery, 0, script.DetonationBox, 0);
			Scenes.Connect(battery, 1, script.DetonationBox, 3);
			Scenes.Connect(battery, 2, disarm, 0);
			Scenes.Connect(battery, 3, and, 1);
			Scenes.Connect(disarm, 0, and, 0);
			Scenes.Link<Trace>(and, 0, script.DetonationBox, 2);
		});
		Assert.Equal(DetonationBox.State.Armed, Play.Find<DetonationBox>().CurrentState);
		Play.Click("Switch");
		Play.Until(() => Play.Visible("Win Screen"), 2);
		Assert.Equal(DetonationBox.State.Disarmed, Play.Find<DetonationBox>().CurrentState);
		Assert.Equal("Congratulations, you defused the bomb!", Play.Text("Win Screen/Text"));
	}

	[Fact]
	public void FifthAndOrBoard_LostByItsDetonatePin()
	{
		Level<FifthAndOrBoard>((board, script) =>
		{
			// The wrong switch powers OR input 1, whose output drives box input 1. Clicking it
			// detonates the box while Seconds is still 60, so the loss comes from that pin, not
			// the countdown.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 2);
			Scenes.Set(battery, "_State", true);
			script.DetonationBox = Scenes.Element<DetonationBox>("Detonation Box", board, new Vector2(0.2f, 0), 4, 0);
			var or = Scenes.Element<OrGate>("OR Gate", board, new Vector2(0.05f, 0), 2, 1);
			var wrong = Scenes.Element<Switch>("Wrong Switch", board, new Vector2(-0.1f, 0), 1, 1);
			Scenes.Connect(battery, 0, script.DetonationBox, 0);
			Scenes.Connect(battery, 1, wrong, 0);
			Scenes.Connect(wrong, 0, or, 1);
			Scenes.Connect(or, 0, script.DetonationBox, 1);
		});
		Play.Click("Wrong Switch");
		Play.Until(() => Play.Visible("Lose Screen"), 2);
		Assert.Equal(DetonationBox.State.Detonated, Play.Find<DetonationBox>().CurrentState);
		Assert.Equal(60, Play.Find<DetonationBox>().Seconds);
	}

	[Fact]
	public void ClockBomb3_WonByItsRotaryPositions()
	{
		// In Switch 2 starts on input 1, and the Out Switch starts on output 1, the one wired to
		// detonator input 0. Clicking either In Switch alone does not win within 1.1 s; clicking
		// the Out Switch does, and the detonator never fires.
		Level<ClockBomb3>((board, script) =>
		{
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
			Scenes.Set(battery, "_State", true);
			var crystal = Scenes.Element<Crystal>("Crystal", board, new Vector2(-0.1f, 0.1f), 1, 1);
			var timer = Scenes.Element<Timer>("Timer", board, new Vector2(0, 0.1f), 2, 1);
			script.InSwitch1 = Scenes.Element<RotarySwitchIn>("In Switch 1", board, new Vector2(-0.1f, -0.1f), 2, 1);
			script.InSwitch2 = Scenes.Element<RotarySwitchIn>("In Switch 2", board, new Vector2(0, -0.1f), 2, 1);
			script.OutSwitch = Scenes.Element<RotarySwitchOut>("Out Switch", board, new Vector2(0.1f, -0.1f), 1, 2);
			script.Detonator = Scenes.Element<Detonator>("Detonator", board, new Vector2(0.2f, 0), 2, 1);
			Scenes.Set(script.InSwitch2, "_SelectedInput", 1);
			Scenes.Set(script.OutSwitch, "_SelectedOutput", 1);
			Scenes.Connect(battery, 0, crystal, 0);
			Scenes.Connect(battery, 1, timer, 0);
			Scenes.Connect(battery, 2, script.InSwitch1, 0);
			Scenes.Connect(battery, 3, script.InSwitch2, 1);
			Scenes.Connect(crystal, 0, timer, 1);
			Scenes.Connect(timer, 0, script.Detonator, 1);
			Scenes.Connect(script.InSwitch1, 0, script.InSwitch2, 0);
			Scenes.Connect(script.InSwitch2, 0, script.OutSwitch, 0);
			Scenes.Connect(script.OutSwitch, 1, script.Detonator, 0);
		});
		foreach (var name in new[] { "In Switch 1", "In Switch 2" })
		{
			Play.Click(name);
			Host.Wait(1.1f);
			Assert.False(Play.Visible("Win Screen"));
		}
		Play.Click("Out Switch");
		Play.Until(() => Play.Visible("Win Screen"), 2);
		Assert.False(Play.Find<Detonator>().Detonated);
	}

	[Fact]
	public void LoopBomb3_ItsSeededLoopClocksTheTimerToItsOutput()
	{
		Level<LoopBomb3>((board, script) =>
		{
			// OR, XOR and AND form a loop through the tap, whose second output feeds Timer input
			// 1; no battery pin feeds the loop. A 5-count fuse, clocked by the crystal, drives
			// detonator input 1. The Timer (count 20) reaches its output before the fuse fires,
			// and the level is won within 5 s.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
			Scenes.Set(battery, "_State", true);
			script.OrGate = Scenes.Element<OrGate>("OR Gate", board, new Vector2(-0.1f, 0), 2, 1);
			script.XORGate = Scenes.Element<XORGate>("XOR Gate", board, new Vector2(0, 0), 2, 1);
			script.AndGate = Scenes.Element<AndGate>("AND Gate", board, new Vector2(0.1f, 0), 2, 1);
			var tap = Scenes.Element<Pin>("Tap", board, new Vector2(0.1f, -0.1f), 1, 2);
			script.Timer = Scenes.Element<Timer>("Timer", board, new Vector2(0.2f, -0.1f), 2, 1);
			Scenes.Set(script.Timer, "_Count", 20);
			var fuse = Scenes.Element<Timer>("Fuse", board, new Vector2(0.1f, 0.1f), 2, 1);
			Scenes.Set(fuse, "_Count", 5);
			var crystal = Scenes.Element<Crystal>("Crystal", board, new Vector2(0, 0.1f), 1, 1);
			script.Detonator = Scenes.Element<Detonator>("Detonator", board, new Vector2(0.2f, 0.1f), 2, 1);
			Scenes.Connect(script.OrGate, 0, script.XORGate, 0);
			Scenes.Connect(script.XORGate, 0, script.AndGate, 0);
			Scenes.Connect(script.AndGate, 0, tap, 0);
			Scenes.Connect(tap, 0, script.OrGate, 0);
			Scenes.Connect(tap, 1, script.Timer, 1);
			Scenes.Connect(battery, 0, script.Timer, 0);
			Scenes.Connect(battery, 1, crystal, 0);
			Scenes.Connect(battery, 2, fuse, 0);
			Scenes.Connect(battery, 3, script.Detonator, 0);
			Scenes.Connect(crystal, 0, fuse, 1);
			Scenes.Connect(fuse, 0, script.Detonator, 1);
		});
		Play.Until(() => Play.Visible("Win Screen"), 5);
		Assert.True(Play.Find<LoopBomb3>().Timer.OutputState);
		Assert.False(Play.Find<Detonator>().Detonated);
	}

	// The scene saves the loop charged: the XOR is on from the start, powering a 3 s timer into the detonator.
	[Fact]
	public void LoopBomb2_LostWhenItsTimerFires_WonWhenItsLoopWireIsCut()
	{
		// The XOR output loops through the tap and a Linked Wire back to XOR input 0. Tap output 1
		// and the battery feed the timer, which drives detonator input 1. The script's XOR, the
		// tap and the Wire start with a true input state so the loop is already charged.
		System.Action<Circuit, LoopBomb2> build = (board, script) =>
		{
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 2);
			Scenes.Set(battery, "_State", true);
			script.XORGate = Scenes.Element<XORGate>("XOR Gate", board, new Vector2(-0.1f, 0), 2, 1);
			var tap = Scenes.Element<Pin>("Tap", board, new Vector2(0, 0), 1, 2);
			var timer = Scenes.Element<Timer>("Timer", board, new Vector2(0.1f, 0), 2, 1);
			Scenes.Set(timer, "_Count", 60);
			script.Detonator = Scenes.Element<Detonator>("Detonator", board, new Vector2(0.2f, 0), 2, 1);
			Scenes.Connect(script.XORGate, 0, tap, 0);
			var wire = Scenes.Link<Wire>(tap, 0, script.XORGate, 0);
			Scenes.Connect(tap, 1, timer, 0);
			Scenes.Connect(battery, 0, timer, 1);
			Scenes.Connect(battery, 1, script.Detonator, 0);
			Scenes.Connect(timer, 0, script.Detonator, 1);
			foreach (var looped in new CircuitElement[] { script.XORGate, tap, wire })
				looped.LastInputStates = new[] { new CircuitElement.InputState { State = true } };
		};

		Level(build);
		// Nothing has happened after 2.5 s, but the lose screen comes within the next second, so
		// the timer fires between 2.5 and 3.5 s.
		Host.Wait(2.5f);
		Assert.False(Play.Visible("Win Screen") || Play.Visible("Lose Screen"));
		Play.Until(() => Play.Visible("Lose Screen"), 1);
		Assert.True(Play.Find<Detonator>().Detonated);

		Level(build);
		Host.Wait(1);
		Assert.False(Play.Visible("Win Screen") || Play.Visible("Lose Screen"));
		// Cut returns true here. Breaking the loop at 1 s keeps the detonator quiet and the level
		// is won.
		Assert.True(Play.Find<Wire>().Cut());
		Play.Until(() => Play.Visible("Win Screen"), 2);
		Assert.False(Play.Find<Detonator>().Detonated);
	}

	[Fact]
	public void ClockBomb2_LostWhenItsDetonatorFiresBeforeItsTimerRunsOut()
	{
		Level<ClockBomb2>((board, script) =>
		{
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
			Scenes.Set(battery, "_State", true);
			var crystal = Scenes.Element<Crystal>("Crystal", board, new Vector2(-0.1f, 0.1f), 1, 1);
			// The trigger switch powers detonator input 1 directly. Clicking it loses the level
			// while the crystal-clocked timer is still running.
			var trigger = Scenes.Element<Switch>("Trigger", board, new Vector2(-0.1f, -0.1f), 1, 1);
			script.Timer = Scenes.Element<Timer>("Timer", board, new Vector2(0, 0.1f), 2, 1);
			script.Detonator = Scenes.Element<Detonator>("Detonator", board, new Vector2(0.2f, 0), 2, 1);
			Scenes.Connect(battery, 0, crystal, 0);
			Scenes.Connect(battery, 1, script.Timer, 0);
			Scenes.Connect(battery, 2, script.Detonator, 0);
			Scenes.Connect(battery, 3, trigger, 0);
			Scenes.Connect(crystal, 0, script.Timer, 1);
			Scenes.Connect(trigger, 0, script.Detonator, 1);
		});
		Play.Click("Trigger");
		Play.Until(() => Play.Visible("Lose Screen"), 2);
		Assert.True(Play.Find<Detonator>().Detonated);
		Assert.True(Play.Find<Timer>().IsRunning);
	}

	[Fact]
	public void CutWireXORBomb_ItsWireIsCuttableAfterTheExplanations_CuttingItDisarms_TheWrongOneLoses()
	{
		System.Action<Circuit, CutWireXORBomb> build = (board, script) =>
		{
			// Each XOR gets the battery on both inputs, one through a Wire and one through a
			// Trace, so both outputs start off. Cutting a wire leaves one input on: the real XOR
			// then lights DisarmPin, the wrong one DetonatePin.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
			Scenes.Set(battery, "_State", true);
			var xor = Scenes.Element<XORGate>("XOR Gate", board, new Vector2(0.05f, 0), 2, 1);
			script.Wire = Scenes.Link<Wire>(battery, 0, xor, 0);
			Scenes.Link<Trace>(battery, 1, xor, 1);
			var wrong = Scenes.Element<XORGate>("Wrong XOR", board, new Vector2(0.05f, -0.1f), 2, 1);
			Scenes.Link<Wire>(battery, 2, wrong, 0).name = "Wrong Wire";
			Scenes.Link<Trace>(battery, 3, wrong, 1);
			script.DisarmPin = Scenes.Element<Pin>("Disarm Pin", board, new Vector2(0.2f, 0.05f), 1, 0);
			script.DetonatePin = Scenes.Element<Pin>("Detonate Pin", board, new Vector2(0.2f, -0.05f), 1, 0);
			Scenes.Connect(xor, 0, script.DisarmPin, 0);
			Scenes.Connect(wrong, 0, script.DetonatePin, 0);
			script.DisarmedPin = Scenes.Element<ControlablePin>("Disarmed Pin", board, new Vector2(0.25f, 0.1f), 0, 0);
			script.ArmedPin = Scenes.Element<ControlablePin>("Armed Pin", board, new Vector2(0.25f, -0.1f), 0, 0);
			script.DisarmClip = Scenes.Asset<AudioClip>("Disarm");
			script.gameObject.AddComponent<AudioSource>();
		};
		Level(build);
		var script = Play.Find<CutWireXORBomb>();
		Host.Wait(2);
		// The FBIGuy lines are shown at the right location and then twice at the center, whose
		// anchored x is half the screen width. Cut returns false while any line is showing, so the
		// real wire cannot be cut until the explanations end.
		foreach (var location in new[] { "Right", "Center", "Center" })
		{
			Assert.Equal(location + " Dialog Location", Play.Find("FBIGuy").transform.parent.name);
			Assert.Equal(location == "Center", ((RectTransform)Play.Find("FBIGuy").transform.parent).anchoredPosition.x == UnityEngine.Screen.width / 2);
			Assert.False(script.Wire.Cut());
			Play.Click("FBIGuy/OK");
			Host.Wait(0.2f);
		}
		Assert.True(script.ArmedPin.CurrentState && !script.DisarmedPin.CurrentState);
		Assert.True(script.Wire.Cut());
		// After DisarmPin turns on, one more beat switches DisarmedPin on and ArmedPin off, and
		// DisarmClip plays exactly once.
		Play.Until(() => script.DisarmPin.CurrentState, 1);
		Host.Wait(Circuit.BeatDuration);
		Assert.True(script.DisarmedPin.CurrentState && !script.ArmedPin.CurrentState);
		Assert.Equal(new[] { script.DisarmClip }, Host.OneShots(script.GetComponent<AudioSource>()));
		Play.Until(() => Play.Visible("Win Screen"), 2);

		Level(build);
		// The wrong wire's Cut succeeds straight after the start, before the dialog is clicked
		// through. It leads to a loss with ArmedPin still on.
		Assert.True(Play.Find("Wrong Wire").GetComponent<Wire>().Cut());
		Play.Until(() => Play.Visible("Lose Screen"), 2);
		Assert.False(Play.Visible("Win Screen"));
		Assert.True(Play.Find<CutWireXORBomb>().ArmedPin.CurrentState);
	}

	[Fact]
	public void RotaryBomb_LostByItsDetonatePin()
	{
		Level<RotaryBomb>((board, script) =>
		{
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 1);
			Scenes.Set(battery, "_State", true);
			var wrong = Scenes.Element<Switch>("Wrong Switch", board, new Vector2(0, 0), 1, 1);
			script.DisarmPin = Scenes.Element<Pin>("Disarm Pin", board, new Vector2(0.2f, 0.05f), 1, 0);
			script.DetonatePin = Scenes.Element<Pin>("Detonate Pin", board, new Vector2(0.2f, -0.05f), 1, 0);
			Scenes.Connect(battery, 0, wrong, 0);
			Scenes.Connect(wrong, 0, script.DetonatePin, 0);
			script.DisarmedPin = Scenes.Element<ControlablePin>("Disarmed Pin", board, new Vector2(0.25f, 0.1f), 0, 0);
			script.ArmedPin = Scenes.Element<ControlablePin>("Armed Pin", board, new Vector2(0.25f, -0.1f), 0, 0);
		});
		// After one dialog OK, the wrong switch powers DetonatePin, so the level is lost and
		// ArmedPin stays lit.
		Play.Click("FBIGuy/OK");
		Play.Click("Wrong Switch");
		Play.Until(() => Play.Visible("Lose Screen"), 2);
		Assert.False(Play.Visible("Win Screen"));
		Assert.True(Play.Find<RotaryBomb>().ArmedPin.CurrentState);
	}

	[Fact]
	public void IntroToEdgeDetector_BeatsItsBoardAndReportsNothing()
	{
		Level<IntroToEdgeDetector>((board, script) =>
		{
			// The only element is a battery lighting an LED, so no disarm or detonate input
			// changes.
			var battery = Scenes.Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 1);
			Scenes.Set(battery, "_State", true);
			Scenes.Connect(battery, 0, Scenes.Element<Led>("LED", board, Vector2.zero, 1, 0), 0);
		});
		// Over 10 s the board keeps beating and the LED stays on, but the script shows neither the
		// win nor the lose screen.
		Host.Wait(10);
		Assert.True(Play.Find<Circuit>().Heartbeats);
		Assert.True(Play.Find<Led>().OutputState);
		Assert.False(Play.Visible("Win Screen") || Play.Visible("Lose Screen"));
	}
}
