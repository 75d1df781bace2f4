/*
 * Localizes UI text at load time. In Awake, each InitializeGUIText passes its transform to
 * Localization. Localization looks up strings in several Google2u tables by row key, reading the
 * column named by the static language field.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class InitializeGUIText : MonoBehaviour {
    void Awake () {
        Localization.UpdateGUI (transform);
    }
}

public class Localization {
    public static string language = "en";

    public static void UpdateGUI (Transform transform) {
        // Inactive children are included, so hidden panels get localized too.
        Text[] count = transform.GetComponentsInChildren<Text> (true);
        List<string> names = Google2u.G2UTextFields.Instance.rowNames.ToList ();

        for (int i = 0; i < count.Length; i++) {
            // The Text's current content serves as the row key. A text whose content is not a row
            // name is left unchanged.
            if (names.Contains (count[i].text)) {
                UpdateText (count[i], count[i].text);
            }
        }
    }

    /// <summary>
    /// Returns the localized string of the text.
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="stringData">String data.</param>
    public static string GetText (string stringData) {
        return Google2u.G2UTextFields.Instance.GetRow (stringData).GetStringData (language);

    }

    public static void UpdateText (Text text, string stringData) {
        string temp = GetText (stringData);

        // If the lookup returns null, the key text stays in place.
        if (temp != null) {
            text.text = temp;
        }
    }

    public static void UpdateCreditsText(Text text, string stringData) {
        string temp = Google2u.G2UCredits.Instance.GetRow(stringData).GetStringData(language);

        if (temp != null) {
            text.text = temp;
        }
    }

    public static string GetTutorialString (string id) {
        return Google2u.G2UTutorial.Instance.GetRow(id).GetStringData(language);
    }

    public static string GetLevelHelpString (string id) {
        return Google2u.G2ULevelHelp.Instance.GetRow(id).GetStringData(language);
    }

    public static string GetFunFact () {
        // The int overload of Random.Range excludes its maximum, so r runs from 0 to Count-1. The
        // table needs at least one row.
        int r = Random.Range (0, Google2u.G2UFunFacts.Instance.Rows.Count);
        return Google2u.G2UFunFacts.Instance.Rows[r].GetStringData (language);
    }
}
