/*
 * Switches the competition UI between a hidden state, a status panel and a join form, based on a
 * CompetitionManager.ViewStates value. updateStatus passes the texts to the status panel and then
 * calls SetScreens. The loader that ShowLoader turns on stays visible until the next SetScreens
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompetitionViewManager : MonoBehaviour {

	[SerializeField] StatusView status;

	[SerializeField] JoinView join;

	[SerializeField] GameObject loader;
	[SerializeField] Canvas CompetitionCanvas;
	[SerializeField] CanvasGroup canvasgroup;

	// Use this for initialization
	void Start () {
		
	}

	public void ShowLoader(){
		loader.SetActive(true);
	}

	public void updateStatus(string header, string description, CompetitionManager.ViewStates response){
		status.updateStatus (header, description, response);
		SetScreens(response);
	}

	public void SetScreens(CompetitionManager.ViewStates response){
		// Every state hides the loader, even one that matches no branch below.
		loader.SetActive(false);
		
		// Default disables the canvas and stops the group blocking raycasts, so input passes to
		// whatever lies underneath.
		if(response == CompetitionManager.ViewStates.Default){
			CompetitionCanvas.enabled = false;
			canvasgroup.blocksRaycasts = false;
			status.setVisibility (false);
			join.setVisibility (false);
		}

		// Error, WrongPin, JoinSuccess, HasJoined and AlreadyJoined all show only the status
		// panel; its button labels are what tell them apart.
		if(response == CompetitionManager.ViewStates.Error){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (true);
			join.setVisibility (false);
		}

		if(response == CompetitionManager.ViewStates.WrongPin){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (true);
			join.setVisibility (false);
		}
		
		if(response == CompetitionManager.ViewStates.JoinSuccess){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (true);
			join.setVisibility (false);
		}

		if(response == CompetitionManager.ViewStates.HasJoined){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (true);
			join.setVisibility (false);
		}
		
		if(response == CompetitionManager.ViewStates.AlreadyJoined){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (true);
			join.setVisibility (false);
		}
		
		if(response == CompetitionManager.ViewStates.EnterData){
			CompetitionCanvas.enabled = true;
			canvasgroup.blocksRaycasts = true;
			status.setVisibility (false);
			// The join form shows the manager's current description each time it opens.
			join.description_txt.text = CompetitionManager.instance.description;
			join.setVisibility (true);
		}
		
	}
	
}
