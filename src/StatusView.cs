/*
 * Fills the competition status panel's header, description and button labels for a view state. It
 * also routes the panel's two buttons. After a successful state the main button closes the UI;
 * otherwise it reopens the join form. The leave button either asks CompetitionManager to leave or
 * just closes the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusView : MonoBehaviour {

	public Text headertxt;
	public Text statustxt;
	[SerializeField] Button statusbutton;
	[SerializeField] Button leavebutton;
	public Text statusbuttontext;
	public Text leavebuttontext;

	[SerializeField] GameObject view;
	[SerializeField] CompetitionViewManager viewmanager;

	/// <summary>
	/// canleave decides what the leave button does and success decides what the main button does.
	/// Only updateStatus sets them to true.
	/// </summary>
	bool canleave = false;
	bool success = false;

	// Use this for initialization
	void Start () {
		statusbutton.onClick.AddListener(onButtonClicked);
		leavebutton.onClick.AddListener(onLeaveButton);
	}

	public void setVisibility(bool visible){
		view.SetActive (visible);
	}

	public void updateStatus(string header, string description, CompetitionManager.ViewStates state){
		Debug.Log("Header: " + header + " Desc: " + description);
		headertxt.text = header;
		statustxt.text = description;
		string btntxt = "MAIN MENU";
		string lbtxt = "CANCEL";
		// Defaults: the leave Button component is disabled and leaving is off. Any state not
		// matched below keeps these defaults, and success keeps its previous value.
		leavebutton.enabled = false;
		canleave = false;
	
		if(state == CompetitionManager.ViewStates.JoinSuccess){
			success = true;
			leavebutton.enabled = true;
			lbtxt = "LEAVE COMPETITON";
			canleave = true;
		}

		if(state == CompetitionManager.ViewStates.HasJoined){
			success = true;
			leavebutton.enabled = true;
			lbtxt = "LEAVE COMPETITON";
			canleave = true;
		}

		if(state == CompetitionManager.ViewStates.AlreadyJoined){
			success = true;
			leavebutton.enabled = true;
			btntxt = "MAIN MENU";
			lbtxt = "LEAVE COMPETITON";
			canleave = true;
		}

		// Error and WrongPin re-enable the leave button, but only as a cancel that hides the UI,
		// because canleave stays false.
		if(state == CompetitionManager.ViewStates.Error){
			btntxt = "TRY AGAIN";
			lbtxt = "CANCEL";
			success = false;
			canleave = false;
			leavebutton.enabled = true;
		}

		if(state == CompetitionManager.ViewStates.WrongPin){
			btntxt = "TRY AGAIN";
			lbtxt = "CANCEL";
			success = false;
			canleave = false;
			leavebutton.enabled = true;
		}



		headertxt.text = header;
		statustxt.text = description;
		statusbuttontext.supportRichText = true;
		statusbuttontext.text = btntxt;
		leavebuttontext.text = lbtxt;
	}

	void onLeaveButton(){
		Debug.Log ("Leavebutton pressed");

		if (canleave) {
			CompetitionManager.instance.leaveCompetition(false);
			// The button is disabled after a press until the next updateStatus turns it on again.
			leavebutton.enabled = false;
		} else {
			viewmanager.SetScreens(CompetitionManager.ViewStates.Default);
			leavebutton.enabled = false;
		}


	}

	/// <summary>
	/// After success the main button closes the UI; after a failure it reopens the join form for
	/// another attempt.
	/// </summary>
	void onButtonClicked(){
		if (success) {
			viewmanager.SetScreens(CompetitionManager.ViewStates.Default);
		} else {
			viewmanager.SetScreens(CompetitionManager.ViewStates.EnterData);
		}
	}
	

}
