/*
 * Marks a drag goal. It is dimmed to 30% alpha at Start, turns fully opaque whenever the frame's
 * tweezer point comes within one world unit, and latches isReached, playing a punch-scale only the
 * first time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DragTarget : MonoBehaviour {

    public bool isReached;    
    public Image graphic;
    private Color normalColor;

    void Start()
    {
        normalColor = GetComponent<Image>().color;
        SetAlpha(0.3f);
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, QuantumMoves.Frame.qFrame.getCurrentPoint(QFrame.Potential.tweezer)) < 1.0f)
        {
            Success();
        }
    }

    void Success()
    {
        SetAlpha(1);
        // The flag keeps the punch from replaying on every frame the tweezer stays near.
        if (!isReached)
        {
            transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f,0,0.5f);
        }
        isReached = true;
    }

    public void Destroy() {
        Destroy(gameObject);
    }

    public void SetAlpha(float alpha)
    {
        Color tempColor = normalColor;
        tempColor.a = alpha;
        GetComponent<Image>().color = tempColor;
    }
}
