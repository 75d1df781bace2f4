/*
 * Shows a competition entry button only when a server reports active competitions. Start wires the
 * click handler, picks the game id from ParseManager or from a serialized fallback when login is
 * off, hides the button and starts a coroutine. The coroutine posts that id to
 * CompetitionManager's URL with an api-key header. If the JSON reply says competitions are active,
 * it stores the description on CompetitionManager and reveals the button. Clicking hands off to
 * CompetitionManager.checkIfJoined.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;


using SimpleJSON;



public class CompetitionButton : MonoBehaviour
{
    [SerializeField] Button competeMenuButton = null;
    [SerializeField] string no_login_parse_id = null;

    string parse_game_id;

    [SerializeField] bool isLoginAvailable=true;

    // Start is called before the first frame update
    void Start()
    {
        
        competeMenuButton.onClick.AddListener(onCompeteButtonClicked);

        if (isLoginAvailable)
        {
            parse_game_id = ParseManager.instance.gameId;
        }else
        {
            parse_game_id = no_login_parse_id;
        }

        // The button stays hidden unless the reply confirms a competition, so a request error or
        // an inactive reply leaves it off.
        competeMenuButton.gameObject.SetActive(false);

        StartCoroutine(checkForCompetition());

    }



    IEnumerator checkForCompetition()
    {

        print("CheckForCompetition called");

        string url = CompetitionManager.instance.getUrl(string.Empty);

        string api_key = CompetitionManager.instance.ApiKey;

        WWWForm form = new WWWForm();
        form.AddField("parse_game_id", parse_game_id);

        using UnityEngine.Networking.UnityWebRequest unityWebRequest = UnityEngine.Networking.UnityWebRequest.Post(url, form);

        unityWebRequest.SetRequestHeader("api-key", api_key);

        yield return unityWebRequest.Send();

        if (unityWebRequest.isError)
        {
            print(unityWebRequest.error);
            // On a request error, the coroutine logs it and stops here, so nothing is parsed and
            // the button stays hidden.
            yield break;
        }

        print(unityWebRequest.downloadHandler.text);

        var response = JSON.Parse(unityWebRequest.downloadHandler.text);

        bool competitions_active = response["data"]["competitions_active"].AsBool;

        if (competitions_active)
        {
            // The description is set before the button is shown, so CompetitionManager already
            // holds it by the time the player can click.
            CompetitionManager.instance.description=response["data"]["description"];
            competeMenuButton.gameObject.SetActive(true);
        }
    }


    void onCompeteButtonClicked()
    {
        CompetitionManager.instance.checkIfJoined();
    }





}

[System.Serializable]
public class CompetitionData
{
    public Dictionary<string, string> data;
    public bool success;
    public string message;
}
