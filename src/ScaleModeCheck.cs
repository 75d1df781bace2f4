/*
 * Forces this object's CanvasScaler to scale the UI with screen size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleModeCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
	}
}
