/*
 * Victory rules checked against the shared frame's score fidelity. One needs fidelity strictly
 * above the level's limit; the other also needs every drag target reached.
 */
using UnityEngine;

public interface IQMVictoryConditions
{
    bool CheckVictoryConditions(QFrame frame, IQMLevel level);
}

public class FidelityLimitVC : IQMVictoryConditions
{
    private IQMLevel level;
    public FidelityLimitVC(IQMLevel level)
    {
        this.level = level;
    }
    public bool CheckVictoryConditions(QFrame frame, IQMLevel level)
    {
        // Uses the level passed to the call, not the stored field. Fidelity equal to the limit
        // does not pass.
        if (QuantumMoves.Frame.GetScoreFidelity() > level.GetFidelityLimit())
        {
            return true;
        }
        return false;
    }
}

public class MousePositionVC : IQMVictoryConditions
{
    public bool CheckVictoryConditions(QFrame frame, IQMLevel level)
    {
        return (QuantumMoves.DragTargetCreator.CheckDragSuccess() && QuantumMoves.Frame.GetScoreFidelity() > level.GetFidelityLimit());
    }
}
