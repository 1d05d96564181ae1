// Stand-in for the Unity engine (not Unity's code): sound sources and mixer snapshots record what would be heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		internal readonly List<AudioClip> OneShots = new List<AudioClip>();

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { OneShots.Add(clip); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
	}

	public class AudioMixer : Object
	{
		internal AudioMixerSnapshot Snapshot;

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			Snapshot = snapshots[0];
		}
	}
}
