/*
 * Editor-authored asset holding one level's settings: name and ID, setup steps, victory and
 * scoring choices, time limit, star thresholds, drag target positions and help entries. QMLevel
 * reads these fields to build its runtime behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelConfig : ScriptableObject
{

    public string levelName;
    public string levelID;
    public QMLevelSetup Setup;
    public QMLevelSetup[] Setups;
    public QMVictoryConditions VictoryConditions;
    public QMScoreSystem ScoreSystem;
    public float timeLimit = 20;
    [Range(0f, 1f)]
    public double[] starLimits = new double[] { 0.3, 0.7, 0.9 };
    public Vector2[] dragTargets;
    public InGameHint ingameHint;

    public List<LevelHelp> levelHelpList = new List<LevelHelp>() { LevelHelp.CorrectDelivery, LevelHelp.WrongDelivery, LevelHelp.DraggerExplained };

    public double fidelityLimit
    {
        get
        {
            // The first star threshold doubles as the pass mark. With no thresholds the limit is
            // 0, so any positive fidelity passes the strict comparison in the victory checks.
            if (starLimits.Length < 1)
                return 0;
            return starLimits[0];
        }
    }

    public enum InGameHint { none, up, down, left, right };
    public string GetHint()
    {
        return ingameHint.ToString();
    }

    public enum LevelHelp { CorrectDelivery, WrongDelivery, DraggerExplained, Tunneling, BringHomeWater, Mirror, TooFast};
    public List<LevelHelp> levelHelps 
    {
        get
        {
            return levelHelpList;
        }
    }
}
