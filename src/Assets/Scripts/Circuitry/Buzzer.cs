/*
 * Passes input 0 through and keeps a looping sound playing while that input is true.
 */
using UnityEngine;

public class Buzzer : CircuitElement
{
	private AudioSource _AudioSource;

	protected override void Awake()
	{
		base.Awake();
		_AudioSource = GetComponent<AudioSource>();
	}

	internal override void ComputeOutput()
	{
		OutputState = GetInput(0);
		// With no AudioSource it still passes the state on, but makes no sound.
		if (_AudioSource == null)
			return;

		if (OutputState && !_AudioSource.isPlaying)
		{
			_AudioSource.loop = true;
			_AudioSource.Play();
		}
		else if (!OutputState && _AudioSource.isPlaying)
		{
			_AudioSource.Stop();
		}
	}
}
