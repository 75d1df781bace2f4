using System.Collections.Generic;
using UnityEngine;
using Parse;

/// <summary>
/// Records the science data: a run for each game start and, for each delivery, a hit holding the
/// level id, the run, the user when one is logged in, and the points buffered during the drag.
/// </summary>
public class ParseManager : MonoBehaviour
{
    public static ParseManager instance;

    /// <summary>The id under which this game's data lives on the server.</summary>
    public string gameId;

    private ParseObject run;
    private List<double[]> hitPoints = new List<double[]>();

    void Awake()
    {
        instance = this;
    }

    public void CreateNewRun()
    {
        run = new ParseObject("Run");
        run["gameId"] = gameId;
        if (ParseUser.CurrentUser != null)
            run["user"] = ParseUser.CurrentUser;
        run.SaveAsync();
    }

    public void BuffHitPoint(double x, double amp, double fidelity, double time)
    {
        hitPoints.Add(new double[] { x, amp, fidelity, time });
    }

    public void FinishHit(string levelID)
    {
        ParseObject hit = new ParseObject("Hit");
        hit["levelId"] = levelID;
        hit["run"] = run;
        if (ParseUser.CurrentUser != null)
            hit["user"] = ParseUser.CurrentUser;
        hit["points"] = hitPoints;
        hit.SaveAsync();
        hitPoints = new List<double[]>();
    }
}
