using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;

/// <summary>
/// Keeps each logged-in user's best score for each level and builds the level's leaderboard rows.
/// </summary>
public class ParseHighscore : MonoBehaviour
{
    public static ParseHighscore instance;

    /// <summary>The leaderboard row prefab: a component implementing IParseHighscoreEntry.</summary>
    public MonoBehaviour entryPrefab;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Saves score as the user's best when it beats it (a score of 0 or less saves nothing), then
    /// builds the top rows under target and calls back on the main thread. from: the rank to list
    /// from; -1, as the score screen passes, lists from the top.
    /// </summary>
    public void LeaderBoards(Transform target, string level, int from, int count, int score, Action<IList<IDictionary<string, object>>> callback)
    {
        ParseUser user = ParseUser.CurrentUser;
        var save = System.Threading.Tasks.Task.CompletedTask;
        if (score > 0 && user != null)
        {
            save = ParseObject.GetQuery("Highscore").WhereEqualTo("level", level).WhereEqualTo("user", user).FindAsync().ContinueWith(t =>
            {
                ParseObject best = t.Result.FirstOrDefault();
                if (best != null && best.Get<long>("score") >= score)
                    return;
                best = best ?? new ParseObject("Highscore");
                best["level"] = level;
                best["user"] = user;
                best["username"] = user.Username;
                best["score"] = score;
                best.SaveAsync().Wait();
            });
        }
        int skip = Math.Max(from, 0);
        save.ContinueWith(s => ParseObject.GetQuery("Highscore").WhereEqualTo("level", level).OrderByDescending("score").Limit(skip + count).FindAsync().Result)
            .ContinueWith(t =>
            {
                var rows = new List<IDictionary<string, object>>();
                if (!t.IsFaulted)
                    foreach (ParseObject row in t.Result.Skip(skip))
                        rows.Add(new Dictionary<string, object>
                        {
                            { "rank", (long)(skip + rows.Count + 1) },
                            { "user", row.Get<string>("username") },
                            { "score", row.Get<long>("score") },
                            { "currentUser", user != null && row.Get<string>("username") == user.Username },
                        });
                MainThread.Run(() =>
                {
                    foreach (var row in rows)
                        ((IParseHighscoreEntry)entryPrefab).CreateEntry((long)row["rank"], (string)row["user"], (long)row["score"], target, (bool)row["currentUser"]);
                    callback(rows);
                });
            });
    }
}
