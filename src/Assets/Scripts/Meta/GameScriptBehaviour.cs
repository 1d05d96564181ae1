/*
 * Base for a level's script: it holds the level settings from the inspector that IGameScript
 * exposes. It leaves running the level to RunScript in a subclass, which reports the outcome
 * through its callback.
 */
using UnityEngine;

public abstract class GameScriptBehaviour : MonoBehaviour, IGameScript
{
	[SerializeField] private string _LevelName = "";
	[SerializeField] private bool _DisplayReadyScreen = true;
	[SerializeField] private bool _KeepMusicFromPreviousLevel = false;
	[SerializeField] private AudioClip _LevelTrack = null;
	[SerializeField] private bool _DisplayWinScreen = true;
	[SerializeField] private string _VictoryMessage = "";
	[SerializeField] private string _DefeatMessage = "";

	public string LevelName { get { return _LevelName; } }
	public bool DisplayReadyScreen { get { return _DisplayReadyScreen; } }
	public bool KeepMusicFromPreviousLevel { get { return _KeepMusicFromPreviousLevel; } }
	public AudioClip LevelTrack { get { return _LevelTrack; } }
	public bool DisplayWinScreen { get { return _DisplayWinScreen; } }
	public string VictoryMessage { get { return _VictoryMessage; } }

	/// <summary>
	/// DefeatMessage is the only setting with a setter, so it can be changed at run time before the
	/// outcome is shown.
	/// </summary>
	public string DefeatMessage
	{
		get { return _DefeatMessage; }
		set { _DefeatMessage = value; }
	}

	/// <summary>
	/// Subclasses that override Awake must call this base method, or a level scene opened by itself
	/// lacks the MetaGame scene.
	/// </summary>
	protected virtual void Awake()
	{
		// A level scene played on its own brings the MetaGame scene in, which then runs this level.
		MetaGame.InsureLoaded();
	}

	/// <summary>
	/// The coroutine is returned so the caller can wait on the level; the callback receives Win or
	/// Lose.
	/// </summary>
	public abstract Coroutine RunScript(System.Action<WinLoseState> winLoseCallback);
}
