using UnityEngine;

/// <summary>
/// Empty behaviour with no logic.
/// </summary>
public class GUINavigation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
