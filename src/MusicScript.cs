using UnityEngine;
using UnityEngine.UI;

public class MusicScript : MonoBehaviour {

	public AudioSource music;
	public Slider volumeSlider;

	//sets the menu music's volume from the music-volume slider
	public void SetVolume(){
		music.volume = volumeSlider.value;
	}
}
