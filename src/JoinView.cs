using UnityEngine;
using UnityEngine.UI;

public class JoinView : MonoBehaviour {

	[SerializeField] Text pin_txt;
	[SerializeField] Text nick_txt;
	public Text description_txt;

	[SerializeField] GameObject view;

	[SerializeField] Button sendbutton;

	// Use this for initialization
	void Start () {
		sendbutton.onClick.AddListener(onSendbuttonClicked);
	}

	public void setVisibility(bool visible){
		view.SetActive (visible);
	}

	/// <summary>
	/// Input is ignored when the nickname is empty or the PIN is shorter than four characters.
	/// </summary>
	void onSendbuttonClicked(){
		if (nick_txt.text.Length == 0) {
			return;		
		}

		if (pin_txt.text.Length < 4) {
			return;
		}

		// A PIN that is not a number, or beyond int range, is ignored as well.
		int pin;
		if (!int.TryParse(pin_txt.text, out pin)) {
			return;
		}

		CompetitionManager.instance.joinCompetition(pin, nick_txt.text);


	}

	
}
