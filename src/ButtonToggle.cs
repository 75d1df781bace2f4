using UnityEngine;
using UnityEngine.UI;

public class ButtonToggle : MonoBehaviour {
	public Button[] toggleButtonsArray = new Button[3];
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Re-enables every listed button and then activates the target menu. Every entry in the array
	/// must be assigned.
	/// </summary>
	public void ToggleActive (GameObject target){
		for (int i = 0; i < toggleButtonsArray.Length; i++) {
			toggleButtonsArray [i].GetComponent<Button> ().interactable = true;
		}
		QuantumMoves.MainMenu.ActivateMenu (target);
	}


}
