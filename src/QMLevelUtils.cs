/*
 * Holds the enums chosen in a LevelConfig and factories that turn each choice into its behaviour
 * object. Each factory maps one enum value to one class. Values outside the enum fall back to a
 * default: fidelity-limit victory, linear scoring or a no-op setup.
 */
using UnityEngine;

public enum QMVictoryConditions { fidelityLimit, mousePosition };
public enum QMScoreSystem { linearScaled, quadraticScaled};
public enum QMLevelSetup {none, tutorialStart, activateGUI};

public class QMLevelUtils {
	public static IQMVictoryConditions getVictoryConditions(QMVictoryConditions VC, IQMLevel level)
    {
        switch (VC)
        {
            case QMVictoryConditions.fidelityLimit:
                return new FidelityLimitVC(level);
            case QMVictoryConditions.mousePosition:
                // This class keeps no level reference; it receives the level on each check call
                // instead.
                return new MousePositionVC();
            default:
                return new FidelityLimitVC(level);
        }
    }

    public static IQMScoreSystem getScoreSystem(QMScoreSystem SS, IQMLevel level)
    {
        switch (SS)
        {
            case QMScoreSystem.linearScaled:
                return new LinearScaledScoreSystem(level);
            case QMScoreSystem.quadraticScaled:
                return new QuadraticScaledScoreSystem(level);
            default:
                return new LinearScaledScoreSystem(level);
        }
    }

    public static IQMLevelSetup getLevelSetup(QMLevelSetup setup, IQMLevel level)
    {
        switch (setup)
        {
            case QMLevelSetup.none:
                return new QMLevelSetupNull();
            case QMLevelSetup.tutorialStart:
                return new QMLevelSetupTutorialStart(level);
            case QMLevelSetup.activateGUI:
                // activateGUI shows the GUI while tutorialStart hides it, so their order in a
                // level's Setups list decides the final state.
                return new QMLevelSetupShowGUI(level);
            default:
                return new QMLevelSetupNull();
        }
    }
}
