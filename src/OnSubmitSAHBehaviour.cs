/*
 * When Submit is pressed without Space held, clicks the target button, unless a different alert
 * screen is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnSubmitSAHBehaviour : MonoBehaviour {
	public Button target;
	void Update() {
		if (gameObject.activeInHierarchy && !Input.GetKey(KeyCode.Space) && Input.GetButtonDown("Submit")) {
			if (LoginManager.instance.guiElements.alertScreen.activeSelf && LoginManager.instance.guiElements.alertScreen != this.gameObject) return;
			target.onClick.Invoke();
		}
	}
}
