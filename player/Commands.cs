using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's typed input, one command a line: click NAME (NAME#N: the Nth of that name), press X Y, drag X Y, release,
/// key KEYCODE, type NAME TEXT, wait SECONDS, show. Screen positions are pixels from the
/// lower-left corner.
/// </summary>
public class Commands
{
    /// <summary>Frames still to run before the next command.</summary>
    public int framesToWait;

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>The first active object of that name; NAME#N picks the Nth.</summary>
    static GameObject Active(string name, Func<GameObject, bool> accept)
    {
        int hash = name.LastIndexOf('#');
        int index = hash > 0 ? int.Parse(name.Substring(hash + 1)) - 1 : 0;
        if (hash > 0) name = name.Substring(0, hash);
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == name && g.activeInHierarchy && accept(g)).Skip(index).FirstOrDefault();
    }

    public void Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        switch (parts[0])
        {
            case "click":
                Click(line.Trim().Substring(6).Trim());
                break;
            case "press":
                PointerInput.Press(new Vector2(Number(parts[1]), Number(parts[2])));
                break;
            case "drag":
                PointerInput.Drag(new Vector2(Number(parts[1]), Number(parts[2])));
                break;
            case "release":
                PointerInput.Release();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(parts[1], true));
                break;
            case "type":
                var field = Active(parts[1], g => g.GetComponent<InputField>() != null);
                if (field == null) Debug.Log("No active input field " + parts[1]);
                else field.GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "";
                break;
            case "wait":
                framesToWait = Mathf.RoundToInt(Number(parts[1]) * 60);
                break;
            case "show":
                Show();
                break;
            default:
                Debug.Log("Unknown command: " + line);
                break;
        }
    }

    /// <summary>An active, interactable button of that name, or else an active click handler.</summary>
    void Click(string name)
    {
        var button = Active(name, g => g.GetComponent<Button>() is Button b && b.enabled && b.interactable);
        if (button != null)
            button.GetComponent<Button>().onClick.Invoke();
        else if (Active(name, g => g.GetComponent<IPointerClickHandler>() != null) is GameObject handler)
            PointerInput.Click(handler);
        else
            Debug.Log("No active button " + name);
    }

    /// <summary>Prints the active texts, and the dragger's screen position.</summary>
    public static void Show()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled && text.text.Length > 0)
                Console.WriteLine(text.name + ": " + text.text);
        QMDragger dragger = UnityEngine.Object.FindObjectOfType<QMDragger>();
        if (dragger != null)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(dragger.dragger.position);
            Console.WriteLine("dragger: " + screen.x.ToString("0", CultureInfo.InvariantCulture) + " " + screen.y.ToString("0", CultureInfo.InvariantCulture));
        }
    }
}
