/*
 * Contract for building one highscore row under a parent transform.
 */
using UnityEngine;

public interface IParseHighscoreEntry
{
    GameObject CreateEntry(long rank, string user, long score, Transform target, bool currentUser);
}
