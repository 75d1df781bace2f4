/*
 * Destroys its own game object at Start; otherwise holding A and pressing D shows an ad.
 */
using UnityEngine;

public class InputCheats : MonoBehaviour {

    void Start()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.A) && Input.GetKeyDown(KeyCode.D))
        {
            InGameAds.Instance.ShowAd();
        }
    }
}
