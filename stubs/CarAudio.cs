// Stand-in for the car's engine sound (UnityStandardAssets.Vehicles.Car.CarAudio): plays nothing,
// keeps whether the sound plays.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car {

	public class CarAudio : MonoBehaviour {
		public bool playing;

		public void PauseSound () {
			playing = false;
		}

		public void PlaySound () {
			playing = true;
		}
	}
}
