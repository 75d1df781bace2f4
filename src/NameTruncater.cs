/*
 * Each frame, shortens a name longer than textLength + 3 characters to textLength characters
 * followed by three dots.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class NameTruncater : MonoBehaviour {

    public int textLength;
    public Text namefield;

    void Start () {

	}
	
	void Update () {
        if (namefield.text.Length > textLength + 3) {
            namefield.text = namefield.text.Substring(0, textLength)+"...";
        }
	}
}
