using UnityEngine;
using Parse;

public class Temporary_ReleaseCheck : MonoBehaviour
{
    public GameObject bringHomeWaterPanel;

    private int shouldActivate = 0;
    private void Awake()
    {
        LoginManager.OnClose += CheckRelease;
    }

    private void OnDestroy()
    {
        LoginManager.OnClose -= CheckRelease;
    }

    /// <summary>
    /// Unsubscribes at once so the cloud check runs a single time per object.
    /// </summary>
    private void CheckRelease(bool close)
    {
        LoginManager.OnClose -= CheckRelease;
        // The continuation can run off the main thread, so it only sets a flag and Update applies
        // the result. A failed call counts as a "no".
        ParseCloud.CallFunctionAsync<bool>("checkrelease", null).ContinueWith(t =>
        {
            if (!t.IsFaulted && t.Result == true)
                shouldActivate = 1;
            else
                shouldActivate = -1;
        });
    }

    void Update()
    {
        // 0 means no answer yet; the component removes itself once it has acted.
        if (shouldActivate != 0)
        {
            bool activate = shouldActivate > 0;
            bringHomeWaterPanel.SetActive(activate);
            Destroy(this);
        }
    }
}
