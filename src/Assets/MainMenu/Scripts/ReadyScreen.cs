/*
 * Shows a level name with a Ready button whose click runs the supplied action.
 */
using UnityEngine;

using UnityEngine.UI;

public class ReadyScreen : MonoBehaviour
{
	[SerializeField] private Text _LevelNameField = null;
	[SerializeField] private Button _ReadyButton = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Show(string levelName, System.Action readyAction)
	{
		_LevelNameField.text = levelName;
		_ReadyButton.onClick.AddListener(() =>
		{
			// Clearing the listeners first means the action fires once per Show, even if the
			// button is clicked again. This handler does not hide the screen.
			_ReadyButton.onClick.RemoveAllListeners();
			readyAction();
		});
		GetComponent<Animator>().SetBool("Visible", true);
	}

	public void Hide()
	{
		GetComponent<Animator>().SetBool("Visible", false);
	}
}
