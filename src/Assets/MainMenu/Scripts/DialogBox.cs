/*
 * Shows a text box at a chosen screen location by setting its Animator's Visible flag. As a
 * coroutine it can wait for the OK button, then hides the box and runs a callback.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
	[SerializeField] private Button _OkButton = null;
	[SerializeField] private Text _TextField = null;

	private Animator _Animator;

	void Awake()
	{
		_Animator = GetComponent<Animator>();
	}

	public Coroutine Say(string text, bool waitForClick, System.Action okAction, MainUI.DialogBoxLocation location)
	{
		return StartCoroutine(SayCr(text, waitForClick, okAction, location));
	}

	public IEnumerator SayCr(string text, bool waitForClick, System.Action okAction, MainUI.DialogBoxLocation location)
	{
		MainUI.Instance.SetRectTransformToLocation((RectTransform)transform, location);
		_TextField.text = text;

		// Without waitForClick the wait loop is skipped, the box stays visible, and okAction runs
		// inside the Say call itself.
		bool closeDialogBox = !waitForClick;

		// This listener stays on the button until Hide clears all runtime listeners.
		_OkButton.onClick.AddListener(() =>
		{
			closeDialogBox = true;
		});

		_Animator.SetBool("Visible", true);

		while (!closeDialogBox)
			yield return null;

		if (waitForClick)
		{
			Hide();

			// Lets a short time pass after hiding before okAction runs.
			yield return new WaitForSeconds(0.1f);
		}

		if (okAction != null)
			okAction();
	}

	public void Hide()
	{
		_OkButton.onClick.RemoveAllListeners();

		_Animator.SetBool("Visible", false);
	}
}
