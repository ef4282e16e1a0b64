// Stand-in for Unity's UI components (UnityEngine.UI): plain state, no events and no drawing;
// the host example calls the handlers that the scene's buttons, toggles and sliders would.
using System;

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}

	public class Toggle : Behaviour {
		public bool isOn;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class Scrollbar : Behaviour {
		float position;
		public int numberOfSteps;

		// kept within 0..1
		public float value {
			get { return position; }
			set { position = Math.Clamp (value, 0f, 1f); }
		}
	}
}
