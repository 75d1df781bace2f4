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

		// Convert.ToInt32 throws on non-digit text or a value beyond int range. The length check
		// does not prevent this.
		int pin = System.Convert.ToInt32(pin_txt.text);

		CompetitionManager.instance.joinCompetition(pin, nick_txt.text);


	}

	
}
