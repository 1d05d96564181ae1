/*
 * Drives the whole game through the Play and Host helpers. Most tests start the MetaGame menu, a
 * saved level or a level scene alone, then click named UI objects or press keys. They advance
 * simulated time with Host.Wait and assert on visible panels, texts, loaded scenes, music and
 * saved progress. State held in MetaGame.Instance and PlayerPrefs is read back to check what a
 * click or key changed. Waits follow most clicks because menu animations, scene loads and circuit
 * beats happen over time, not at once. One test instead feeds the console Program through
 * redirected standard input and output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's flow through MetaGame and MainUI, on the example's scenes.
public class GameTests
{
	[Fact]
	public void StartShowsTheMainMenuWithItsMusic_ContinueOnlyWithSavedProgress()
	{
		Play.Start();
		Assert.True(Play.Visible("Main Menu") && Play.Visible("Menu Group"));
		Assert.Equal("Main Menu Theme", Play.Music.clip.name);
		Assert.True(Play.Music.isPlaying);
		Assert.False(Play.Find("Continue").GetComponent<Button>().interactable);

		// Restarting with a saved level of 2 is the only change from the first start, so the
		// enabled Continue button comes from stored progress alone.
		Play.Start(savedLevel: 2);
		Assert.True(Play.Find("Continue").GetComponent<Button>().interactable);
	}

	[Fact]
	public void NewGameLoadsTheFirstLevel_ReadyStartsIt()
	{
		Play.Start();
		Play.Click("New Game");
		// Layer 1 of the button's Animator has weight 1 right after the click and 0 after 1.5 s,
		// so the click animation plays out while the first level loads beside MetaGame.
		Assert.Equal(1, Play.Find("New Game").GetComponent<Animator>().GetLayerWeight(1));
		Host.Wait(1.5f);
		Assert.Equal(0, Play.Find("New Game").GetComponent<Animator>().GetLayerWeight(1));
		Assert.Equal(new[] { "MetaGame", "IntroToCurrents" }, Play.LoadedScenes);
		Assert.True(Play.Visible("Ready Screen"));
		Assert.Equal("Intro to Currents", Play.Text("Ready Screen/Level Name"));
		// Heartbeats stays false behind the ready screen, so the circuit does not run until Ready
		// is clicked; after that the level theme plays and the first tutorial box opens.
		Assert.False(Play.Find<Circuit>().Heartbeats);

		Play.Click("Ready");
		Host.Wait(1);
		Assert.False(Play.Visible("Ready Screen"));
		Assert.True(Play.Visible("Level Menu"));
		Assert.Equal("Intro to Currents Theme", Play.Music.clip.name);
		Assert.True(Play.Find<Circuit>().Heartbeats);
		Assert.True(Play.Visible("Tutorial Box"));
		Assert.StartsWith("Welcome to the Academy!", Play.Text("Tutorial Box/Text"));
	}

	[Fact]
	public void ContinuePlaysTheSavedLevel_F5AndF4MoveAndSaveIt()
	{
		// F5 moves on to level 3 and saves 3 under Play.LevelKey; F4, pressed once that level
		// runs, goes back to 2 and saves 2. The keys therefore change both the loaded level and
		// the stored progress.
		Play.Level(2);
		Assert.Equal(new[] { "MetaGame", "FirstBombWithAndGates" }, Play.LoadedScenes);

		Play.Press(KeyCode.F5);
		Host.Wait(1.5f);
		Assert.Equal("Clock Bomb", Play.Text("Ready Screen/Level Name"));
		Assert.Equal(3, PlayerPrefs.GetInt(Play.LevelKey));

		Play.Click("Ready");
		Play.Press(KeyCode.F4);
		Host.Wait(1.5f);
		Assert.Equal("First Bomb", Play.Text("Ready Screen/Level Name"));
		Assert.Equal(2, PlayerPrefs.GetInt(Play.LevelKey));
	}

	/// <summary>
	/// Flips both switches of level 2's board, then waits 2 s so the beats can carry the new states
	/// to the detonation box and disarm it.
	/// </summary>
	static void DisarmFirstBomb()
	{
		Play.Click("Switch A");
		Play.Click("Switch B");
		Host.Wait(2);
	}

	[Fact]
	public void AWonLevelShowsTheWinScreen_OrGoesStraightOn_AndTheLastOneEndsTheDemo()
	{
		Play.Level(2);
		DisarmFirstBomb();
		Assert.True(Play.Visible("Win Screen"));
		Assert.Equal("Congratulations, you defused the bomb!", Play.Text("Win Screen/Text"));
		Assert.Equal("Victory Theme", Play.Music.clip.name);
		Assert.False(Play.Visible("Level Menu"));

		// With _DisplayWinScreen false, a win skips the win screen and goes straight to the next
		// level's ready screen, saving level 3. The _VictoryMessage of "Unused" is never shown on
		// this path.
		Play.Level(2);
		Host.SetField(Play.Find<FirstBombWithAndGates>(), "_DisplayWinScreen", false);
		Host.SetField(Play.Find<FirstBombWithAndGates>(), "_VictoryMessage", "Unused");
		DisarmFirstBomb();
		Assert.False(Play.Visible("Win Screen"));
		Assert.Equal("Clock Bomb", Play.Text("Ready Screen/Level Name"));
		Assert.Equal(3, PlayerPrefs.GetInt(Play.LevelKey));

		Play.Click("Ready");
		Host.Wait(1);
		// Level 3 is the last one: cutting its wire wins, and Next on its win screen unloads the
		// level and shows End Of Demo. CurrentLevel stays at 3 instead of moving past it.
		Host.SetField(Play.Find<ClockBomb>(), "_VictoryMessage", "The clock stopped.");
		Play.Find<Wire>().Cut();
		Host.Wait(2);
		Assert.Equal("The clock stopped.", Play.Text("Win Screen/Text"));
		Play.Click("Win Screen/Next");
		Host.Wait(1);
		Assert.True(Play.Visible("End Of Demo"));
		Assert.Equal(new[] { "MetaGame" }, Play.LoadedScenes);
		Assert.Equal(3, MetaGame.Instance.CurrentLevel);
	}

	[Fact]
	public void ALostLevelShowsTheLoseScreen_ThenTheCurrentAndFades()
	{
		Play.Level(2);
		// F3 hides the current on every trace. After the loss the fade turns it back on, so the
		// player sees the current again even though it was hidden.
		Play.Press(KeyCode.F3);
		Assert.All(Object.FindObjectsOfType<Trace>(), t => Assert.False(t.ShowCurrent));
		// Cutting _Seconds to 1 makes the box run out almost at once; Play.Until then polls until
		// the lose screen appears.
		Host.SetField(Play.Find<DetonationBox>(), "_Seconds", 1);
		Play.Until(() => Play.Visible("Lose Screen"));
		Assert.Equal("Sorry, you did not defuse the bomb in time...", Play.Text("Lose Screen/Text"));
		Assert.True(Play.Find("Lose Screen").GetComponent<AudioSource>().isPlaying);
		// The lose screen's sound plays at once, but its Fade flag is set only about 1.5 s later.
		Assert.False(Play.Find("Lose Screen").GetComponent<Animator>().GetBool("Fade"));
		Host.Wait(1.5f);
		Assert.True(Play.Find("Lose Screen").GetComponent<Animator>().GetBool("Fade"));
		Assert.All(Object.FindObjectsOfType<Trace>(), t => Assert.True(t.ShowCurrent));

		Play.Level(2);
		// A DefeatMessage set on the script replaces the default lose text. Here only Switch A is
		// flipped when the shortened timer runs out.
		Play.Find<FirstBombWithAndGates>().DefeatMessage = "Boom.";
		Play.Click("Switch A");
		Host.SetField(Play.Find<DetonationBox>(), "_Seconds", 1);
		Host.Wait(2);
		Assert.Equal("Boom.", Play.Text("Lose Screen/Text"));
	}

	[Fact]
	public void ReplayReloadsTheLevel_MenuGoesBackToTheMainMenu()
	{
		// The 3 s wait with a 1 s box lets the level be lost first. Replay destroys the old
		// script, so the held reference compares equal to null through Unity's overloaded ==,
		// while a fresh script is loaded.
		Play.Level(2);
		Host.SetField(Play.Find<DetonationBox>(), "_Seconds", 1);
		Host.Wait(3);
		var script = Play.Find<FirstBombWithAndGates>();
		Play.Click("Lose Screen/Replay");
		Host.Wait(1.5f);
		Assert.False(Play.Visible("Lose Screen"));
		Assert.True(Play.Visible("Ready Screen"));
		Assert.True(script == null && Play.Find<FirstBombWithAndGates>() != null);

		Play.Click("Ready");
		// Replay is also reachable from the pause menu. The second Escape pauses again, and Menu
		// must unpause, hide both the pause and level menus, unload the level and bring back the
		// main menu theme.
		Play.Press(KeyCode.Escape);
		Play.Click("Pause Menu/Replay");
		Host.Wait(1.5f);
		Play.Click("Ready");
		Play.Press(KeyCode.Escape);
		Host.Wait(0.5f);
		Assert.True(MetaGame.Instance.IsPaused && Play.Visible("Pause Menu"));
		Play.Click("Pause Menu/Menu");
		Host.Wait(2);
		Assert.True(Play.Visible("Main Menu") && Play.Visible("Menu Group"));
		Assert.False(MetaGame.Instance.IsPaused || Play.Visible("Pause Menu") || Play.Visible("Level Menu"));
		Assert.Equal(new[] { "MetaGame" }, Play.LoadedScenes);
		Assert.Equal("Main Menu Theme", Play.Music.clip.name);
	}

	[Fact]
	public void TheExampleAnswersAWaitWithoutSecondsWithItsCommands_AndGoesOn()
	{
		// Runs the console Program with one input line, "wait soon". A wait without a number of
		// seconds is answered with the command list, and the end of input prints "End of input.".
		// Console.Out is restored in finally, so an exception thrown by Main cannot leave later
		// output going into this buffer.
		var output = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetIn(new System.IO.StringReader("wait soon\n"));
		System.Console.SetOut(output);
		try { Program.Main(new string[0]); }
		finally { System.Console.SetOut(console); }
		// Carriage returns are stripped so the expected "\n" also matches output written with
		// Windows line endings.
		Assert.Contains("> wait soon\ncommands: ", output.ToString().Replace("\r", ""));
		Assert.EndsWith("End of input.", output.ToString().Trim());
	}

	[Fact]
	public void EscapePausesTheLevelAndStopsTheBeats_AgainResumes()
	{
		Play.Level(2);
		Play.Press(KeyCode.Escape);
		Host.Wait(0.5f);
		Assert.True(MetaGame.Instance.IsPaused && Play.Visible("Pause Menu"));
		// Switch clicks during the pause still flip the switches, but no beat runs: the box stays
		// Armed and its seconds do not fall. Only after Escape resumes does the box become
		// Disarmed.
		Play.Click("Switch A");
		Play.Click("Switch B");
		var seconds = Play.Find<DetonationBox>().Seconds;
		Host.Wait(2);
		Assert.Equal(DetonationBox.State.Armed, Play.Find<DetonationBox>().CurrentState);
		Assert.Equal(seconds, Play.Find<DetonationBox>().Seconds);

		Play.Press(KeyCode.Escape);
		Host.Wait(1);
		Assert.False(MetaGame.Instance.IsPaused || Play.Visible("Pause Menu"));
		Assert.Equal(DetonationBox.State.Disarmed, Play.Find<DetonationBox>().CurrentState);
	}

	[Fact]
	public void EscapeOnTheMainMenuAsksToQuit_CancelStays_QuitQuits()
	{
		Play.Start();
		// Escape on the main menu opens the quit box, and Cancel closes it without quitting. The
		// Exit button opens the same box, and its OK sets Host.QuitRequested.
		Play.Press(KeyCode.Escape);
		Assert.True(Play.Visible("Message Box"));
		Assert.Equal("Quit Game?", Play.Text("Message Box/Text"));
		Play.Click("Message Box/Cancel");
		Host.Wait(1);
		Assert.False(Play.Visible("Message Box") || Host.QuitRequested);

		Play.Click("Exit");
		Play.Click("Message Box/OK");
		Host.Wait(1);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void OptionsAndCreditsAreNotImplemented_LinksOpenTheirAddress()
	{
		Play.Start();
		// Credits only shows the not-implemented message. The two link buttons report the address
		// they open through Host.LastOpenedUrl.
		Play.Click("Credits");
		Assert.True(Play.Visible("Message Box"));
		Assert.Equal("Sorry, this hasn't been implemented yet.", Play.Text("Message Box/Text"));
		Play.Click("Message Box/OK");
		Host.Wait(0.5f);
		Assert.False(Play.Visible("Message Box"));

		Play.Click("Greenlight");
		Assert.Equal("http://game-site.example/", Host.LastOpenedUrl);
		Play.Click("Website");
		Assert.Equal("http://game-site.example/about", Host.LastOpenedUrl);
	}

	[Fact]
	public void F12CaptureModeSetsTheMixer_AndTutorialsSkipTheirBoxes()
	{
		Play.Start();
		Play.Press(KeyCode.F12);
		Assert.True(MetaGame.Instance.CaptureMode);
		// The mixer is the scene's AudioMixer if one is found, otherwise MetaGame's private
		// _MasterMixer. Capture mode switches it to the snapshot named Default.
		Assert.Equal("Default", Host.Snapshot(Play.Find<UnityEngine.Audio.AudioMixer>() ?? (UnityEngine.Audio.AudioMixer)Host.GetField(MetaGame.Instance, "_MasterMixer")).name);
		Play.Click("New Game");
		Host.Wait(1.5f);
		Play.Click("Ready");
		Host.Wait(1);
		// In capture mode the first level's tutorial box never appears, yet the board still runs:
		// the switch turns the buzzer on.
		Assert.False(Play.Visible("Tutorial Box"));
		Play.Click("Switch");
		Host.Wait(1);
		Assert.True(Play.Find<Buzzer>().OutputState);
	}

	[Fact]
	public void KeysShowTheCurrent_PanTheCamera_AndShowTheMainMenu()
	{
		Play.Level(1);
		// The trace's child named SegmentsBuilder.CurrentMeshName shows the current. One Host.Step
		// after F3 is enough for it to be deactivated along with MetaGame.ShowCurrent.
		var currentMesh = Play.Find<Trace>().transform.Find(SegmentsBuilder.CurrentMeshName).gameObject;
		Assert.True(currentMesh.activeSelf);
		Play.Press(KeyCode.F3);
		Host.Step();
		Assert.False(MetaGame.Instance.ShowCurrent || currentMesh.activeSelf);

		var camera = Play.Find("Camera Manager").GetComponent<Animator>();
		Play.Press(KeyCode.F8);
		Play.Press(KeyCode.F7);
		// F8 and F7 together set Pan1 and Pan2 and leave Pan3 clear, and F6 then sets Pan3. Keys 1
		// and 2 show and hide the main menu over the running level.
		Assert.True(camera.GetBool("Pan1") && camera.GetBool("Pan2") && !camera.GetBool("Pan3"));
		Play.Press(KeyCode.F6);
		Assert.True(camera.GetBool("Pan3"));

		Play.Press(KeyCode.Alpha1);
		Host.Wait(1);
		Assert.True(Play.Visible("Main Menu"));
		Play.Press(KeyCode.Alpha2);
		Host.Wait(1);
		Assert.False(Play.Visible("Main Menu"));
	}

	[Fact]
	public void FastForwardMakesTheBeatsComeFaster()
	{
		Play.Level(3);
		// Fast Forward makes the beats come faster, so the uncut level 3 bomb detonates within 5
		// s.
		Play.Click("Level Menu/Fast Forward");
		Assert.True(Play.Find<Circuit>().FastForward);
		Host.Wait(5);
		Assert.True(Play.Find<Detonator>().Detonated);
	}

	[Fact]
	public void ALevelSceneStartedAloneBringsMetaGameInAndRunsAtOnce()
	{
		Play.Start("FirstBombWithAndGates");
		// A level started alone loads MetaGame after itself and sets IsTesting. The ready screen
		// and main menu are skipped, the box is armed at once and a win still shows the win
		// screen.
		Assert.Equal(new[] { "FirstBombWithAndGates", "MetaGame" }, Play.LoadedScenes);
		Assert.True(MetaGame.Instance.IsTesting);
		Assert.False(Play.Visible("Ready Screen") || Play.Visible("Main Menu"));
		Assert.Equal(DetonationBox.State.Armed, Play.Find<DetonationBox>().CurrentState);
		DisarmFirstBomb();
		Assert.True(Play.Visible("Win Screen"));
	}

	[Fact]
	public void HoveringACuttableWireShowsAnimatedCutters_AClickCutsIt()
	{
		Play.Level(3);
		// The second LiveWire found is the hovered cut spot. After one step the cursor is "Cutters
		// 1", and 0.2 s later it is "Cutters 2".
		var collider = Object.FindObjectsOfType<LiveWire>()[1].gameObject;
		Host.Hover(collider);
		Host.Step();
		Assert.Equal("Cutters 1", Host.CursorTexture.name);
		Host.Wait(0.2f);
		Assert.Equal("Cutters 2", Host.CursorTexture.name);

		Host.Click(collider);
		var wire = Play.Find<Wire>();
		Assert.True(wire.IsCut);
		// The cut clears the cursor, hides the whole outer tube and adds split part objects in its
		// place. Within 2 s the detonator's first input is off and the level is won.
		Assert.Null(Host.CursorTexture);
		Assert.False(wire.transform.Find("OuterTube").gameObject.activeSelf);
		Assert.NotNull(wire.transform.Find("OuterPart1"));
		Assert.NotNull(wire.transform.Find("InnerPart2"));
		Host.Wait(2);
		Assert.False(Play.Find<Detonator>().LastInputStates[0].State);
		Assert.True(Play.Visible("Win Screen"));
	}

	[Fact]
	public void ACutOnTheWiresFirstSegmentSplitsItsTubes()
	{
		Play.Level(3);
		var wire = Play.Find<Wire>();
		var liveWire = Object.FindObjectsOfType<LiveWire>()[0];
		var points = wire.GetComponent<SegmentsBuilder>().GeneratedTubeOuterPoints;
		liveWire.EndIndex = 1;
		// With EndIndex 1, the LiveWire is moved to the midpoint of the first two generated outer
		// points so the cut lands on the wire's first segment. Both OuterPart1 and OuterPart2 must
		// still be created.
		liveWire.transform.position = wire.transform.TransformPoint(Vector3.Lerp(points[0], points[1], 0.5f));
		Host.Click(liveWire.gameObject);
		Assert.True(wire.IsCut);
		Assert.NotNull(wire.transform.Find("OuterPart1"));
		Assert.NotNull(wire.transform.Find("OuterPart2"));
	}

	[Fact]
	public void AWireThatIsNotCuttableStaysWhole()
	{
		Play.Level(3);
		// With Cutable false the click does nothing: IsCut stays false and OuterTube stays active.
		Play.Find<Wire>().Cutable = false;
		Host.Click(Object.FindObjectsOfType<LiveWire>()[1].gameObject);
		Assert.False(Play.Find<Wire>().IsCut);
		Assert.True(Play.Find<Wire>().transform.Find("OuterTube").gameObject.activeSelf);
	}

	[Fact]
	public void TheRegistrationFormsGenderTogglesExcludeEachOther_SigningStoresThePlayer()
	{
		Play.Start();
		var male = Play.Find("Male").GetComponent<Toggle>();
		var female = Play.Find("Female").GetComponent<Toggle>();
		// Male and Female act as exclusive toggles. Signing stores the three field texts and the
		// chosen gender on MetaGame in that order, calls OnFormSigned, and removes the sign
		// button, so Program.Find returns null for it.
		Play.Click("Male");
		Assert.True(male.isOn && !female.isOn);
		Play.Click("Female");
		Assert.True(female.isOn && !male.isOn);
		Play.Click("Male");

		Play.Find("First Name").GetComponent<InputField>().text = "Ada";
		Play.Find("Last Name").GetComponent<InputField>().text = "Byron";
		Play.Find("Next Of Kin").GetComponent<InputField>().text = "Annabella";
		var signed = false;
		Registration.Instance.OnFormSigned = () => signed = true;
		Play.Click("Sign And Turn In");
		Assert.True(signed);
		Assert.Equal("Ada Byron Annabella Male", string.Join(" ", MetaGame.Instance.PlayerFirstName, MetaGame.Instance.PlayerLastName, MetaGame.Instance.PlayerNextOfKin, MetaGame.Instance.PlayerGender));
		Assert.Null(Program.Find("Sign And Turn In"));
	}

	[Fact]
	public void MenuButtonsSoundAndTakeTheirSprites_TheMusicIsKeptOutOfTheScenes()
	{
		Play.Start();
		var newGame = Play.Find("New Game");
		var continueButton = Play.Find("Continue");
		// Continue is disabled without saved progress, and hovering it plays no one-shot. New Game
		// plays Hover and then Click on its own AudioSource.
		Host.Hover(continueButton);
		Host.Hover(newGame);
		Host.Click(newGame);
		Assert.Empty(Host.OneShots(continueButton.GetComponent<AudioSource>()));
		Assert.Equal(new[] { "Hover", "Click" }, Host.OneShots(newGame.GetComponent<AudioSource>()).Select(c => c.name));

		// Sending OnValidate to the button sets the Image on its Icon child to the button's
		// sprite.
		Host.Send(newGame, "OnValidate");
		Assert.Equal("New Game Icon", Play.Find("New Game/Icon").GetComponent<Image>().sprite.name);

		// The Music object lives in the DontDestroyOnLoad scene, so it is not one of the loaded
		// scenes and survives level loads.
		Assert.Equal("DontDestroyOnLoad", Play.Find("Music").scene.name);
		Assert.Equal(new[] { "MetaGame" }, Play.LoadedScenes);
	}

	[Fact]
	public void LevelPiecesFollowWatchAndDestroyThemselves_TheCameraTiltsOnceItsAnimationEnds()
	{
		Play.Start("IntroToCurrents");
		var battery = Play.Find("Battery").transform;
		// Battery Square's anchored position equals the battery's screen point, so tutorial
		// squares track their world objects.
		Assert.Equal((Vector2)Camera.main.WorldToScreenPoint(battery.position), ((RectTransform)Play.Find("Battery Square").transform).anchoredPosition);
		Assert.NotNull(Program.Find("Intro Flash"));
		Play.Click("Switch");
		Host.Wait(0.2f);
		Assert.True(Play.Find<Buzzer>().OutputState);
		// The buzzer turns on within 0.2 s of the switch, but its glow shows only after a further
		// 0.5 s. Intro Flash has destroyed itself by about 2.2 s.
		Assert.False(Play.Visible("Buzzer Glow"));
		Host.Wait(0.5f);
		Assert.True(Play.Visible("Buzzer Glow"));
		Host.Wait(1.5f);
		Assert.Null(Program.Find("Intro Flash"));

		var camera = Play.Find("Main Camera");
		Host.Hover(Play.Find("Battery"));
		Host.Step();
		// While its Animator runs, the camera keeps the identity rotation even with the battery
		// hovered. After the TurnOff message disables the Animator, the same hover tilts it more
		// than 0.1° away from forward.
		Assert.Equal(Quaternion.identity, camera.transform.localRotation);
		Host.Send(camera, "TurnOff");
		Host.Step();
		Assert.False(camera.GetComponent<Animator>().enabled);
		Assert.True(Vector3.Angle(Vector3.forward, camera.transform.forward) > 0.1f);

		Play.Start("FirstBombWithAndGates");
		// The level 2 scene sets the ambient intensity to 0.6 when it loads.
		Assert.Equal(0.6f, RenderSettings.ambientIntensity);
	}
}
