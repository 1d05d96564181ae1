/*
 * Shows a modal message and runs the chosen button's action after the box closes. ShowModalCr
 * fills in the icon and texts and hooks listeners that set local flags. It makes the box visible
 * and then polls each frame until a button is pressed. Hide then removes all listeners and hides
 * the box, and the selected action runs 0.1 s later. The Animator is cached in Awake, which must
 * run before any modal is shown.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
	[SerializeField] private Button _OkButton = null;
	[SerializeField] private Button _CancelButton = null;
	[SerializeField] private Image _IconField = null;
	[SerializeField] private Text _TextField = null;
	[SerializeField] private Text _OkTextField = null;
	[SerializeField] private Text _CancelTextField = null;
	[SerializeField] private Sprite _InfoSprite = null;
	[SerializeField] private Sprite _WarningSprite = null;
	[SerializeField] private Sprite _ErrorSprite = null;

	private Animator _Animator;

	public enum MessageType
	{
		Info,
		Warning,
		Error
	}

	void Awake()
	{
		_Animator = GetComponent<Animator>();
	}

	void Update () {
	
	}

	/// <summary>
	/// Callers can yield on the returned Coroutine until the box has closed and the action has run.
	/// Both actions may be null.
	/// </summary>
	public Coroutine ShowModal(MessageType type, string text, string okText = "Ok", System.Action okAction = null, string cancelText = "Cancel", System.Action cancelAction = null)
	{
		return StartCoroutine(ShowModalCr(type, text, okText, okAction, cancelText, cancelAction));
	}

	public IEnumerator ShowModalCr(MessageType type, string text, string okText, System.Action okAction, string cancelText, System.Action cancelAction)
	{
		Sprite sprite = null;

		switch (type)
		{
		case MessageType.Info:
			sprite = _InfoSprite;
			break;
		case MessageType.Warning:
			sprite = _WarningSprite;
			break;
		case MessageType.Error:
			sprite = _ErrorSprite;
			break;
		// An unlisted type leaves the sprite null, which clears the icon.
		default:
			break;
		}

		_IconField.sprite = sprite;
		_TextField.text = text;
		_OkTextField.text = okText;
		_CancelTextField.text = cancelText;

		bool closeMessageBox = false;
		// Set inside the click lambdas but invoked after the loop, so the action runs from the
		// coroutine rather than from the click handler.
		System.Action actionSelected = null;

		_OkButton.onClick.AddListener(() =>
		{
			closeMessageBox = true;
			actionSelected = okAction;
		});

		// The cancel button appears only when a cancel action is supplied. With a null
		// cancelAction, only OK is offered, even if cancelText is set.
		if (cancelAction != null)
		{
			_CancelButton.gameObject.SetActive(true);
			_CancelButton.onClick.AddListener(() =>
			{
				closeMessageBox = true;
				actionSelected = cancelAction;
			});
		}
		else
		{
			_CancelButton.gameObject.SetActive(false);
		}
	
		_Animator.SetBool("Visible", true);

		while (!closeMessageBox)
			yield return null;

		// Listeners are removed before the delay, so clicks during the 0.1 s wait cannot change
		// the selected action.
		Hide();

		yield return new WaitForSeconds(0.1f);

		if (actionSelected != null)
			actionSelected();
	}

	public void Hide()
	{
		_OkButton.onClick.RemoveAllListeners();
		_CancelButton.onClick.RemoveAllListeners();

		_Animator.SetBool("Visible", false);
	}
}
