/*
 * Runs the game's persistent control scene: it keeps the MetaGame scene loaded, loads each level
 * additively beside it, and drives the menu, pause, win, loss and end-of-demo flows through MainUI
 * coroutines. A level is played by PlayLevelCr, which unloads other scenes, loads the level, finds
 * its IGameScript by tag and runs it. The script's win/lose callback then leads to WonLevelCr or
 * LostLevelCr. Progress is _CurrentLevel, a build index saved to PlayerPrefs under "Current Level
 * Index". Music changes go through mixer snapshots, and the clip is swapped only after a fade-out
 * finishes. Update also handles debug keys and the animated cutters cursor.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MetaGame : MonoBehaviourSingleton<MetaGame>
{
	public const string SceneName = "MetaGame";
	/// <summary>
	/// Build index of the first playable level; it is also the default progress when nothing is
	/// saved and the lower limit for PlayPreviousLevel.
	/// </summary>
	[SerializeField] private int _FirstGameSceneIndex = 1;

	[SerializeField] private Camera _MainCamera;
	[SerializeField] private CanvasGroup _EndOfLevel;
	[SerializeField] private MainUI _MainUI;

	/// <summary>
	/// Animation frames for the cutters cursor; when the array is empty, both cursor methods do
	/// nothing.
	/// </summary>
	[SerializeField, Header("Cutter Cursor")] private Texture2D[] _CuttersCursors;
	[SerializeField] private Vector2 _CuttersHotSpot = new Vector2(32, 16);
	/// <summary>
	/// Full animation cycles per second; at 3, one pass through all frames takes a third of a
	/// second.
	/// </summary>
	[SerializeField] private float _CuttersAnimSpeed = 3;

	[SerializeField] private Animator _CameraManagerAnimRoot;

	[SerializeField, Header("Sounds")] private AudioMixer _MasterMixer;
	[SerializeField] private AudioMixerSnapshot _DefaultSnapshot;
	[SerializeField] private AudioMixerSnapshot _MusicMutedSnapshot;
	[SerializeField] private AudioMixerSnapshot _InGameSnapshot;
	[SerializeField] private AudioSource _MusicSoundSource;
	[SerializeField] private AudioSource _BreathingSoundSource;
	[SerializeField] private AudioClip _MainMenuMusic;
	[SerializeField] private AudioClip _WinMusic;

	[SerializeField] private Gender _PlayerGender = Gender.Female;

	[SerializeField, Header("Player")] private string _PlayerFirstName = "FirstName";
	[SerializeField] private string _PlayerLastName = "LastName";
	[SerializeField] private string _PlayerNextOfKin = "NextOfKin";

	public string PlayerFirstName
	{
		get { return _PlayerFirstName; }
		set { _PlayerFirstName = value; }
	}

	public string PlayerLastName
	{
		get { return _PlayerLastName; }
		set { _PlayerLastName = value; }
	}

	public string PlayerNextOfKin
	{
		get { return _PlayerNextOfKin; }
		set { _PlayerNextOfKin = value; }
	}

	public Gender PlayerGender
	{
		get { return _PlayerGender; }
		set { _PlayerGender = value; }
	}

	/// <summary>
	/// Toggled with F12; while on, the fade-in methods leave the mixer untouched.
	/// </summary>
	public bool CaptureMode { get; private set; }
	/// <summary>
	/// Whether Trace objects show their current; F3 toggles it and pushes it to every Trace found.
	/// </summary>
	public bool ShowCurrent { get; private set; }
	/// <summary>
	/// Realtime at which the cutters animation began; 0 means no animation is running.
	/// </summary>
	private float _CuttersAnimStartTime;
	/// <summary>
	/// Number of DisplayCuttersCursor calls not yet matched by StopDisplayCuttersCursor.
	/// </summary>
	private int _CutterColliderCount;

	/// <summary>
	/// True when play began with a level scene already loaded, so the main menu is skipped.
	/// </summary>
	private bool _IsTesting = false;

	/// <summary>
	/// Build index of the level being played, or the next one to play.
	/// </summary>
	private int _CurrentLevel;

	public bool IsTesting
	{
		get { return _IsTesting; }
	}

	public int CurrentLevel
	{
		get { return _CurrentLevel; }
	}

	public int FirstLevel
	{
		get { return _FirstGameSceneIndex; }
	}

	private IGameScript _CurrentLevelScript;

	public bool IsPaused { get; private set; }

	/// <summary>
	/// Static so it can be called before any MetaGame exists; it checks every loaded scene by name
	/// and adds MetaGame additively only if none matches.
	/// </summary>
	public static void InsureLoaded()
	{
		// Only load the scene once.
		if (!Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == SceneName))
		{
			SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
		}
	}

	/// <summary>
	/// Unloads every scene except MetaGame first, then returns the async load so a coroutine can
	/// yield on it until the level is in.
	/// </summary>
	public AsyncOperation LoadLevel(int levelSceneBuildIndex)
	{
		UnloadNonPersistentScenes();
		return SceneManager.LoadSceneAsync(levelSceneBuildIndex, LoadSceneMode.Additive);
	}

	private void UnloadNonPersistentScenes()
	{
		// Walks from the last index down, so unloading a scene does not shift the indices still to
		// visit.
		for (var i = SceneManager.sceneCount - 1; i >= 0; i--)
		{
			var scene = SceneManager.GetSceneAt(i);
			var name = scene.name;
			if (name != SceneName)
			{
				SceneManager.UnloadScene(name);
			}
		}
	}

	private void Awake()
	{
		// An extra scene, or a first scene that is not MetaGame, means play started directly from
		// a level; for example, a level plus MetaGame gives sceneCount 2 and testing mode.
		_IsTesting = SceneManager.sceneCount > 1 || SceneManager.GetSceneAt(0).name != SceneName;
		ShowCurrent = true;
		// Resumes saved progress, falling back to the first level.
		_CurrentLevel = PlayerPrefs.GetInt("Current Level Index", _FirstGameSceneIndex);
		_MainUI.gameObject.SetActive(true);
	}

	private void Start()
	{
		// In testing mode the level is already loaded, so its script is found and started without
		// the menu or the loading sequence.
		if (_IsTesting)
		{
			_MainUI.MainMenuDisappear();
			_MainUI.BackgroundDisappear();
			SetCurrentLevelScript();
			StartGameScript();
		}
		else
		{
			_MainUI.MainMenuAppear();
			_MusicSoundSource.clip = _MainMenuMusic;
			_MusicSoundSource.loop = true;
			_MusicSoundSource.Play();
		}
	}

	private void Update()
	{
		// Escape toggles pause during play and asks to quit while the main menu is shown.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!_MainUI.MainMenuActive)
			{
				if (!IsPaused)
					PauseGame();
				else
					UnpauseGame();
			}
			else
			{
				StartQuitGame();
			}
		}

		// Uses realtime so the animation does not depend on Time.timeScale. Example: speed 3, 4
		// frames and 0.5 s elapsed give 1.5, which wraps to 0.5, so the frame is floor(0.5 × 4) =
		// 2. Because t stays below 1, the index stays below the frame count.
		if (_CuttersAnimStartTime > 0)
		{
			var elapsedTime = Time.realtimeSinceStartup - _CuttersAnimStartTime;
			var t = Mathf.Repeat(elapsedTime * _CuttersAnimSpeed, 1.0f);
			var texture = _CuttersCursors[Mathf.FloorToInt(t * _CuttersCursors.Length)];
			Cursor.SetCursor(texture, _CuttersHotSpot, CursorMode.ForceSoftware);
		}

		// F12 flips capture mode; turning it on blends to the default snapshot over half a second.
		if (Input.GetKeyDown(KeyCode.F12))
		{
			CaptureMode = !CaptureMode;
			if (CaptureMode)
				_MasterMixer.TransitionToSnapshots(new[] {_DefaultSnapshot}, new[] {1.0f}, .5f);
		}

		// The remaining function keys are shortcuts: F5 and F4 step levels, F8 to F6 fire camera
		// pan triggers, and F3 toggles trace currents.
		if (Input.GetKeyDown(KeyCode.F5))
		{
			PlayNextLevel();
		}
		if (Input.GetKeyDown(KeyCode.F4))
		{
			PlayPreviousLevel();
		}

		if (Input.GetKeyDown(KeyCode.F8))
		{
			_CameraManagerAnimRoot.SetTrigger("Pan1");
		}

		if (Input.GetKeyDown(KeyCode.F7))
		{
			_CameraManagerAnimRoot.SetTrigger("Pan2");
		}

		if (Input.GetKeyDown(KeyCode.F6))
		{
			_CameraManagerAnimRoot.SetTrigger("Pan3");
		}

		if (Input.GetKeyDown(KeyCode.F3))
		{
			ShowCurrent = !ShowCurrent;
			foreach (var tr in FindObjectsOfType<Trace>())
			{
				tr.ShowCurrent = ShowCurrent;
			}
		}
	}

	/// <summary>
	/// Reference-counted: only the first of several overlapping calls starts the animation and sets
	/// the first frame, and later calls only raise the count.
	/// </summary>
	public void DisplayCuttersCursor()
	{
		if (_CuttersCursors.Length > 0)
		{
			if (_CutterColliderCount == 0)
			{
				if (_CuttersAnimStartTime == 0.0f)
				{
					_CuttersAnimStartTime = Time.realtimeSinceStartup;
				}
				Cursor.SetCursor(_CuttersCursors[0], _CuttersHotSpot, CursorMode.ForceSoftware);
			}
			_CutterColliderCount++;
		}
	}

	/// <summary>
	/// Each call undoes one DisplayCuttersCursor; when the count returns to zero, the animation
	/// stops and the default cursor is restored.
	/// </summary>
	public void StopDisplayCuttersCursor()
	{
		if (_CuttersCursors.Length > 0)
		{
			_CutterColliderCount--;
			if (_CutterColliderCount == 0)
			{
				_CuttersAnimStartTime = 0.0f;
				Cursor.SetCursor(null, Vector2.zero, CursorMode.ForceSoftware);
			}
		}
	}

	#region New Game

	public void StartNewGame()
	{
		NewGame();
	}

	/// <summary>
	/// Returns the coroutine so callers can yield until the first level has started.
	/// </summary>
	public Coroutine NewGame()
	{
		return StartCoroutine(NewGameCr());
	}

	#endregion

	public void ReplayLevel()
	{
		StartCoroutine(ReplayLevelCr());
	}

	/// <summary>
	/// Clears any end or pause overlay, then reloads the current level by the same path as a normal
	/// level start.
	/// </summary>
	private System.Collections.IEnumerator ReplayLevelCr()
	{
		_MainUI.HideWinScreen();
		_MainUI.HideLoseScreen();
		_MainUI.PauseMenuDisappear();
		yield return PlayCurrentLevelCr();
	}

	/// <summary>
	/// Advances and saves progress. Past the last build index the level is rolled back and the
	/// end-of-demo screen is shown: with 5 scenes in the build, level 4 becomes 5, which is not
	/// below 5, so it returns to 4.
	/// </summary>
	public void PlayNextLevel()
	{
		_CurrentLevel++;
		if (_CurrentLevel >= SceneManager.sceneCountInBuildSettings)
		{
			_CurrentLevel--;
			DisplayEndOfDemo();
		}
		else
		{
			PlayerPrefs.SetInt("Current Level Index", _CurrentLevel);
			StarCurrentLevel();
		}
	}

	/// <summary>
	/// Goes back one level, never below the first playable level, and saves the new index.
	/// </summary>
	public void PlayPreviousLevel()
	{
		if (_CurrentLevel > _FirstGameSceneIndex)
		{
			_CurrentLevel--;
			PlayerPrefs.SetInt("Current Level Index", _CurrentLevel);
			StarCurrentLevel();
		}
	}

	public void StarCurrentLevel()
	{
		PlayCurrentLevel();
	}

	public Coroutine PlayCurrentLevel()
	{
		return StartCoroutine(PlayCurrentLevelCr());
	}

	/// <summary>
	/// Waits for the fader first, so the menus are hidden while the screen is covered.
	/// </summary>
	public System.Collections.IEnumerator PlayCurrentLevelCr()
	{
		yield return _MainUI.FaderAppear();
		_MainUI.MainMenuDisappear();
		_MainUI.HideWinScreen();
		_MainUI.HideLoseScreen();
		_MainUI.PauseMenuDisappear();
		_MainUI.TutorialBox.Hide();
		yield return PlayLevel(_CurrentLevel);
	}

	public Coroutine PlayLevel(int levelIndex)
	{
		return StartCoroutine(PlayLevelCr(levelIndex));
	}

	#region New Game

	public System.Collections.IEnumerator NewGameCr()
	{
		yield return _MainUI.AcknowledgeNewGame();
		yield return StartCoroutine(PlayLevelCr(_FirstGameSceneIndex));
	}

	#endregion

	#region Play Game

	/// <summary>
	/// Full level start: sets the state, swaps scenes, finds the level script, shows the optional
	/// ready screen, changes the music and finally runs the script.
	/// </summary>
	public System.Collections.IEnumerator PlayLevelCr(int levelIndex)
	{
		_CurrentLevel = levelIndex;
		IsPaused = false;

		// Yielding on the AsyncOperation waits until the level scene has loaded, so the tag lookup
		// below can find its script.
		yield return LoadLevel(_CurrentLevel);

		SetCurrentLevelScript();
		// The camera stays blurred until the level's UI and music are set up.
		MonoBehaviourSingleton<CameraManager>.Instance.Blur(true);

		// Makes the second loaded scene, which after the unload is expected to be the new level,
		// the active scene, so objects created from now on go into it.
		SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));

		_MainUI.MainMenuDisappear();
		_MainUI.PauseMenuDisappear();
		_MainUI.HideWinScreen();
		_MainUI.HideLoseScreen();
		_MainUI.HideReadyScreen();

		yield return new WaitForSeconds(0.25f);

		// The ready screen's callback sets the flag. Meanwhile the background fades out, and the
		// loop polls each frame until the player confirms.
		if (_CurrentLevelScript.DisplayReadyScreen)
		{
			var ready = false;
			_MainUI.ShowReadyScreen(_CurrentLevelScript.LevelName, () => ready = true);
			yield return new WaitForSeconds(0.25f);
			yield return _MainUI.CurrentBackgroundDisappear();
			while (!ready)
				yield return null;
			_MainUI.HideReadyScreen();
		}
		else
		{
			yield return _MainUI.CurrentBackgroundDisappear();
		}

		_MainUI.LevelMenuAppear();

		// The clip is swapped only inside the fade-out callback, after half a second, so the new
		// track starts with the in-game snapshot applied at once.
		if (!_CurrentLevelScript.KeepMusicFromPreviousLevel)
		{
			FadeOutMusic(() =>
			{
				_MusicSoundSource.Stop();
				FadeInMusicInstant(_InGameSnapshot);
				_MusicSoundSource.clip = _CurrentLevelScript.LevelTrack;
				_MusicSoundSource.loop = true;
				_MusicSoundSource.Play();
			}
				);
		}

		MonoBehaviourSingleton<CameraManager>.Instance.Blur(false);
		// Reapplies the F3 setting to the new level's traces.
		if (ShowCurrent)
		{
			foreach (var tr in FindObjectsOfType<Trace>())
			{
				tr.ShowCurrent = true;
			}
		}
		// Runs after all the setup above, so the script starts with the scene unblurred and the
		// level menu shown.
		StartGameScript();
	}

	/// <summary>
	/// Finds the object tagged GameScript and takes its IGameScript component. If either is
	/// missing, the field stays null and the method returns false, and StartGameScript then does
	/// nothing.
	/// </summary>
	private bool SetCurrentLevelScript()
	{
		_CurrentLevelScript = null;
		var levelScriptGameObject = GameObject.FindGameObjectWithTag("GameScript");
		if (levelScriptGameObject != null)
		{
			_CurrentLevelScript = levelScriptGameObject.GetComponent<IGameScript>();
		}
		return _CurrentLevelScript != null;
	}

	private void StartGameScript()
	{
		if (_CurrentLevelScript != null)
		{
			Debug.Log("Starting game script " + _CurrentLevelScript.GetType());
			// Any result other than Win is treated as a loss.
			_CurrentLevelScript.RunScript(winLose =>
			{
				if (winLose == WinLoseState.Win)
				{
					StartWonLevel();
				}
				else
				{
					StartLostLevel();
				}
			});
		}
	}

	#endregion

	#region Go to MainMenu

	public void GoToMainMenu()
	{
		StartCoroutine(GoToMainMenuCr());
	}

	/// <summary>
	/// The background fades in before scenes are unloaded, so the level disappears behind it; the
	/// music swap runs in parallel through the fade-out callback.
	/// </summary>
	private System.Collections.IEnumerator GoToMainMenuCr()
	{
		_MainUI.EndOfDemoDisappear();
		_MainUI.LevelMenuDisappear();
		_MainUI.TutorialBox.Hide();
		_MainUI.MessageBox.Hide();
		FadeOutMusic(() =>
		{
			_MusicSoundSource.Stop();
			FadeInMusicInstant(_DefaultSnapshot);
			_MusicSoundSource.clip = _MainMenuMusic;
			_MusicSoundSource.loop = true;
			_MusicSoundSource.Play();
		}
			);

		yield return _MainUI.BackgroundAppear();
		IsPaused = false;
		_MainUI.PauseMenuDisappear();
		_MainUI.HideWinScreen();
		_MainUI.HideLoseScreen();
		yield return new WaitForSeconds(0.25f);
		UnloadNonPersistentScenes();
		yield return _MainUI.MainMenuAppear();
	}

	#endregion

	#region Pause / Unpause

	public void PauseGame()
	{
		StartCoroutine(PauseGameCr());
	}

	public void UnpauseGame()
	{
		StartCoroutine(UnpauseGameCr());
	}

	/// <summary>
	/// Stops every circuit's heartbeat, then shows the pause menu. IsPaused is set first, so a
	/// second Escape resumes the game even while the menu is still animating.
	/// </summary>
	private System.Collections.IEnumerator PauseGameCr()
	{
		IsPaused = true;
		FindObjectsOfType<Circuit>().ForEach(circuit => circuit.Heartbeats = false);
		yield return _MainUI.PauseMenuAppear();
	}

	/// <summary>
	/// Heartbeats resume only after the pause menu has finished disappearing.
	/// </summary>
	private System.Collections.IEnumerator UnpauseGameCr()
	{
		IsPaused = false;
		yield return _MainUI.PauseMenuDisappear();
		FindObjectsOfType<Circuit>().ForEach(circuit => circuit.Heartbeats = true);
	}

	#endregion

	#region FadeMusic

	/// <summary>
	/// A duration of zero jumps straight to the muted snapshot.
	/// </summary>
	public void FadeOutMusicInstant()
	{
		_MasterMixer.TransitionToSnapshots(new[] {_MusicMutedSnapshot}, new[] {1.0f}, 0.0f);
	}

	public Coroutine FadeOutMusic(System.Action fadedOutAction)
	{
		return StartCoroutine(FadeOutMusicCr(fadedOutAction));
	}

	/// <summary>
	/// Mutes over half a second, then runs the callback, if one is given.
	/// </summary>
	public System.Collections.IEnumerator FadeOutMusicCr(System.Action fadedOutAction)
	{
		const float duration = 0.5f;
		_MasterMixer.TransitionToSnapshots(new[] {_MusicMutedSnapshot}, new[] {1.0f}, duration);
		yield return new WaitForSeconds(duration);
		if (fadedOutAction != null)
			fadedOutAction();
	}

	/// <summary>
	/// Does nothing in capture mode, so the mixer keeps its current state; fade-outs are not
	/// blocked this way.
	/// </summary>
	public void FadeInMusicInstant(AudioMixerSnapshot snapshot)
	{
		if (!CaptureMode)
			_MasterMixer.TransitionToSnapshots(new[] {snapshot}, new[] {1.0f}, 0.0f);
	}

	public Coroutine FadeInMusic(AudioMixerSnapshot snapshot, System.Action fadedInAction)
	{
		return StartCoroutine(FadeInMusicCr(snapshot, fadedInAction));
	}

	/// <summary>
	/// In capture mode only the wait and the callback happen.
	/// </summary>
	public System.Collections.IEnumerator FadeInMusicCr(AudioMixerSnapshot snapshot, System.Action fadedInAction)
	{
		const float duration = 0.5f;
		if (!CaptureMode)
			_MasterMixer.TransitionToSnapshots(new[] {snapshot}, new[] {1.0f}, duration);
		yield return new WaitForSeconds(duration);
		if (fadedInAction != null)
			fadedInAction();
	}

	#endregion

	public void StartQuitGame()
	{
		QuitGame();
	}

	public void QuitGame()
	{
		StartCoroutine(QuitGameCr());
	}

	/// <summary>
	/// Shows a modal quit prompt and waits for it; the button delegates set the flag, and the
	/// application quits only if Quit was chosen.
	/// </summary>
	public System.Collections.IEnumerator QuitGameCr()
	{
		var quit = false;
		yield return MonoBehaviourSingleton<MainUI>.Instance.MessageBox.ShowModal(MessageBox.MessageType.Warning, "Quit Game?", "Quit",
			delegate { quit = true; }, "Cancel", delegate { quit = false; });
		if (quit)
		{
			Application.Quit();
		}
	}

	public void VoteOnGreenlight()
	{
		Application.OpenURL("http://game-site.example/");
	}

	public void StartNotImplemented()
	{
		NotImplemented();
	}

	public void NotImplemented()
	{
		MonoBehaviourSingleton<MainUI>.Instance.MessageBox.ShowModal(MessageBox.MessageType.Error, "Sorry, this hasn't been implemented yet.", "Ok", null, "Cancel", null);
	}

	public void StartWonLevel()
	{
		StartCoroutine(WonLevelCr());
	}

	/// <summary>
	/// With a win screen: fade to the win music, wait one second, then show the level's message or
	/// a default. Without one: go straight to the next level, or show the end of the demo past the
	/// last build index, as PlayNextLevel does.
	/// </summary>
	private System.Collections.IEnumerator WonLevelCr()
	{
		if (_CurrentLevelScript.DisplayWinScreen)
		{
			FadeOutMusic(() =>
			{
				_MusicSoundSource.Stop();
				if (!CaptureMode)
					FadeInMusicInstant(_DefaultSnapshot);
				_MusicSoundSource.clip = _WinMusic;
				_MusicSoundSource.loop = true;
				_MusicSoundSource.Play();
			}
				);
			yield return new WaitForSeconds(1.0f);
			_MainUI.LevelMenuDisappear();
			var message = _CurrentLevelScript.VictoryMessage;
			if (string.IsNullOrEmpty(message))
			{
				message = "Congratulations, you defused the bomb!";
			}
			_MainUI.ShowWinScreen(message);
		}
		else
		{
			_CurrentLevel++;
			if (_CurrentLevel >= SceneManager.sceneCountInBuildSettings)
			{
				_CurrentLevel--;
				yield return DisplayEndOfDemo();
			}
			else
			{
				PlayerPrefs.SetInt("Current Level Index", _CurrentLevel);
				PlayCurrentLevel();
			}
		}
	}

	public void StartLostLevel()
	{
		StartCoroutine(LostLevelCr());
	}

	/// <summary>
	/// Switches to the menu music and shows the defeat message or a default. After 1.5 s it makes
	/// every trace show its current and fades the lose screen.
	/// </summary>
	private System.Collections.IEnumerator LostLevelCr()
	{
		FadeOutMusic(() =>
		{
			_MusicSoundSource.Stop();
			if (!CaptureMode)
				FadeInMusicInstant(_DefaultSnapshot);
			_MusicSoundSource.clip = _MainMenuMusic;
			_MusicSoundSource.loop = true;
			_MusicSoundSource.Play();
		}
			);
		_MainUI.LevelMenuDisappear();
		var message = _CurrentLevelScript.DefeatMessage;
		if (string.IsNullOrEmpty(message))
		{
			message = "Sorry, you did not defuse the bomb in time...";
		}
		_MainUI.ShowLoseScreen(message);
		yield return new WaitForSeconds(1.5f);
		FindObjectsOfType<Trace>().ForEach(t => t.ShowCurrent = true);
		_MainUI.FadeOutLostScreen();
	}

	public Coroutine DisplayEndOfDemo()
	{
		return StartCoroutine(DisplayEndOfDemoCr());
	}

	/// <summary>
	/// Covers the screen with the fader before unloading scenes and hiding overlays, then shows the
	/// end-of-demo panel.
	/// </summary>
	private System.Collections.IEnumerator DisplayEndOfDemoCr()
	{
		yield return _MainUI.FaderAppear();
		FadeOutMusic(() =>
		{
			_MusicSoundSource.Stop();
			if (!CaptureMode)
				FadeInMusicInstant(_DefaultSnapshot);
			_MusicSoundSource.clip = _MainMenuMusic;
			_MusicSoundSource.loop = true;
			_MusicSoundSource.Play();
		}
			);
		UnloadNonPersistentScenes();
		_MainUI.LevelMenuDisappear();
		_MainUI.MainMenuDisappear();
		_MainUI.PauseMenuDisappear();
		_MainUI.HideWinScreen();
		_MainUI.HideLoseScreen();
		_MainUI.HideReadyScreen();
		yield return new WaitForSeconds(0.25f);
		_MainUI.EndOfDemoAppear();
	}

	/// <summary>
	/// Flips each circuit's flag separately, so circuits in different states stay different.
	/// </summary>
	public void FastForward()
	{
		foreach (var circuit in FindObjectsOfType<Circuit>())
		{
			circuit.FastForward = !circuit.FastForward;
		}
	}

	public enum Gender
	{
		Female,
		Male
	}

	public class SceneAndIndex
	{
		private string Name;

		private int Index;
	}
}
