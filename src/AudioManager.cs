using UnityEngine;

/// <summary>
/// The music and sounds of the home screen and the run, each on an AudioSource of this object; they
/// start as the settings left them.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	public bool isMusicEnable = true;
	public bool isSoundEnable = true;

	AudioSource music;
	AudioSource sound;

	void Awake()
	{
		instance = this;
		isMusicEnable = UISettingContainer_0.CheckMusic();
		isSoundEnable = UISettingContainer_0.CheckSound();
		music = gameObject.AddComponent<AudioSource>();
		sound = gameObject.AddComponent<AudioSource>();
	}

	public void PlayCity()
	{
		PlayMusic(GameAttribute.instance.CurrentScene == SceneType.tHutong ? "hutong" : "city", 1);
	}

	public void PlayMusic(string name, float volume)
	{
		music.clip = name;
		StartMusic();
	}

	public void StartMusic()
	{
		if (isMusicEnable && music.clip != null)
		{
			music.Play();
			Debug.Log("Music " + music.clip);
		}
	}

	public void StopMusic()
	{
		music.Stop();
	}

	public void ToggleMusic(bool on)
	{
		if (on)
		{
			StartMusic();
		}
		else
		{
			StopMusic();
		}
	}

	public void PlaySound(string name, float volume, int priority, bool loop)
	{
		if (isSoundEnable)
		{
			sound.clip = name;
			sound.Play();
			Debug.Log("Sound " + name);
		}
	}

	public void StopSound()
	{
		sound.Stop();
	}
}
