/*
 * Manages the enrollment form and copies its fields into MetaGame's player data. Start makes the
 * two gender toggles mirror each other. It also wires the sign button to raise OnFormSigned and
 * then leave edit mode. EnterEditForm disables the form's BoxCollider and shows the sign button.
 * ExitEditForm reverses both and stores the first name, last name, next of kin and gender.
 */
using UnityEngine;

using UnityEngine.UI;

public class Registration : MonoBehaviourSingleton<Registration>
{
	[SerializeField] private InputField _FirstNameField = null;
	[SerializeField] private InputField _LastNameField = null;
	[SerializeField] private Toggle _MaleToggle = null;
	[SerializeField] private Toggle _FemaleToggle = null;
	[SerializeField] private InputField _NextOfKinField = null;
	[SerializeField] private GameObject _EnrollmentForm = null;
	[SerializeField] private Button _SignAndTurnInButton = null;

	public delegate void OnFormSignedDelegate();
	public OnFormSignedDelegate OnFormSigned;

	/// <summary>
	/// Set while one toggle's handler changes the other, so the second handler does not push the
	/// change back.
	/// </summary>
	private bool _IgnoreValueChange;

	void Start()
	{
		_MaleToggle.onValueChanged.AddListener((bool newVal) =>
		{
			if (!_IgnoreValueChange)
			{
				_IgnoreValueChange = true;
				// For example, turning Male on sets Female off, and turning Male off sets Female
				// on. After any user change the two are opposite.
				_FemaleToggle.isOn = !newVal;
				_IgnoreValueChange = false;
			}
		});

		_FemaleToggle.onValueChanged.AddListener((bool newVal) =>
		{
			if (!_IgnoreValueChange)
			{
				_IgnoreValueChange = true;
				_MaleToggle.isOn = !newVal;
				_IgnoreValueChange = false;
			}
		});

		_SignAndTurnInButton.onClick.AddListener(() =>
		{
			// Subscribers run before ExitEditForm, so MetaGame still holds the previous field
			// values while they execute.
			if (OnFormSigned != null)
				OnFormSigned();

			ExitEditForm();
		});
	}

	public void EnableForm()
	{
		_EnrollmentForm.gameObject.SetActive(true);
	}

	public void DisableForm()
	{
		_EnrollmentForm.gameObject.SetActive(false);
	}

	void EscapeKeyHandler()
	{
		ExitEditForm();
	}

	public void EnterEditForm()
	{
		_EnrollmentForm.GetComponent<BoxCollider>().enabled = false;
		_SignAndTurnInButton.gameObject.SetActive(true);
	}

	public void ExitEditForm()
	{
		_SignAndTurnInButton.gameObject.SetActive(false);
		_EnrollmentForm.GetComponent<BoxCollider>().enabled = true;

		MetaGame.Instance.PlayerFirstName = _FirstNameField.text;
		MetaGame.Instance.PlayerLastName = _LastNameField.text;
		MetaGame.Instance.PlayerNextOfKin = _NextOfKinField.text;
		// Gender becomes Female whenever Male is off, including when neither toggle has been set.
		MetaGame.Instance.PlayerGender = _MaleToggle.isOn ? MetaGame.Gender.Male : MetaGame.Gender.Female;
	}
}
