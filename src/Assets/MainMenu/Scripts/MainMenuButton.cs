/*
 * Whenever the component is validated in the editor, copies each of the four assigned sprites onto
 * its matching Image. The icon, the text and their shadows then update while editing.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
	public Sprite IconShadowSprite;
	public Sprite IconSprite;
	public Sprite TextShadowSprite;
	public Sprite TextSprite;
	public Image IconShadow;
	public Image Icon;
	public Image TextShadow;
	public Image Text;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnValidate()
	{
		IconShadow.sprite = IconShadowSprite;
		Icon.sprite = IconSprite;
		TextShadow.sprite = TextShadowSprite;
		Text.sprite = TextSprite;
	}
}
