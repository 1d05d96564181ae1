using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class CircuitTests
{
	// Builds a board in a scene as a scene file would hold it, loads it and starts its heartbeats.
	static Circuit Load(System.Action<Circuit> build)
	{
		Host.Reset();
		Circuit board = null;
		Host.AddScene("Board", () =>
		{
			board = new GameObject("Board").AddComponent<Circuit>();
			build(board);
		});
		Host.Start("Board");
		board.Heartbeats = true;
		return board;
	}

	// An element with its input and output connectors, under the board.
	static T Make<T>(Circuit board, int inputs, int outputs) where T : CircuitElement
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(board.transform);
		var element = go.AddComponent<T>();
		element.InputConnectors = new Transform[inputs];
		element.OutputConnectors = new Transform[outputs];
		element.Outgoings = new OutConnection[outputs];
		return element;
	}

	static void Connect(CircuitElement source, int output, CircuitElement target, int input)
	{
		source.Outgoings[output] = new OutConnection(target, input);
	}

	// A controllable pin (a battery when on) driving input i of the target.
	static ControlablePin Source(Circuit board, CircuitElement target, int input, bool on = true)
	{
		var pin = Make<ControlablePin>(board, 0, 1);
		Host.SetField(pin, "_State", on);
		Connect(pin, 0, target, input);
		return pin;
	}

	static void Beats(int count)
	{
		for (int i = 0; i < count; i++)
			Host.Step(Circuit.BeatDuration);
	}

	[Fact]
	public void CurrentAdvancesOneElementABeatAndStopsAtACutWire()
	{
		Trace trace = null; Wire wire = null; Wire fixedWire = null; Led led = null; GameObject currentMesh = null;
		Load(board =>
		{
			trace = Make<Trace>(board, 1, 1);
			wire = Make<Wire>(board, 1, 1);
			fixedWire = Make<Wire>(board, 1, 1);
			led = Make<Led>(board, 1, 0);
			Source(board, trace, 0);
			Connect(trace, 0, wire, 0);
			Connect(wire, 0, led, 0);
			Host.SetField(fixedWire, "_Cutable", false);
			currentMesh = new GameObject(SegmentsBuilder.CurrentMeshName);
			currentMesh.transform.SetParent(trace.transform);
		});
		trace.ShowCurrent = true;

		Beats(3);
		Assert.True(wire.OutputState);
		Assert.False(led.OutputState);
		Beats(1);
		Assert.True(led.OutputState);
		Assert.True(currentMesh.activeSelf);
		trace.ShowCurrent = false;
		Host.Step();
		Assert.False(currentMesh.activeSelf);

		Assert.True(wire.Cut());
		Assert.False(wire.Cut());
		Assert.False(fixedWire.Cut());
		Assert.False(fixedWire.IsCut);
		Beats(2);
		Assert.True(wire.IsCut);
		Assert.False(led.OutputState);
	}

	[Fact]
	public void ClickingASwitchTogglesTheCurrentThroughIt()
	{
		Switch sw = null; Led led = null;
		Load(board =>
		{
			sw = Make<Switch>(board, 1, 1);
			led = Make<Led>(board, 1, 0);
			Source(board, sw, 0);
			Connect(sw, 0, led, 0);
		});

		Beats(5);
		Assert.False(led.OutputState);
		Host.Click(sw.gameObject);
		Beats(3);
		Assert.True(sw.State);
		Assert.True(led.OutputState);
		Host.Click(sw.gameObject);
		Beats(3);
		Assert.False(sw.State);
		Assert.False(led.OutputState);
	}

	[Fact]
	public void GatesFollowTheirTruthTables()
	{
		var gates = new CircuitElement[3];
		var pins = new List<ControlablePin[]>();
		Load(board =>
		{
			gates[0] = Make<AndGate>(board, 2, 1);
			gates[1] = Make<OrGate>(board, 2, 1);
			gates[2] = Make<XORGate>(board, 2, 1);
			foreach (var gate in gates)
				pins.Add(new[] { Source(board, gate, 0, false), Source(board, gate, 1, false) });
		});

		foreach (var (a, b) in new[] { (false, false), (false, true), (true, false), (true, true) })
		{
			foreach (var pair in pins)
			{
				pair[0].SetState(a);
				pair[1].SetState(b);
			}
			Beats(2);
			Assert.Equal(a && b, gates[0].OutputState);
			Assert.Equal(a || b, gates[1].OutputState);
			Assert.Equal(a != b, gates[2].OutputState);
		}
	}

	[Fact]
	public void LedLightsAndPassesCurrentToABuzzerThatSoundsWhilePowered()
	{
		ControlablePin pin = null; Led led = null; Buzzer buzzer = null; AudioSource sound = null;
		Load(board =>
		{
			led = Make<Led>(board, 1, 1);
			buzzer = Make<Buzzer>(board, 1, 0);
			sound = buzzer.gameObject.AddComponent<AudioSource>();
			pin = Source(board, led, 0);
			Connect(led, 0, buzzer, 0);
		});

		Beats(2);
		Assert.True(led.OutputState);
		Assert.False(sound.isPlaying);
		Beats(1);
		Assert.True(buzzer.OutputState);
		Assert.True(sound.isPlaying);
		Assert.True(sound.loop);

		pin.SetState(false);
		Beats(3);
		Assert.False(led.OutputState);
		Assert.False(buzzer.OutputState);
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void RotarySwitchesRouteTheSelectedPathAndTurnOnClick()
	{
		RotarySwitchIn rotaryIn = null; RotarySwitchOut rotaryOut = null; var leds = new Led[3];
		Load(board =>
		{
			rotaryIn = Make<RotarySwitchIn>(board, 3, 1);
			rotaryOut = Make<RotarySwitchOut>(board, 1, 3);
			Source(board, rotaryIn, 0, false);
			Source(board, rotaryIn, 1);
			Source(board, rotaryIn, 2, false);
			Connect(rotaryIn, 0, rotaryOut, 0);
			for (int i = 0; i < leds.Length; i++)
			{
				leds[i] = Make<Led>(board, 1, 0);
				Connect(rotaryOut, i, leds[i], 0);
			}
		});

		// Input selected: 0, 1, 2, then back to 0; only input 1 is on.
		foreach (var expected in new[] { false, true, false, false })
		{
			Beats(4);
			Assert.Equal(expected, leds[0].OutputState);
			Host.Click(rotaryIn.gameObject);
		}
		Assert.Equal(1, rotaryIn.SelectedInput);

		// Output selected: 1, 2, then back to 0.
		foreach (var selected in new[] { 1, 2, 0 })
		{
			Host.Click(rotaryOut.gameObject);
			Beats(4);
			Assert.Equal(selected, rotaryOut.SelectedOutput);
			for (int i = 0; i < leds.Length; i++)
				Assert.Equal(i == selected, leds[i].OutputState);
		}
	}

	[Fact]
	public void TimersCountDownOnEachClockBeatFromAConstantClockOrACrystal()
	{
		Crystal crystal = null; Timer fast = null; Timer slow = null; Timer unpowered = null;
		Load(board =>
		{
			crystal = Make<Crystal>(board, 1, 1);
			fast = Make<Timer>(board, 2, 1);
			slow = Make<Timer>(board, 2, 1);
			unpowered = Make<Timer>(board, 2, 1);
			Host.SetField(fast, "_Count", 5);
			Host.SetField(slow, "_Count", 3);
			Host.SetField(unpowered, "_Count", 1);
			Source(board, crystal, 0);
			Source(board, fast, 0);
			Source(board, fast, 1);
			Source(board, slow, 0);
			Connect(crystal, 0, slow, 1);
			Source(board, unpowered, 0, false);
			Source(board, unpowered, 1);
		});

		// Constant clock: one count a beat, from the beat after the current arrives.
		Beats(5);
		Assert.True(fast.IsRunning);
		Assert.False(fast.OutputState);
		Beats(1);
		Assert.True(fast.OutputState);
		Assert.False(fast.IsRunning);

		// Crystal: a one-beat pulse each second of beats, so the slow timer counts one a second.
		var pulses = new List<int>();
		for (int beat = 7; beat <= 62; beat++)
		{
			Beats(1);
			if (crystal.OutputState)
				pulses.Add(beat);
			Assert.Equal(beat >= 62, slow.OutputState);
		}
		Assert.Equal(new[] { 21, 41, 61 }, pulses);
		Assert.False(slow.IsRunning);
		Assert.False(unpowered.IsRunning);
		Assert.False(unpowered.OutputState);
	}

	[Fact]
	public void DetonatorLatchesOnceBothPowerAndDetonateAreOn()
	{
		ControlablePin power = null; ControlablePin detonate = null; Detonator detonator = null;
		Load(board =>
		{
			detonator = Make<Detonator>(board, 2, 1);
			power = Source(board, detonator, 0, false);
			detonate = Source(board, detonator, 1);
		});

		Beats(5);
		Assert.False(detonator.Detonated);
		power.SetState(true);
		Beats(2);
		Assert.True(detonator.Detonated);
		Assert.True(detonator.OutputState);
		power.SetState(false);
		detonate.SetState(false);
		Beats(3);
		Assert.True(detonator.Detonated);
	}

	// A detonation box with its four pins: power (on), detonate, disarm A, disarm B; and what it reported.
	static DetonationBox LoadBox(int seconds, out ControlablePin[] pins, List<WinLoseState> results)
	{
		DetonationBox box = null;
		var sources = new ControlablePin[4];
		Load(board =>
		{
			box = Make<DetonationBox>(board, 4, 0);
			Host.SetField(box, "_Seconds", seconds);
			for (int i = 0; i < 4; i++)
				sources[i] = Source(board, box, i, i == 0);
		});
		pins = sources;
		Assert.Equal(DetonationBox.State.Idle, box.CurrentState);
		box.WaitUntilDisarmedOrDetonated(results.Add);
		Beats(2);
		Assert.Equal(DetonationBox.State.Armed, box.CurrentState);
		Assert.Empty(results);
		return box;
	}

	[Fact]
	public void DetonationBoxIsDisarmedByBothDisarmPinsForGood()
	{
		var results = new List<WinLoseState>();
		var box = LoadBox(60, out var pins, results);
		pins[2].SetState(true);
		Beats(3);
		Assert.Equal(DetonationBox.State.Armed, box.CurrentState);
		pins[3].SetState(true);
		Beats(2);
		Assert.Equal(DetonationBox.State.Disarmed, box.CurrentState);
		pins[1].SetState(true);
		Beats(3);
		Assert.Equal(DetonationBox.State.Disarmed, box.CurrentState);
		Assert.Equal(new[] { WinLoseState.Win }, results);
	}

	[Fact]
	public void DetonationBoxDetonatesOnItsDetonatePinForGood()
	{
		var results = new List<WinLoseState>();
		var box = LoadBox(60, out var pins, results);
		pins[1].SetState(true);
		Beats(2);
		Assert.Equal(DetonationBox.State.Detonated, box.CurrentState);
		pins[0].SetState(false);
		Beats(3);
		Assert.Equal(DetonationBox.State.Detonated, box.CurrentState);
		Assert.Equal(new[] { WinLoseState.Lose }, results);
	}

	[Fact]
	public void DetonationBoxDetonatesWhenItsSecondsRunOut()
	{
		var results = new List<WinLoseState>();
		var box = LoadBox(2, out _, results);
		Host.Wait(1f);
		Assert.Equal(1, box.Seconds);
		Assert.Equal(DetonationBox.State.Armed, box.CurrentState);
		Host.Wait(1f);
		Assert.Equal(0, box.Seconds);
		Assert.Equal(DetonationBox.State.Detonated, box.CurrentState);
		Assert.Equal(new[] { WinLoseState.Lose }, results);
	}

	[Fact]
	public void DetonationBoxGoesIdleWhenItsPowerIsCut()
	{
		var results = new List<WinLoseState>();
		var box = LoadBox(60, out var pins, results);
		pins[0].SetState(false);
		Beats(2);
		Assert.Equal(DetonationBox.State.Idle, box.CurrentState);
		Assert.Equal(new[] { WinLoseState.Win }, results);
	}

	[Fact]
	public void HeartbeatsPauseTheBeatsAndFastForwardSpeedsThem()
	{
		Timer timer = null;
		var board = Load(b =>
		{
			timer = Make<Timer>(b, 2, 1);
			Host.SetField(timer, "_Count", 30);
			Source(b, timer, 0);
			Source(b, timer, 1);
		});
		board.Heartbeats = false;
		Host.Wait(5f);
		Assert.False(timer.IsRunning);

		board.Heartbeats = true;
		Host.Wait(1f);
		Assert.True(timer.IsRunning);
		board.FastForward = true;
		Host.Wait(0.5f);
		Assert.True(timer.OutputState);
	}

	[Fact]
	public void ALoopSeededByForcedInputsKeepsGoing()
	{
		var gates = new OrGate[2]; var leds = new Led[2];
		Load(board =>
		{
			for (int i = 0; i < 2; i++)
			{
				gates[i] = Make<OrGate>(board, 2, 1);
				leds[i] = Make<Led>(board, 1, 1);
				Connect(gates[i], 0, leds[i], 0);
				Connect(leds[i], 0, gates[i], 0);
			}
		});
		gates[0].ForceLastInputState(0, true);
		leds[0].ForceLastInputState(0, true);

		Beats(100);
		Assert.True(gates[0].OutputState);
		Assert.True(leds[0].OutputState);
		Assert.False(gates[1].OutputState);
		Assert.False(leds[1].OutputState);
	}

	[Fact]
	public void FindOutgoingFindsTheOutputFeedingAnInput()
	{
		Pin source = null; AndGate gate = null;
		Load(board =>
		{
			source = Make<Pin>(board, 0, 2);
			gate = Make<AndGate>(board, 2, 1);
			Connect(source, 1, gate, 0);
		});

		var found = CircuitryEditorUtils.FindOutgoing(new OutConnection(gate, 0));
		Assert.Same(source, found.Target);
		Assert.Equal(1, found.ConnectorIndex);
		Assert.Null(CircuitryEditorUtils.FindOutgoing(new OutConnection(gate, 1)).Target);
		Assert.Null(CircuitryEditorUtils.FindOutgoing(new OutConnection()).Target);
	}

	[Fact]
	public void WaitForCircuitElementsOnRaisesItsEventOnceAllAreOnAndItsDelayIsOver()
	{
		var raised = new int[2];
		ControlablePin ledPin = null;
		Load(board =>
		{
			var led = Make<Led>(board, 1, 0);
			var crystal = Make<Crystal>(board, 1, 0);
			ledPin = Source(board, led, 0, false);
			Source(board, crystal, 0);
			for (int i = 0; i < 2; i++)
			{
				var waiter = new GameObject("Waiter").AddComponent<WaitForCircuitElementsOn>();
				var index = i;
				var onEvent = new UnityEvent();
				onEvent.AddListener(() => raised[index]++);
				Host.SetField(waiter, "_CircuitElements", new CircuitElement[] { led, crystal });
				Host.SetField(waiter, "_Delay", 0.2f);
				Host.SetField(waiter, "_PulseIsOk", i == 1);
				Host.SetField(waiter, "_AllElementsOnEvent", onEvent);
			}
		});

		// The crystal pulses at 1.05 s and 2.05 s; the LED comes on at about 1.4 s.
		Host.Wait(1.3f);
		Assert.Equal(new[] { 0, 0 }, raised);
		ledPin.SetState(true);
		Host.Wait(0.2f);
		Assert.Equal(new[] { 0, 0 }, raised);
		Host.Wait(0.4f);
		Assert.Equal(new[] { 0, 1 }, raised);
		Host.Wait(0.25f);
		Assert.Equal(new[] { 0, 1 }, raised);
		Host.Wait(1f);
		Assert.Equal(new[] { 1, 1 }, raised);
	}
}
