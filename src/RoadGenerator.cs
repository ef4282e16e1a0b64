using UnityEngine;

public class RoadGenerator : MonoBehaviour {

	public Transform markerPrefab;
	public Transform startPoint;
	public int markersCount;
	public float markerStep;
	public float maxShift;

	//lays the stage's road markers: one each markerStep ahead, each shifted sideways from the one before
	public void generateMarkers(){
		Vector3 markerPosition = startPoint.position;
		for (int i = 0; i < markersCount; i++) {
			markerPosition.z += markerStep;
			markerPosition.x += Random.Range (-maxShift, maxShift);
			Instantiate (markerPrefab, markerPosition, Quaternion.identity);
		}
	}
}
