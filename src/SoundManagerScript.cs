using UnityEngine;

/// <summary>
/// Plays the sound effects by the name of their clip; each sound is an AudioSource set in the
/// inspector.
/// </summary>
public class SoundManagerScript : MonoBehaviour {

	public AudioSource[] sounds;

	public void PlaySound(string sound, bool loop){
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds [i].clip.name == sound) {
				sounds [i].loop = loop;
				sounds [i].Play ();
			}
		}
	}

	public void VolumeControl(string sound, float volume){
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds [i].clip.name == sound) {
				sounds [i].volume = volume;
			}
		}
	}
}
