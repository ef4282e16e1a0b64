// Stand-in for the interstitial-ad service (AdScript): shows no ad, logs that one was asked for.
using UnityEngine;

public class AdScript : MonoBehaviour {
	public void ShowInt () {
		Debug.Log ("Interstitial ad asked for (stand-in: no ad shown).");
	}
}
