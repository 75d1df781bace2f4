/*
 * Shows one panel of the more menu at a time. The panel that matches the target is shown with its
 * button disabled; every other panel is hidden with its button enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreMenuController : MonoBehaviour {

	public MorePanel[] panels;

	public void ActivatePanel(GameObject target) {
	    for (int i = 0; i < panels.Length; i++) {
	        panels[i].SetActive(panels[i].panel == target);
	    }
	}

	[System.Serializable]
    public class MorePanel
    {
        public Button button;
        public GameObject panel;

        public void SetActive(bool activate) {
            button.interactable = !activate;
            panel.SetActive(activate);
        }
    }
}
