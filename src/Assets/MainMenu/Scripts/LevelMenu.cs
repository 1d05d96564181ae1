using UnityEngine;

public class LevelMenu : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Visibility is driven only by the Animator's "Visible" bool.
	/// </summary>
	public void Show()
	{
		GetComponent<Animator>().SetBool("Visible", true);
	}

	public void Hide()
	{
		GetComponent<Animator>().SetBool("Visible", false);
	}
}
