/*
 * Plays the game's sound effects as one-shots on a single AudioSource, with a static instance that
 * the first Awake claims. Start restores the volume from GameInventory, where
 * SaveAudioVolumeStatus writes it as invariant-culture text, so a volume saved in one scene is
 * applied when the next scene starts.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One per scene; plays the game's clips through one AudioSource. The volume is carried to the next scene in
/// GameInventory under "AudioVolume".
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioSource audioSource;
	
	// Index 0 is the pop of a single tile; the last clip serves every longer chain.
	public List<AudioClip> popSounds = new List<AudioClip>();
	public AudioClip bombSound;
	public AudioClip laserSound;
	public AudioClip timerSound;
	public AudioClip diamondSound;
	public AudioClip questCompleteSound;
	public AudioClip levelCompleteSound;
	
	public AudioMixerSnapshot inGameSnapshot;
	
	private static AudioManager am_instance;
	
	public static AudioManager instance
	{
		get{return am_instance;}
	}
	
	void Awake ()
	{
		if(am_instance != null)
		{
			// A later copy destroys its own GameObject; returning leaves the first instance
			// registered.
			if(am_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			am_instance = this;
		}
	}
	
	void Start ()
	{
		if(GameInventory.instance.HasValue("AudioVolume"))
		{
			// The value was written with the invariant culture, so text such as "0.5" parses the
			// same under any locale.
			audioSource.volume = float.Parse(GameInventory.instance.GetValue("AudioVolume"), CultureInfo.InvariantCulture);
		}
	}
	
	public void SaveAudioVolumeStatus()
	{
		GameInventory.instance.SetValue("AudioVolume", audioSource.volume.ToString(CultureInfo.InvariantCulture));
	}
	
	public void SwitchToInGameSnapshot()
	{
		inGameSnapshot.TransitionTo(0.5f);
	}
	
	public void PlayPopSound(int chainLength)
	{
		// Chain length is 1-based: with three clips, a chain of 2 plays index 1 and a chain of 5
		// falls back to index 2.
		if(chainLength <= popSounds.Count)
		{
			audioSource.PlayOneShot(popSounds[chainLength - 1]);
		}
		else
		{
			audioSource.PlayOneShot(popSounds[popSounds.Count - 1]);
		}
	}
	
	public void PlayBombSound()
	{
		audioSource.PlayOneShot(bombSound);
	}
	
	public void PlayLaserSound()
	{
		audioSource.PlayOneShot(laserSound);
	}
	
	public void PlayTimerSound()
	{
		audioSource.PlayOneShot(timerSound);
	}
	
	public void PlayDiamondSound()
	{
		audioSource.PlayOneShot(diamondSound);
	}
	
	public void PlayQuestCompleteSound()
	{
		audioSource.PlayOneShot(questCompleteSound);
	}
	
	public void PlayLevelCompleteSound()
	{
		audioSource.PlayOneShot(levelCompleteSound);
	}
}
