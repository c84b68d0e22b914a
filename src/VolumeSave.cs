/*
 * Saves music and sound volume in PlayerPrefs from UI sliders and toggles and applies the saved
 * values to audio sources. Turning a toggle off stores the slider value under a Last* key and
 * zeroes the slider; turning it on restores that value. Start calls, by name, whichever loading
 * method the invoked field holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSave : MonoBehaviour {
	public AudioSource BGM;
	public AudioSource buton;
	public AudioSource cancel;
	public AudioSource scanSuccess;
	public AudioSource scanFail;
	public Slider buttoncancelSlider;
	public Slider BGMSlider; 
	public Toggle buttoncancelToggle;
	public Toggle BGMToggle;
	public string invoked;

	// Use this for initialization
	void Start () {

		// invoked must name a method on this component, for example LoadVolume or LoadVolumeStart.
		Invoke (invoked, 0f);
	}
	

	void Update () {

	}

	public void VolumeChanged () {
		
		// Both volumes are written on every call, whichever slider moved.
		PlayerPrefs.SetFloat ("SoundVolume", buttoncancelSlider.value);
		PlayerPrefs.SetFloat ("MusicVolume", BGMSlider.value);
		print(PlayerPrefs.GetFloat ("MusicVolume"));
		print(PlayerPrefs.GetFloat ("SoundVolume"));

	}

	public void VolumeToggledBGM () {

		if (BGMToggle.isOn) {

			PlayerPrefs.SetInt ("bgmIsOn", 1);
			// Falls back to full volume 1 when nothing was stored before.
			BGMSlider.value = PlayerPrefs.GetFloat ("LastMusicVolume", 1f);
			PlayerPrefs.SetFloat ("MusicVolume", BGMSlider.value);
		}
		else if (BGMToggle.isOn == false) {

			// Stored before zeroing so switching back on restores it: slider at 0.6 stores 0.6,
			// then drops to 0.
			PlayerPrefs.SetFloat ("LastMusicVolume", BGMSlider.value); 



			BGMSlider.value = 0;

			PlayerPrefs.SetInt ("bgmIsOn", 0);
		
		}



	}

	public void VolumeToggledSound() {
		
		if (buttoncancelToggle.isOn) {
			

			PlayerPrefs.SetInt ("soundIsOn", 1);
			buttoncancelSlider.value = PlayerPrefs.GetFloat ("LastSoundVolume", 1f);
			PlayerPrefs.SetFloat ("SoundVolume", buttoncancelSlider.value);

		} 
		else if (buttoncancelToggle.isOn == false) {

			PlayerPrefs.SetFloat ("LastSoundVolume", buttoncancelSlider.value);
			buttoncancelSlider.value = 0;
			PlayerPrefs.SetInt ("soundIsOn", 0);
		
		}
			
	}



		
	public void LoadVolumeStart () {

		// Setting a slider or toggle fires its handler, which saves the scene's values: read what
		// was saved first and put it back at the end.
		float music = PlayerPrefs.GetFloat ("MusicVolume", 1f), sound = PlayerPrefs.GetFloat ("SoundVolume", 1f);
		float lastMusic = PlayerPrefs.GetFloat ("LastMusicVolume", 1f), lastSound = PlayerPrefs.GetFloat ("LastSoundVolume", 1f);
		// With no stored flag, music counts as on.
		if (PlayerPrefs.GetInt ("bgmIsOn", 1) == 1) {

			BGMToggle.isOn = true;
			BGMSlider.value = music;
			PlayerPrefs.SetInt ("bgmIsOn", 1);




		} else {

			BGMToggle.isOn = false;
			BGMSlider.value = 0;
	

		}



		if (PlayerPrefs.GetInt ("soundIsOn", 1) == 1) {


			buttoncancelToggle.isOn = true;
			buttoncancelSlider.value = sound;
			PlayerPrefs.SetInt ("soundIsOn", 1);


		} else {

			buttoncancelToggle.isOn = false;
			buttoncancelSlider.value = 0;
			


		}
		PlayerPrefs.SetFloat ("MusicVolume", music);
		PlayerPrefs.SetFloat ("SoundVolume", sound);
		PlayerPrefs.SetFloat ("LastMusicVolume", lastMusic);
		PlayerPrefs.SetFloat ("LastSoundVolume", lastSound);



	}


	public void LoadVolume () {
		// A missing flag counts as on; when off the source is muted without touching the stored
		// volume.
		if (PlayerPrefs.GetInt ("bgmIsOn", 1) == 1) {



			BGM.volume = PlayerPrefs.GetFloat ("MusicVolume", 1f);
		


		} else {

			BGM.volume = 0f;


		}



		if (PlayerPrefs.GetInt ("soundIsOn", 1) == 1) {


			buton.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);
			cancel.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);
			scanSuccess.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);
			scanFail.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);

		} else {

			buton.volume = 0f;
			cancel.volume = 0f;
			scanSuccess.volume = 0f;
			scanFail.volume = 0f;


		}




	}

	/// <summary>
	/// Same as LoadVolume but sets only the button and cancel sounds, so scanSuccess and scanFail
	/// are not needed in game.
	/// </summary>
	public void LoadVolumeInGame () {
		if (PlayerPrefs.GetInt ("bgmIsOn", 1) == 1) {



			BGM.volume = PlayerPrefs.GetFloat ("MusicVolume", 1f);



		} else {

			BGM.volume = 0f;


		}



		if (PlayerPrefs.GetInt ("soundIsOn", 1) == 1) {


			buton.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);
			cancel.volume = PlayerPrefs.GetFloat ("SoundVolume", 1f);


		} else {

			buton.volume = 0f;
			cancel.volume = 0f;


		}




	}

} 
