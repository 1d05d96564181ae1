/*
 * Plays a one-shot clip on this GameObject's AudioSource when the pointer enters, leaves or
 * presses the attached Button. Start caches the AudioSource and Button, and all three handlers
 * rely on those cached values.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSounds : MonoBehaviour,
	IPointerEnterHandler,
	IPointerExitHandler,
	IPointerDownHandler
{
	public AudioClip OnHoverSound;
	public AudioClip OffHoverSound;
	public AudioClip ClickSound;

	private AudioSource _AudioSource;
	private Button _Button;

	// Use this for initialization
	void Start ()
	{
		_AudioSource = GetComponent<AudioSource>();
		_Button = GetComponent<Button>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnPointerEnter(PointerEventData ped)
	{
		// A non-interactable button stays silent, and an unassigned clip is skipped. The exit and
		// press handlers use the same two checks.
		if (_Button.IsInteractable() && OnHoverSound != null)
			_AudioSource.PlayOneShot(OnHoverSound);
	}

	public void OnPointerExit(PointerEventData ped)
	{
		if (_Button.IsInteractable() && OffHoverSound != null)
			_AudioSource.PlayOneShot(OffHoverSound);
	}

	public void OnPointerDown(PointerEventData ped)
	{
		if (_Button.IsInteractable() && ClickSound != null)
			_AudioSource.PlayOneShot(ClickSound);
	}
}
