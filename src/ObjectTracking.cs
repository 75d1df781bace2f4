/*
 * Reports each click of this object's Button to analytics under the game object's name.
 */
using UnityEngine;

public class ObjectTracking : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            TrackButton();
        });
    }
    
    public void TrackButton()
    {
        QMAnalytics.ButtonClicked(gameObject.name);
    }
}
