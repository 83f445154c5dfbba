/*
 * Singleton that plays clips by index from clips, using two AudioSources: one for one-shot effects
 * and one for a single pitched clip.
 */
using UnityEngine;

public class sound : MonoBehaviour
{
	public AudioClip[] clips;

	public AudioSource audioplay;

	public AudioSource audiopitch;

	private static sound _ins;

	public static sound Instance
	{
		get
		{
			if (_ins == null)
			{
				_ins = (sound)FindObjectOfType(typeof(sound));
			}
			return _ins;
		}
	}

	private void Awake()
	{
		if (_ins == null)
		{
			_ins = this;
		}
	}

	public void playatplace(int val, Vector3 place)
	{
		// Volume falls off with distance from this object: a sound 10 units away plays at 0.5.
		float volume = 5f / Vector3.Distance(transform.position, place);
		audioplay.PlayOneShot(clips[val], volume);
	}

	public void playwithpitch(int val, Vector3 place, float curpitch)
	{
		// curpitch is a percentage change, so 20 gives pitch 1.2.
		curpitch = 1f + curpitch / 100f;
		float volume = 10f / Vector3.Distance(transform.position, place);
		audiopitch.volume = volume;
		audiopitch.pitch = curpitch;
		audiopitch.clip = clips[val];
		audiopitch.Play();
	}

	public void play(int val)
	{
		audioplay.volume = 1f;
		audioplay.PlayOneShot(clips[val]);
	}
}
