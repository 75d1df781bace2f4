/*
 * Holds serialized status and join view references; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompetitionMenuView : MonoBehaviour {

	[SerializeField] StatusView status;

	[SerializeField] JoinView join;

	// Use this for initialization
	void Start () {

	}
	
}
