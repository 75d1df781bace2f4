/*
 * Joins and leaves a competition and posts scores to it through form posts, keeping the joined
 * competition and contestant ids in PlayerPrefs. Each action builds its form through Form and runs
 * Send as a coroutine. Send adds the api-key header, shows the loader and any failure unless
 * silent, and hands the parsed JSON answer to a callback that stores ids or switches the view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Talks to the competition web service and shows each outcome through the scene's
/// CompetitionViewManager. Which competition the player has joined is kept in PlayerPrefs.
/// </summary>
public class CompetitionManager : MonoBehaviour
{
    /// <summary>
    /// The screens CompetitionViewManager switches between; each kind of join answer maps to one of
    /// them.
    /// </summary>
    public enum ViewStates { Default, EnterData, Error, WrongPin, JoinSuccess, HasJoined, AlreadyJoined }

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static CompetitionManager instance;

    const string PREFS_COMPETITION = "COMPETITION_ID";
    const string PREFS_CONTESTANT = "COMPETITION_CONTESTANT_ID";

    [SerializeField] CompetitionViewManager viewManager;

    public string description;

    /// <summary>The service's base address: the setting COMPETITION_URL.</summary>
    public string baseUrl = "http://127.0.0.1:5080/";

    public string ApiKey = "";

    void Awake()
    {
        instance = this;
        // Environment variables, when set, replace the serialized values; an unset variable keeps
        // the inspector's value.
        baseUrl = Environment.GetEnvironmentVariable("COMPETITION_URL") ?? baseUrl;
        ApiKey = Environment.GetEnvironmentVariable("COMPETITION_API_KEY") ?? ApiKey;
    }

    public string getUrl(string path)
    {
        // All trailing slashes are dropped and one is put back, so a base of "svc/" or "svc//"
        // with path "join" both give "svc/join".
        return baseUrl.TrimEnd('/') + "/" + path;
    }

    bool hasJoined
    {
        get { return PlayerPrefs.HasKey(PREFS_CONTESTANT); }
    }

    public void checkIfJoined()
    {
        if (hasJoined)
            viewManager.updateStatus("COMPETITION", "You take part in the competition. " + description, ViewStates.HasJoined);
        else
            viewManager.SetScreens(ViewStates.EnterData);
    }

    public void joinCompetition(int pin, string nickname)
    {
        WWWForm form = Form();
        form.AddField("pin", pin);
        form.AddField("nickname", nickname);
        StartCoroutine(Send("join", form, data =>
        {
            if (data.success)
            {
                PlayerPrefs.SetInt(PREFS_COMPETITION, data.competition_id);
                PlayerPrefs.SetInt(PREFS_CONTESTANT, data.contestant_id);
                viewManager.updateStatus("WELCOME " + nickname, "You have joined the competition.", ViewStates.JoinSuccess);
            }
            else if (data.message == "wrong pin")
                viewManager.updateStatus("WRONG PIN", "No competition has that PIN.", ViewStates.WrongPin);
            else if (data.message == "already joined")
                viewManager.updateStatus("ALREADY JOINED", "That nickname has joined already.", ViewStates.AlreadyJoined);
            else
                viewManager.updateStatus("ERROR", data.message, ViewStates.Error);
        }));
    }

    /// <summary>silent: leave without the loader or an error showing; otherwise the competition
    /// view closes once the service has answered.</summary>
    public void leaveCompetition(bool silent)
    {
        WWWForm form = Form();
        // The id is read before the keys are deleted, since GetInt would otherwise return its
        // default of 0. The keys go before the post, so the player counts as not joined whatever
        // the service answers.
        form.AddField("contestant_id", PlayerPrefs.GetInt(PREFS_CONTESTANT));
        PlayerPrefs.DeleteKey(PREFS_CONTESTANT);
        PlayerPrefs.DeleteKey(PREFS_COMPETITION);
        StartCoroutine(Send("leave", form, data =>
        {
            if (!silent)
                viewManager.SetScreens(ViewStates.Default);
        }, silent));
    }

    public void saveScore(string levelID, int score)
    {
        // Scores are posted only while a contestant id is stored; the post is silent and its
        // answer is ignored.
        if (!hasJoined)
            return;
        WWWForm form = Form();
        form.AddField("competition_id", PlayerPrefs.GetInt(PREFS_COMPETITION));
        form.AddField("contestant_id", PlayerPrefs.GetInt(PREFS_CONTESTANT));
        form.AddField("level_id", levelID);
        form.AddField("score", score);
        StartCoroutine(Send("score", form, data => { }, true));
    }

    WWWForm Form()
    {
        WWWForm form = new WWWForm();
        // Every request carries the game id, so ParseManager.instance must be set before any call.
        form.AddField("parse_game_id", ParseManager.instance.gameId);
        return form;
    }

    /// <summary>Posts the form and reads the answer into ContestantData; a service that can't be
    /// reached or refuses shows the error state unless silent.</summary>
    IEnumerator Send(string path, WWWForm form, Action<ContestantData> onAnswer, bool silent = false)
    {
        if (!silent)
            viewManager.ShowLoader();
        using UnityWebRequest request = UnityWebRequest.Post(getUrl(path), form);
        request.SetRequestHeader("api-key", ApiKey);
        yield return request.Send();

        // A network error or an HTTP status of 400 or more ends the coroutine without calling
        // onAnswer, so stored ids stay as they were.
        if (request.isError || request.responseCode >= 400)
        {
            Debug.Log("Competition request failed: " + request.error);
            if (!silent)
                viewManager.updateStatus("ERROR", "The competition could not be reached.", ViewStates.Error);
            yield break;
        }
        onAnswer(JsonUtility.FromJson<ContestantData>(request.downloadHandler.text));
    }
}
