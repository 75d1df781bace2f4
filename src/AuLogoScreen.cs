/*
 * Shows a logo canvas in build scene 1, holds it for timeOnScreen seconds or until a mouse click,
 * then fades it out and destroys its object; in scene 0 it asks for scene 1 instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AuLogoScreen : MonoBehaviour {

	CanvasGroup cGroup;
	bool skip;

	/// <summary>
	/// -.5 means the timer has not started; the first Update in scene 1 replaces it with Time.time.
	/// </summary>
	float timeStart = -.5f;
	public float timeOnScreen = 2;

	// Use this for initialization
	void Awake () {
		if (SceneManager.GetActiveScene ().buildIndex == 0) {
			SceneManager.LoadScene (1);
		}

		if (SceneManager.GetActiveScene ().buildIndex == 1) {
			GetComponent<Canvas> ().enabled = true;
			cGroup = GetComponent<CanvasGroup> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (SceneManager.GetActiveScene ().buildIndex == 1) {
		
			if (cGroup.alpha > 0) {
				if (Input.GetMouseButtonDown (0)) {
					skip = true;
				}
			}

			if (Time.renderedFrameCount < 0) {
				return;
			}

			if (timeStart == -.5f) {
				timeStart = Time.time;
			}

			if (skip || timeStart + timeOnScreen - Time.time <= 0) {
				cGroup.blocksRaycasts = false;
				// Alpha drops by one unit per second, so a fully opaque canvas clears in about a
				// second.
				cGroup.alpha -= Time.deltaTime;
				if (cGroup.alpha <= 0) {
					Destroy (gameObject);
				}
			}
		}
	}
}
