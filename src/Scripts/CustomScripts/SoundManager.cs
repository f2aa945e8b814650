/*
 * Plays sounds on the main camera: background music swaps the clip on the camera's existing
 * AudioSource, while battle, win and lose clips each get a new AudioSource added to the camera.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip dayBackgroundClip;
	public AudioClip nightBackgroundClip;
	public AudioClip battleStartClip;
	public AudioClip winClip;
	public AudioClip loseClip;

	void Start() {
	
	}

	#region Private

	private void PlayTempSource(AudioClip clip) {
		AudioSource source = GetAudioSource(clip);
		source.Play();

		// The delayed Destroy removes only this added component once the clip has played, so
		// overlapping one-shots each clean up their own source.
		Destroy(source, source.clip.length);
	}

	private AudioSource GetAudioSource(AudioClip clip) {
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
		
		source.clip = clip;
		source.playOnAwake = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.loop = false;
		source.volume = 0.75f;

		return source;
	}

	#endregion

	#region Public

	public void PlayBackgroundSound(bool isDay) {
		AudioClip clip = null;

		if(isDay) {
			clip = dayBackgroundClip;
		} else {
			clip = nightBackgroundClip;
		}

		// Requires the main camera to already have an AudioSource; replacing its clip restarts
		// background music from the start.
		Camera.main.audio.clip = clip;
		Camera.main.audio.Play();
	}

	public void PlayBattleStartSound() {
		PlayTempSource(battleStartClip);
	}

	public void PlayWinSound() {
		PlayTempSource(winClip);
	}

	public void PlayLoseSound() {
		PlayTempSource(loseClip);
	}

	#endregion
}
