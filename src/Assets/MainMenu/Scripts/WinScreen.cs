using UnityEngine;

using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
	[SerializeField] private Text _CongratulationTextField = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// The text is set before the animator is told to show the screen.
	/// </summary>
	public void Show(string congratulationMessage)
	{
		_CongratulationTextField.text = congratulationMessage;
		GetComponent<Animator>().SetBool("Visible", true);
	}

	public void Hide()
	{
		GetComponent<Animator>().SetBool("Visible", false);
	}
}
