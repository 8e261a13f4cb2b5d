// Stand-in for Unity's audio mixer: a snapshot logs the transition it would make.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public AudioMixerSnapshot(string name)
		{
			this.name = name;
		}

		public void TransitionTo(float timeToReach)
		{
			Debug.Log("AudioMixer transition to " + name);
		}
	}
}
