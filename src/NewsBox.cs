using UnityEngine;
using UnityEngine.UI;

public class NewsBox : MonoBehaviour {

    public Text newsTitle;
    public Text newsFullText;

    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void CheckForNews () {

    }
}
