/*
 * Shows a tutorial bubble at a marker's position and waits for its single button before running an
 * optional callback. The pattern matches MessageBox.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class TutorialBox : MonoBehaviour
{
	[SerializeField] private Button _OkButton = null;
	[SerializeField] private Text _TextField = null;
	[SerializeField] private Text _OkTextField = null;

	private Animator _Animator;

	void Awake()
	{
		_Animator = GetComponent<Animator>();
	}

	void Update () {
	
	}

	public Coroutine ShowModal(RectTransform marker, string text, string okText = "Next >>", System.Action okAction = null)
	{
		return StartCoroutine(ShowModalCr(marker, text, okText, okAction));
	}

	public IEnumerator ShowModalCr(RectTransform marker, string text, string okText, System.Action okAction)
	{
		// In MetaGame's capture mode the coroutine ends at once. No box shows, yielding callers
		// resume immediately, and okAction never runs.
		if (!MetaGame.Instance.CaptureMode)
		{
			transform.position = marker.position;
			_TextField.text = text;
			_OkTextField.text = okText;

			bool closeMessageBox = false;

			_OkButton.onClick.AddListener(() =>
			{
				closeMessageBox = true;
			});

			_Animator.SetBool("Visible", true);

			while (!closeMessageBox)
				yield return null;

			// Listeners are removed before the 0.1 s delay, so extra clicks during the wait have
			// no effect.
			Hide();

			yield return new WaitForSeconds(0.1f);

			if (okAction != null)
				okAction();
		}
	}

	public void Hide()
	{
		_OkButton.onClick.RemoveAllListeners();

		_Animator.SetBool("Visible", false);
	}
}
