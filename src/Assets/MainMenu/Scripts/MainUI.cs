/*
 * Holds serialized references to the menu animators, dialog boxes and screens, and turns show and
 * hide requests into Animator "Visible" flags or layer weights. Each appear or disappear method
 * starts a coroutine and returns it. A caller running in its own coroutine can yield on that
 * result to wait for the staged timing. The ready, win and lose screen methods forward straight to
 * their components without waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class MainUI : MonoBehaviourSingleton<MainUI>
{
	[Header("Main Menu Animators")]
	[SerializeField] private Animator _MainMenuAnimator = null;
	[SerializeField] private Animator _FaderAnimator = null;
	[SerializeField] private Animator _BackgroundAnimator = null;
	[SerializeField] private Animator _MainLogoAnimator = null;
	[SerializeField] private Animator _GradientAnimator = null;
	[SerializeField] private Animator _MenuGroupAnimator = null;
	[SerializeField] private Animator _CopyrightAnimator = null;
	[SerializeField] private Animator _EndOfDemoAnimator = null;

	[Header("Main Menu Buttons")]
	[SerializeField] private Animator _NewGameAnimator = null;
	[SerializeField] private Animator _ContinueAnimator = null;
	[SerializeField] private Animator _ExitAnimator = null;
	[SerializeField] private Animator _OptionsAnimator = null;
	[SerializeField] private Animator _CreditsAnimator = null;

	[Header("Level Select Buttons")]
	[SerializeField] private RectTransform _LevelSelectButtonsRoot = null;

	[Header("Dialogs")]
	[SerializeField] private DialogBox _HRLadyDialogBox = null;
	[SerializeField] private DialogBox _TeacherDialogBox = null;
	[SerializeField] private DialogBox _FBIGuyDialogBox = null;
	[SerializeField] private RectTransform _LeftDialogBoxLoc = null;
	[SerializeField] private RectTransform _RightDialogBoxLoc = null;
	[SerializeField] private RectTransform _CenterDialogBoxLoc = null;

	[Header("Message Boxes")]
	[SerializeField] private MessageBox _MessageBox = null;
	[SerializeField] private TutorialBox _TutorialBox = null;

	[Header("Win/Lose Screen")]
	[SerializeField] private WinScreen _WinScreen = null;
	[SerializeField] private LoseScreen _LoseScreen = null;

	[Header("Ready Screen")]
	[SerializeField] private ReadyScreen _ReadyScreen = null;

	[Header("Pause Menu")]
	[SerializeField] private PauseMenu _PauseMenu = null;

	[Header("Level Menu")]
	[SerializeField] private LevelMenu _LevelMenu = null;

	public enum DialogBoxLocation
	{
		Left,
		Right,
		Center
	}

	public DialogBox HRLady { get { return _HRLadyDialogBox; } }
	public DialogBox Teacher { get { return _TeacherDialogBox; } }
	public DialogBox FBIGuyDialogBox { get { return _FBIGuyDialogBox; } }

	public MessageBox MessageBox { get { return _MessageBox; } }
	public TutorialBox TutorialBox { get { return _TutorialBox; } }

	/// <summary>
	/// Reads the flag back from the Animator. It turns true at the very start of MainMenuAppear and
	/// false only at the end of MainMenuDisappear's 0.75 s sequence.
	/// </summary>
	public bool MainMenuActive { get { return _MainMenuAnimator.GetBool("Visible"); } }

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Key 1 starts the appear sequence, otherwise key 2 starts the disappear one. If both go
		// down in the same frame, 1 wins.
		if (Input.GetKeyDown(KeyCode.Alpha1))
			MainMenuAppear();
		else if (Input.GetKeyDown(KeyCode.Alpha2))
			MainMenuDisappear();
	}

	/// <summary>
	/// Returns the Coroutine so a caller can yield on it and resume after the whole sequence (about
	/// 0.65 s here). The other appear and disappear wrappers follow the same pattern.
	/// </summary>
	public Coroutine MainMenuAppear()
	{
		return StartCoroutine(MainMenuAppearCr());
	}

	public Coroutine MainMenuDisappear()
	{
		return StartCoroutine(MainMenuDisappearCr());
	}

	public Coroutine PauseMenuAppear()
	{
		return StartCoroutine(PauseMenuAppearCr());
	}

	public Coroutine PauseMenuDisappear()
	{
		return StartCoroutine(PauseMenuDisappearCr());
	}

	public Coroutine LevelMenuAppear()
	{
		return StartCoroutine(LevelMenuAppearCr());
	}

	public Coroutine LevelMenuDisappear()
	{
		return StartCoroutine(LevelMenuDisappearCr());
	}

	public Coroutine BackgroundAppear()
	{
		return StartCoroutine(MainMenuBackgroundAppearCr());
	}

	public Coroutine BackgroundDisappear()
	{
		return StartCoroutine(MainMenuBackgroundDisappearCr());
	}

	public Coroutine FaderAppear()
	{
		return StartCoroutine(FaderAppearCr());
	}

	public Coroutine FaderDisappear()
	{
		return StartCoroutine(FaderDisappearCr());
	}

	public Coroutine EndOfDemoAppear()
	{
		return StartCoroutine(EndOfDemoAppearCr());
	}

	public Coroutine EndOfDemoDisappear()
	{
		return StartCoroutine(EndOfDemoDisappearCr());
	}

	public Coroutine CurrentBackgroundDisappear()
	{
		return StartCoroutine(CurrentBackgroundDisappearCr());
	}

	public void ShowReadyScreen(string levelName, System.Action readyAction)
	{
		_ReadyScreen.Show(levelName, readyAction);
	}

	public void HideReadyScreen()
	{
		_ReadyScreen.Hide();
	}

	public void ShowWinScreen(string congratulationMessage)
	{
		_WinScreen.Show(congratulationMessage);
	}

	public void HideWinScreen()
	{
		_WinScreen.Hide();
	}

	public void ShowLoseScreen(string sorryMessage)
	{
		_LoseScreen.Show(sorryMessage);
	}

	public void HideLoseScreen()
	{
		_LoseScreen.Hide();
	}

	public void FadeOutLostScreen()
	{
		_LoseScreen.FadeOut();
	}

	public Coroutine AcknowledgeNewGame()
	{
		return StartCoroutine(AcknowledgeNewGameCr());
	}

	private IEnumerator MainMenuAppearCr()
	{
		_MainMenuAnimator.SetBool("Visible", true);
		_MainLogoAnimator.SetBool("Visible", true);
		yield return new WaitForSeconds(0.25f);
		_GradientAnimator.SetBool("Visible", true);
		_CopyrightAnimator.SetBool("Visible", true);
		yield return new WaitForSeconds(0.4f);
		// Continue is interactable only when MetaGame's CurrentLevel is greater than FirstLevel.
		// For example, 3 against 1 enables it, while equal values disable it. This is set just
		// before the buttons become visible, so it reflects the state at reveal time.
		_ContinueAnimator.GetComponent<Button>().interactable = MetaGame.Instance.CurrentLevel > MetaGame.Instance.FirstLevel;
		_MenuGroupAnimator.SetBool("Visible", true);
	}

	private IEnumerator MainMenuDisappearCr()
	{
		_MenuGroupAnimator.SetBool("Visible", false);
		_CopyrightAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
		_GradientAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
		_MainLogoAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
		_MainMenuAnimator.SetBool("Visible", false);
	}

	/// <summary>
	/// Waits 0.5 s after Show, twice the 0.25 s of the other single-step wrappers. A yielding
	/// caller therefore resumes half a second later.
	/// </summary>
	private IEnumerator PauseMenuAppearCr()
	{
		_PauseMenu.Show();
		yield return new WaitForSeconds(0.5f);
	}

	private IEnumerator PauseMenuDisappearCr()
	{
		_PauseMenu.Hide();
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator LevelMenuAppearCr()
	{
		_LevelMenu.Show();
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator LevelMenuDisappearCr()
	{
		_LevelMenu.Hide();
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator FaderAppearCr()
	{
		_FaderAnimator.SetBool("Visible", true);
		yield return new WaitForSeconds(0.25f);
	}
	
	private IEnumerator FaderDisappearCr()
	{
		_FaderAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator EndOfDemoAppearCr()
	{
		_EndOfDemoAnimator.SetBool("Visible", true);
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator EndOfDemoDisappearCr()
	{
		_EndOfDemoAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator MainMenuBackgroundDisappearCr()
	{
		_BackgroundAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator MainMenuBackgroundAppearCr()
	{
		_BackgroundAnimator.SetBool("Visible", true);
		yield return new WaitForSeconds(0.25f);
	}

	/// <summary>
	/// Turns off the fader and the background in the same frame. FaderDisappear and
	/// BackgroundDisappear each handle only one of them.
	/// </summary>
	private IEnumerator CurrentBackgroundDisappearCr()
	{
		_FaderAnimator.SetBool("Visible", false);
		_BackgroundAnimator.SetBool("Visible", false);
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator AcknowledgeNewGameCr()
	{
		// Gives animator layer 1 full weight for 0.5 s, then zero. Whatever that layer animates
		// shows over the base layer only for that time.
		_NewGameAnimator.SetLayerWeight(1, 1);
		yield return new WaitForSeconds(0.5f);
		_NewGameAnimator.SetLayerWeight(1, 0);
	}

	/// <summary>
	/// Parents the dialog box under one of three anchor transforms. worldPositionStays is false, so
	/// the box keeps its local offsets and snaps to the anchor. A value outside the three cases
	/// leaves the parent unchanged.
	/// </summary>
	public void SetRectTransformToLocation(RectTransform dialogBox, DialogBoxLocation loc)
	{
		switch (loc)
		{
		case DialogBoxLocation.Left:
			dialogBox.SetParent(_LeftDialogBoxLoc, false);
			break;
		case DialogBoxLocation.Right:
			dialogBox.SetParent(_RightDialogBoxLoc, false);
			break;
		case DialogBoxLocation.Center:
			dialogBox.SetParent(_CenterDialogBoxLoc, false);
			break;
		}
	}
}
