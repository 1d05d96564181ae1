/*
 * Builds each scene's objects in code. Register adds four scenes to the Host build list by name,
 * each with a builder that runs when that scene is loaded. The building blocks make GameObjects
 * parented with their local values kept, assets that are bare named objects, and UI objects with
 * RectTransforms. Set writes fields, private ones included, through Host.SetField, so every field
 * name string must match a field on that component. BuildMetaGame makes the camera, music,
 * MetaGame and the main UI with all its screens. Each level builder makes a board of circuit
 * elements joined by direct connections or drawn links, bakes the link meshes, and then adds a
 * game script that points at the board's parts.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

// The host's part: the build list, and each scene built in code as Unity would load it from its scene file
// (objects, components, serialized fields, the buttons' persistent listeners, the meshes the circuit editor made).
public static class Scenes
{
	/// <summary>
	/// AddScene appends, so the order of these calls is the build order. Host.Start looks scenes up
	/// by these names.
	/// </summary>
	public static void Register()
	{
		Host.AddScene(MetaGame.SceneName, BuildMetaGame);
		Host.AddScene("IntroToCurrents", BuildIntroToCurrents);
		Host.AddScene("FirstBombWithAndGates", BuildFirstBombWithAndGates);
		Host.AddScene("ClockBomb", BuildClockBomb);
	}

	#region Building blocks

	/// <summary>
	/// SetParent with false keeps the new object's local position, rotation and scale as they are
	/// rather than its world ones. A null parent leaves a root object.
	/// </summary>
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// T is added to a fresh object that has only its Transform.
	/// </summary>
	public static T Make<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// An asset here is an empty object with just a name; State reports clips, cursors and
	/// snapshots by that name.
	/// </summary>
	public static T Asset<T>(string name) where T : UnityEngine.Object, new()
	{
		return new T { name = name };
	}

	/// <summary>
	/// The field is looked up on the target's runtime type, so the string must be its exact
	/// declared name.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		Host.SetField(target, field, value);
	}

	/// <summary>
	/// RectTransform is passed as a component so the new object's transform is one, which the cast
	/// relies on. Host.PointAt uses such an object's position as the mouse position directly.
	/// </summary>
	static GameObject Ui(string name, Transform parent, Vector2 position = default(Vector2))
	{
		var go = Make(name, parent, typeof(RectTransform));
		((RectTransform)go.transform).anchoredPosition = position;
		return go;
	}

	/// <summary>
	/// State treats an Animator with its Visible bool set as a screen, and Contents skips an
	/// Animator nested under another screen.
	/// </summary>
	static Animator Screen(string name, Transform parent)
	{
		return Ui(name, parent).AddComponent<Animator>();
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		var label = Ui(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The child Label shows the button's own name. Buttons built without onClick get no listener
	/// here and are handed to their owner component as a field instead.
	/// </summary>
	static Button Button(string name, Transform parent, UnityAction onClick = null)
	{
		var button = Ui(name, parent).AddComponent<Button>();
		Label("Label", button.transform, name);
		if (onClick != null)
			Host.AddPersistentListener(button.onClick, onClick);
		return button;
	}

	static InputField Field(string name, Transform parent)
	{
		return Ui(name, parent).AddComponent<InputField>();
	}

	static Toggle Toggle(string name, Transform parent)
	{
		return Ui(name, parent).AddComponent<Toggle>();
	}

	#endregion

	#region MetaGame

	static void BuildMetaGame()
	{
		// The Animator on the manager's own object becomes _CameraManagerAnimRoot, while the
		// camera below it gets a separate Animator.
		var cameraManager = Make<CameraManager>("Camera Manager", null);
		var cameraAnimator = cameraManager.gameObject.AddComponent<Animator>();
		var camera = Make<Camera>("Main Camera", cameraManager.transform);
		// The MainCamera tag is what lets Camera.main find this camera, which Host.PointAt needs
		// to project non-UI objects onto the screen.
		camera.tag = "MainCamera";
		// The camera sits 0.6 units back along z from the origin, where level boards are made.
		camera.transform.localPosition = new Vector3(0, 0, -0.6f);
		camera.gameObject.AddComponent<Animator>();
		// CameraTilt starts disabled, and Host sends mouse messages only to enabled behaviours.
		camera.gameObject.AddComponent<CameraTilt>().enabled = false;
		camera.gameObject.AddComponent<TurnOffAnimator>();

		var music = Make<AudioSource>("Music", null);
		music.gameObject.AddComponent<KeepMusic>();

		var mixer = Asset<AudioMixer>("Master Mixer");
		var metaGame = Make<MetaGame>("MetaGame", null);
		Set(metaGame, "_MainCamera", camera);
		// There are three cutter cursors; State names whichever one is set as the cursor texture.
		Set(metaGame, "_CuttersCursors", new[] { Asset<Texture2D>("Cutters 1"), Asset<Texture2D>("Cutters 2"), Asset<Texture2D>("Cutters 3") });
		Set(metaGame, "_CameraManagerAnimRoot", cameraAnimator);
		Set(metaGame, "_MasterMixer", mixer);
		Set(metaGame, "_DefaultSnapshot", Asset<AudioMixerSnapshot>("Default"));
		Set(metaGame, "_MusicMutedSnapshot", Asset<AudioMixerSnapshot>("Music Muted"));
		Set(metaGame, "_InGameSnapshot", Asset<AudioMixerSnapshot>("In Game"));
		Set(metaGame, "_MusicSoundSource", music);
		// The breathing sound gets its own source on MetaGame's object, apart from the music
		// source.
		Set(metaGame, "_BreathingSoundSource", metaGame.gameObject.AddComponent<AudioSource>());
		Set(metaGame, "_MainMenuMusic", Asset<AudioClip>("Main Menu Theme"));
		Set(metaGame, "_WinMusic", Asset<AudioClip>("Victory Theme"));

		var ui = Make<MainUI>("Main UI", null);
		Set(metaGame, "_MainUI", ui);
		BuildMainMenu(ui, metaGame);

		var dialogLocations = new[] { "Left", "Center", "Right" };
		// Field names are built from the location, as in "_LeftDialogBoxLoc". Positions run x =
		// 320 + 320·i, giving Left 320, Center 640 and Right 960, all at y 200.
		for (var i = 0; i < dialogLocations.Length; i++)
			Set(ui, "_" + dialogLocations[i] + "DialogBoxLoc", Ui(dialogLocations[i] + " Dialog Location", ui.transform, new Vector2(320 + 320 * i, 200)).transform);
		// Each speaker gets a screen with a text and an OK button, stored in a field such as
		// "_HRLadyDialogBox".
		foreach (var speaker in new[] { "HRLady", "Teacher", "FBIGuy" })
		{
			var dialogBox = Screen(speaker, ui.transform).gameObject.AddComponent<DialogBox>();
			Set(dialogBox, "_TextField", Label("Text", dialogBox.transform));
			Set(dialogBox, "_OkButton", Button("OK", dialogBox.transform));
			Set(ui, "_" + speaker + "DialogBox", dialogBox);
		}

		// The message box has OK and Cancel buttons, each with its own text field, plus one icon
		// image and a sprite for each kind of message.
		var messageBox = Screen("Message Box", ui.transform).gameObject.AddComponent<MessageBox>();
		Set(messageBox, "_TextField", Label("Text", messageBox.transform));
		Set(messageBox, "_IconField", Ui("Icon", messageBox.transform).AddComponent<Image>());
		Set(messageBox, "_OkButton", Button("OK", messageBox.transform));
		Set(messageBox, "_OkTextField", Label("OK Text", messageBox.transform));
		Set(messageBox, "_CancelButton", Button("Cancel", messageBox.transform));
		Set(messageBox, "_CancelTextField", Label("Cancel Text", messageBox.transform));
		Set(messageBox, "_InfoSprite", Asset<Sprite>("Info"));
		Set(messageBox, "_WarningSprite", Asset<Sprite>("Warning"));
		Set(messageBox, "_ErrorSprite", Asset<Sprite>("Error"));
		Set(ui, "_MessageBox", messageBox);

		var tutorialBox = Screen("Tutorial Box", ui.transform).gameObject.AddComponent<TutorialBox>();
		Set(tutorialBox, "_TextField", Label("Text", tutorialBox.transform));
		Set(tutorialBox, "_OkButton", Button("OK", tutorialBox.transform));
		Set(tutorialBox, "_OkTextField", Label("OK Text", tutorialBox.transform));
		Set(ui, "_TutorialBox", tutorialBox);

		var winScreen = Screen("Win Screen", ui.transform).gameObject.AddComponent<WinScreen>();
		Set(winScreen, "_CongratulationTextField", Label("Text", winScreen.transform));
		// These handlers are MetaGame methods. Replay and Menu also appear on the lose and pause
		// screens, so Find may need the screen's path to tell them apart.
		Button("Next", winScreen.transform, metaGame.PlayNextLevel);
		Button("Replay", winScreen.transform, metaGame.ReplayLevel);
		Button("Menu", winScreen.transform, metaGame.GoToMainMenu);
		Set(ui, "_WinScreen", winScreen);

		var loseScreen = Screen("Lose Screen", ui.transform).gameObject.AddComponent<LoseScreen>();
		// The explosion clip sits on the lose screen's own AudioSource.
		loseScreen.gameObject.AddComponent<AudioSource>().clip = Asset<AudioClip>("Explosion");
		Set(loseScreen, "_SorryTextField", Label("Text", loseScreen.transform));
		Button("Replay", loseScreen.transform, metaGame.ReplayLevel);
		Button("Menu", loseScreen.transform, metaGame.GoToMainMenu);
		Set(ui, "_LoseScreen", loseScreen);

		var readyScreen = Screen("Ready Screen", ui.transform).gameObject.AddComponent<ReadyScreen>();
		Set(readyScreen, "_LevelNameField", Label("Level Name", readyScreen.transform));
		// No listener is attached; the ReadyScreen receives the button as a field.
		Set(readyScreen, "_ReadyButton", Button("Ready", readyScreen.transform));
		Set(ui, "_ReadyScreen", readyScreen);

		var pauseMenu = Screen("Pause Menu", ui.transform).gameObject.AddComponent<PauseMenu>();
		Button("Resume", pauseMenu.transform, metaGame.UnpauseGame);
		Button("Replay", pauseMenu.transform, metaGame.ReplayLevel);
		Button("Menu", pauseMenu.transform, metaGame.GoToMainMenu);
		Button("Quit", pauseMenu.transform, metaGame.StartQuitGame);
		Set(ui, "_PauseMenu", pauseMenu);

		var levelMenu = Screen("Level Menu", ui.transform).gameObject.AddComponent<LevelMenu>();
		Button("Pause", levelMenu.transform, metaGame.PauseGame);
		Button("Fast Forward", levelMenu.transform, metaGame.FastForward);
		Set(ui, "_LevelMenu", levelMenu);

		// Registration comes last and sits under the main UI object.
		BuildRegistration(ui);
	}

	static void BuildMainMenu(MainUI ui, MetaGame metaGame)
	{
		Set(ui, "_BackgroundAnimator", Screen("Background", ui.transform));
		var mainMenu = Screen("Main Menu", ui.transform);
		Set(ui, "_MainMenuAnimator", mainMenu);
		Set(ui, "_MainLogoAnimator", Screen("Main Logo", mainMenu.transform));
		Set(ui, "_GradientAnimator", Screen("Gradient", mainMenu.transform));
		var copyright = Screen("Copyright", mainMenu.transform);
		Label("Text", copyright.transform, "(c) Final Countdown");
		Set(ui, "_CopyrightAnimator", copyright);
		var menuGroup = Screen("Menu Group", mainMenu.transform);
		Set(ui, "_MenuGroupAnimator", menuGroup);
		// Level Select has no Animator, so Contents searches through it as part of the main menu.
		Set(ui, "_LevelSelectButtonsRoot", Ui("Level Select", mainMenu.transform).transform);

		var hover = Asset<AudioClip>("Hover");
		var click = Asset<AudioClip>("Click");
		// Each menu button gets its handler, an AudioSource for ButtonSounds with the shared hover
		// and click clips, and four Image children with sprites named after it, such as "New Game
		// Icon". The Animator added last is returned for the UI's field.
		Func<string, UnityAction, Animator> menuButton = (name, onClick) =>
		{
			var button = Button(name, menuGroup.transform, onClick);
			button.gameObject.AddComponent<AudioSource>();
			var sounds = button.gameObject.AddComponent<ButtonSounds>();
			sounds.OnHoverSound = hover;
			sounds.ClickSound = click;
			var look = button.gameObject.AddComponent<MainMenuButton>();
			look.IconShadow = Ui("Icon Shadow", button.transform).AddComponent<Image>();
			look.Icon = Ui("Icon", button.transform).AddComponent<Image>();
			look.TextShadow = Ui("Text Shadow", button.transform).AddComponent<Image>();
			look.Text = Ui("Text", button.transform).AddComponent<Image>();
			look.IconSprite = Asset<Sprite>(name + " Icon");
			look.TextSprite = Asset<Sprite>(name + " Text");
			return button.gameObject.AddComponent<Animator>();
		};
		Set(ui, "_NewGameAnimator", menuButton("New Game", metaGame.StartNewGame));
		Set(ui, "_ContinueAnimator", menuButton("Continue", metaGame.StarCurrentLevel));
		// Options and Credits share one handler.
		Set(ui, "_OptionsAnimator", menuButton("Options", metaGame.StartNotImplemented));
		Set(ui, "_CreditsAnimator", menuButton("Credits", metaGame.StartNotImplemented));
		Set(ui, "_ExitAnimator", menuButton("Exit", metaGame.StartQuitGame));
		// Greenlight is a plain button, without the sounds or the icon look of the buttons above.
		Button("Greenlight", menuGroup.transform, metaGame.VoteOnGreenlight);
		var website = Button("Website", menuGroup.transform);
		var browser = website.gameObject.AddComponent<OpenBrowser>();
		// The listener closes over the OpenBrowser component and opens a fixed page;
		// Host.LastOpenedUrl reads what was opened.
		Host.AddPersistentListener(website.onClick, () => browser.OpenBrowserPage("http://game-site.example/about"));

		var fader = Screen("Fader", ui.transform);
		// The fader and the end-of-demo screen hang directly under the main UI, outside the main
		// menu.
		Set(ui, "_FaderAnimator", fader);
		var endOfDemo = Screen("End Of Demo", ui.transform);
		Label("Text", endOfDemo.transform, "Thanks for playing the Final Countdown demo!");
		Button("Menu", endOfDemo.transform, metaGame.GoToMainMenu);
		Set(ui, "_EndOfDemoAnimator", endOfDemo);
	}

	static void BuildRegistration(MainUI ui)
	{
		var registration = Make<Registration>("Registration", ui.transform);
		var form = Ui("Enrollment Form", registration.transform);
		// In Unity, mouse messages such as OnMouseDown need a collider on the object clicked.
		form.AddComponent<BoxCollider>();
		Set(registration, "_EnrollmentForm", form);
		Set(registration, "_FirstNameField", Field("First Name", form.transform));
		Set(registration, "_LastNameField", Field("Last Name", form.transform));
		Set(registration, "_NextOfKinField", Field("Next Of Kin", form.transform));
		Set(registration, "_MaleToggle", Toggle("Male", form.transform));
		var female = Toggle("Female", form.transform);
		// Female starts on; Male keeps the toggle's default.
		female.isOn = true;
		Set(registration, "_FemaleToggle", female);
		Set(registration, "_SignAndTurnInButton", Button("Sign And Turn In", form.transform));
	}

	#endregion

	#region Levels

	/// <summary>
	/// These materials are made once and shared by every link's SegmentsBuilder. The clock bomb's
	/// red wire overrides the trace material for that wire alone.
	/// </summary>
	static readonly Material _TraceMaterial = Asset<Material>("Trace");
	static readonly Material _BoardMaterial = Asset<Material>("Board");
	static readonly Material _CurrentMaterial = Asset<Material>("Current");

	public static Circuit Board(string name)
	{
		// Each board is a root Circuit at the origin with a NinePatch background scaled 0.6 by
		// 0.4.
		var board = Make<Circuit>(name, null);
		var background = Make<NinePatch>("Board Background", board.transform);
		background.transform.localScale = new Vector3(0.6f, 0.4f, 1);
		Set(background, "_material", Asset<Material>("PCB"));
		Set(background, "_texture", Asset<Texture2D>("PCB Texture"));
		return board;
	}

	// An element with its input pins on the left and output pins on the right.
	public static T Element<T>(string name, Circuit board, Vector2 position, int inputs, int outputs) where T : CircuitElement
	{
		var element = Make<T>(name, board.transform);
		// Each element gets a BoxCollider so it can be clicked or hit like any other collider.
		element.gameObject.AddComponent<BoxCollider>();
		element.transform.localPosition = position;
		element.InputConnectors = Pins("In", element.transform, inputs, -0.02f);
		element.OutputConnectors = Pins("Out", element.transform, outputs, 0.02f);
		// There is one outgoing slot per output, and every slot stays null until Connect fills it.
		element.Outgoings = new OutConnection[outputs];
		return element;
	}

	static Transform[] Pins(string name, Transform element, int count, float x)
	{
		var pins = new Transform[count];
		for (var i = 0; i < count; i++)
		{
			pins[i] = Make(name + " " + i, element).transform;
			// Pins are centred on the element and spaced 0.02 apart. With four pins y runs 0.03,
			// 0.01, −0.01, −0.03, and a single pin sits at 0. Inputs sit at x −0.02 and outputs at
			// +0.02.
			pins[i].localPosition = new Vector3(x, 0.01f * (count - 1) - 0.02f * i);
		}
		return pins;
	}

	public static void Connect(CircuitElement from, int output, CircuitElement to, int input)
	{
		// A slot holds one connection, so a later Connect on the same output replaces it. An index
		// at or past the output count throws.
		from.Outgoings[output] = new OutConnection(to, input);
	}

	// A trace (or a wire) from output k of one element to input i of another, routed through the given points.
	public static T Link<T>(CircuitElement from, int output, CircuitElement to, int input, params Vector2[] route) where T : DirectLinkBase
	{
		// The link is itself a one-in, one-out element named after its type and placed at the
		// board's origin, found from the source element's parents. It is spliced in between:
		// source output to link input 0, then link output 0 to the target.
		var link = Element<T>(typeof(T).Name, from.GetComponentInParent<Circuit>(), Vector2.zero, 1, 1);
		Connect(from, output, link, 0);
		Connect(link, 0, to, input);
		var builder = link.gameObject.AddComponent<SegmentsBuilder>();
		var routing = Make("Routing", link.transform).transform;
		foreach (var point in route)
			Make("Point", routing).transform.localPosition = point;
		Set(builder, "_RoutingPointsRoot", routing);
		Set(builder, "_TraceMaterial", _TraceMaterial);
		Set(builder, "_BoardMaterial", _BoardMaterial);
		Set(builder, "_AnimationMaterial", _CurrentMaterial);
		return link;
	}

	// The meshes the circuit editor made and saved with the scene.
	static void MakeMeshes(Circuit board)
	{
		// This must run after every link's routing and materials are set; the clock bomb sets its
		// wire's materials before calling it.
		foreach (var builder in board.GetComponentsInChildren<SegmentsBuilder>())
			builder.UpdateSegments(true);
	}

	static T GameScript<T>(string levelName) where T : GameScriptBehaviour
	{
		var script = Make<T>("Game Script", null);
		script.tag = "GameScript";
		// The level track is looked up by name as the level name plus " Theme", as in "Clock Bomb
		// Theme".
		Set(script, "_LevelName", levelName);
		Set(script, "_LevelTrack", Asset<AudioClip>(levelName + " Theme"));
		return script;
	}

	static TutorialSquare Square(string name, Transform canvas, Component target)
	{
		// The square follows its element within the canvas. Its Animator makes it a screen for
		// State whenever Visible is set.
		var square = Ui(name, canvas).AddComponent<TutorialSquare>();
		square.gameObject.AddComponent<Animator>();
		var follow = square.gameObject.AddComponent<FollowTransform>();
		follow._Target = target.transform;
		follow._Canvas = (RectTransform)canvas;
		return square;
	}

	static void BuildIntroToCurrents()
	{
		var board = Board("Board");
		var battery = Element<ControlablePin>("Battery", board, new Vector2(-0.2f, 0), 0, 1);
		// The battery has no inputs and one output, with _State set to true.
		Set(battery, "_State", true);
		var theSwitch = Element<Switch>("Switch", board, new Vector2(0, 0), 1, 1);
		var buzzer = Element<Buzzer>("Buzzer", board, new Vector2(0.2f, 0), 1, 0);
		buzzer.gameObject.AddComponent<AudioSource>().clip = Asset<AudioClip>("Buzz");
		// The first trace bends through one point; the second runs straight from the switch to the
		// buzzer.
		var traces = new[]
		{
			Link<Trace>(battery, 0, theSwitch, 0, new Vector2(-0.1f, 0.05f)),
			Link<Trace>(theSwitch, 0, buzzer, 0)
		};
		MakeMeshes(board);
		Make<AutoDestroy>("Intro Flash", null).LifeSpan = 2;

		var canvas = Ui("Level UI", null).transform;
		var script = GameScript<IntroToCurrents>("Intro to Currents");
		script.Board = board;
		script.Switch = theSwitch;
		script.Traces = traces;
		script.BatterySquare = Square("Battery Square", canvas, battery);
		script.SwitchSquare = Square("Switch Square", canvas, theSwitch);
		script.BuzzerSquare = Square("Buzzer Square", canvas, buzzer);
		script.WelcomeMessageMarker = (RectTransform)Ui("Welcome Marker", canvas, new Vector2(640, 500)).transform;
		script.BottomMessageMarker = (RectTransform)Ui("Bottom Marker", canvas, new Vector2(640, 100)).transform;

		// The glow is shown half a second after the buzzer is on, through a persistent listener on
		// the watcher's private event read by reflection.
		var glow = Square("Buzzer Glow", canvas, buzzer);
		var waitForBuzzer = Make<WaitForCircuitElementsOn>("Buzzer Watch", board.transform);
		Set(waitForBuzzer, "_CircuitElements", new CircuitElement[] { buzzer });
		Set(waitForBuzzer, "_Delay", 0.5f);
		Host.AddPersistentListener((UnityEvent)Host.GetField(waitForBuzzer, "_AllElementsOnEvent"), glow.Show);
	}

	static void BuildFirstBombWithAndGates()
	{
		var board = Board("Board");
		// The battery's four outputs feed box inputs 0 and 3 and the two switches directly, with
		// no drawn trace. Box input 1 is left unconnected, and input 2 takes the AND gate's
		// output.
		var battery = Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 4);
		Set(battery, "_State", true);
		var switchA = Element<Switch>("Switch A", board, new Vector2(-0.1f, 0.08f), 1, 1);
		var switchB = Element<Switch>("Switch B", board, new Vector2(-0.1f, -0.08f), 1, 1);
		var andGate = Element<AndGate>("AND Gate", board, new Vector2(0.05f, 0), 2, 1);
		var box = Element<DetonationBox>("Detonation Box", board, new Vector2(0.2f, 0), 4, 0);
		// State prints this value as "60 s".
		Set(box, "_Seconds", 60);
		Connect(battery, 0, box, 0);
		Connect(battery, 1, switchA, 0);
		Connect(battery, 2, switchB, 0);
		Connect(battery, 3, box, 3);
		Link<Trace>(switchA, 0, andGate, 0);
		Link<Trace>(switchB, 0, andGate, 1);
		Link<Trace>(andGate, 0, box, 2);
		MakeMeshes(board);
		Make<AmbientIntensityController>("Lighting", null).DesiredAmbientIntensity = 0.6f;

		var script = GameScript<FirstBombWithAndGates>("First Bomb");
		script.Board = board;
		script.Detonator = box;
	}

	static void BuildClockBomb()
	{
		var board = Board("Board");
		// The three outputs go to the crystal, to timer input 0 and to the red wire. The crystal
		// feeds timer input 1, and the timer's output reaches detonator input 1 through a trace.
		var battery = Element<ControlablePin>("Battery", board, new Vector2(-0.25f, 0), 0, 3);
		Set(battery, "_State", true);
		var crystal = Element<Crystal>("Crystal", board, new Vector2(-0.1f, 0.1f), 1, 1);
		var timer = Element<Timer>("Timer", board, new Vector2(0.05f, 0.1f), 2, 1);
		Set(timer, "_Count", 20);
		var detonator = Element<Detonator>("Detonator", board, new Vector2(0.2f, 0), 2, 1);
		Connect(battery, 0, crystal, 0);
		Connect(battery, 1, timer, 0);
		Connect(crystal, 0, timer, 1);
		Link<Trace>(timer, 0, detonator, 1);
		// The red wire is a Wire link routed under the board through two points at y −0.12. State
		// reports it as cuttable or cut.
		var redWire = Link<Wire>(battery, 2, detonator, 0, new Vector2(-0.1f, -0.12f), new Vector2(0.1f, -0.12f));
		// Copper inside and red insulation outside replace the shared trace material for this wire
		// only, before MakeMeshes bakes it.
		redWire.GetComponent<SegmentsBuilder>().WireParameters.InnerMaterial = Asset<Material>("Copper");
		Set(redWire.GetComponent<SegmentsBuilder>(), "_TraceMaterial", Asset<Material>("Red Insulation"));
		MakeMeshes(board);

		var script = GameScript<ClockBomb>("Clock Bomb");
		script.Board = board;
		script.Detonator = detonator;
		script.RedWire = redWire;
	}

	#endregion
}
