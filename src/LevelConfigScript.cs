/*
 * Wraps a LevelConfig in runtime behaviour. The constructor turns the config's enum choices into
 * victory-condition and score-system objects through QMLevelUtils. Setup places the drag targets
 * and runs each listed setup step. Scoring, victory and star queries delegate to those objects or
 * read the config directly, with fidelity taken from the shared frame.
 */
using UnityEngine;

public interface IQMLevel
{
    bool ResolveDelivery(QFrame frame);
    int AwardScore(QFrame frame);
    bool CheckVictoryConditions(QFrame frame);
    float GetTimeLimit();
    double GetFidelityLimit();
    double GetStarLimit(int star);
    int GetStarsEarned(QFrame frame);
    LevelConfig GetLevelConfig();
    IQMLevel GetNextLevel();
    string GetName();
    void Setup();
}

public class QMLevel:IQMLevel
{
    public LevelConfig config;

    private IQMVictoryConditions VC;
    private IQMScoreSystem SS;
    
    public QMLevel(LevelConfig levelConfig){
        config = levelConfig;
        VC = QMLevelUtils.getVictoryConditions(config.VictoryConditions,this);
        SS = QMLevelUtils.getScoreSystem(config.ScoreSystem,this);
    }

    public void Setup()
    {
        QuantumMoves.DragTargetCreator.SetupDragTargets(config.dragTargets);

        // Only the Setups array is run here; the single Setup field is not read by this class.
        foreach (QMLevelSetup setup in config.Setups)
        {
            QMLevelUtils.getLevelSetup(setup, this).Setup();
        }

        string hint = config.GetHint();
        if (hint.Length > 0)
        {
        }
        
    }

    public int AwardScore(QFrame frame)
    {
        return SS.AwardScore(frame);
    }

    public bool CheckVictoryConditions(QFrame frame)
    {
        return VC.CheckVictoryConditions(frame,this);
    }

    public bool ResolveDelivery(QFrame frame)
    {
        if (CheckVictoryConditions(frame))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts thresholds in order and stops at the first one above the current score fidelity, so
    /// stars come only from consecutive passed thresholds. Example: limits 0.3, 0.7, 0.9 with
    /// fidelity 0.75 give 2.
    /// </summary>
    public int GetStarsEarned(QFrame frame)
    {   
        int stars = 0;
        for (int i = 0; i < config.starLimits.Length; i++)
        {
            if (GetStarLimit(i) > QuantumMoves.Frame.GetScoreFidelity())
                break;
            stars++;
        }

        return stars;
    }

    public float GetTimeLimit()
    {
        return config.timeLimit;
    }

    public double GetFidelityLimit()
    {
        return config.fidelityLimit;
    }

    public double GetStarLimit(int star)
    {
        return config.starLimits[star];
    }

    public LevelConfig GetLevelConfig()
    {
        return config;
    }

    public IQMLevel GetNextLevel()
    {
        // Falls back to this level when config is the last entry or is not in the list. The loop
        // stops one short so that i + 1 stays in range.
        QMLevel nextLevel = this;
        LevelConfig[] allLevels = QuantumMoves.LevelManager.levels;
        for (int i = 0; i < allLevels.Length - 1; i++)
        {
            if (allLevels[i] == config)
            {
                nextLevel = new QMLevel(allLevels[i + 1]);
                break;
            }
        }
        return nextLevel;
    }

    public string GetName()
    {
        return config.levelName;
    }
}
