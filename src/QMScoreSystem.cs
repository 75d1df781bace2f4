/*
 * Score strategies that turn fidelity into an integer scaled by
 * GameConstants.FIDELITY_SCORE_SCALE.
 */
using UnityEngine;
using System;

public interface IQMScoreSystem
{
    int AwardScore(QFrame frame);
}

public class LinearScaledScoreSystem : IQMScoreSystem
{
    private double fidelity;
    private QFrame frame;
    private IQMLevel level;
    public LinearScaledScoreSystem(IQMLevel level)
    {
        this.level = level;
        frame = QuantumMoves.Frame.qFrame;
    }

    public int AwardScore(QFrame frame)
    {
        return (int)(fidelity*GameConstants.FIDELITY_SCORE_SCALE);
    }

    public void Reset()
    {
        fidelity = 0;
        return;
    }
}

public class QuadraticScaledScoreSystem : IQMScoreSystem
{
    private IQMLevel level;
    public QuadraticScaledScoreSystem(IQMLevel level)
    {
        this.level = level;
    }

    public int AwardScore(QFrame frame)
    {
        // Squaring favours high fidelity: 0.9 keeps 81% of the scale, 0.5 only 25%. The int cast
        // truncates toward zero.
        return (int)(Math.Pow(QuantumMoves.Frame.GetScoreFidelity(), 2) * GameConstants.FIDELITY_SCORE_SCALE);
    }
}
