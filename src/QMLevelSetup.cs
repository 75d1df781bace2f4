/*
 * Small setup steps run when a level starts: one does nothing, one shows the in-game GUI and one
 * hides it for tutorial starts.
 */
using UnityEngine;

public interface IQMLevelSetup
{
    void Setup();
}

public class QMLevelSetupNull : IQMLevelSetup
{
    public void Setup()
    {
        return;
    }
}

public class QMLevelSetupShowGUI : IQMLevelSetup
{
    public QMLevelSetupShowGUI(IQMLevel level)
    {

    }
    public void Setup()
    {
        QuantumMoves.InGameGUI.gameObject.SetActive(true);
    }
}

public class QMLevelSetupTutorialStart:IQMLevelSetup
{
    IQMLevel level;
    public QMLevelSetupTutorialStart(IQMLevel level)
    {
        this.level = level;
    }

    public void Setup()
    {
        QuantumMoves.InGameGUI.gameObject.SetActive(false);
    }
}
