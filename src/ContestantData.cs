/*
 * Serializable record: competition and contestant ids, success flag, message.
 */
using UnityEngine;

[System.Serializable]
public class ContestantData {

	public int competition_id;
	public int contestant_id;
	public bool success;
	public string message;

}
