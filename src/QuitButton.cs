/*
 * Hides its own object on Start; Quit closes the running application.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    void Start()
    {
        this.gameObject.SetActive(false);
    }
    public void Quit()
    {
        Application.Quit();
    }
}
