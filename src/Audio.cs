using UnityEngine;
/// <summary>
/// Plays the sound effects by clip name.
/// </summary>
public class Audio : MonoBehaviour
{
	public static Audio instance;
	public AudioClip[] clips;
	AudioSource source;

	void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
	}

	public void playSound(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i].name == name)
				source.PlayOneShot(clips[i]);
		}
	}
}
