/*
 * Drives the lose screen through two Animator booleans. Show sets the message, makes the screen
 * visible without fade and plays its AudioSource. Hide clears both flags. FadeOut keeps Visible on
 * and sets Fade.
 */
using UnityEngine;

using UnityEngine.UI;

public class LoseScreen : MonoBehaviour
{
	[SerializeField] private Text _SorryTextField = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Show(string sorryMessage)
	{
		_SorryTextField.text = sorryMessage;
		GetComponent<Animator>().SetBool("Visible", true);
		GetComponent<Animator>().SetBool("Fade", false);
		GetComponent<AudioSource>().Play();
	}

	public void Hide()
	{
		GetComponent<Animator>().SetBool("Visible", false);
		GetComponent<Animator>().SetBool("Fade", false);
	}

	public void FadeOut()
	{
		GetComponent<Animator>().SetBool("Visible", true);
		GetComponent<Animator>().SetBool("Fade", true);
	}
}
