/*
 * Owns the simulation frame and a passive copy used for a sideways slide between levels. A nonzero
 * direction copies the old level into the passive frame, loads the new one and tweens both frames.
 * The moving flag rejects further slides until MovingDone restores the home position and resets.
 * GetScoreFidelity feeds scoring and victory checks.
 */
using UnityEngine;
using DG.Tweening;

public class QMFrame : MonoBehaviour {

    public static bool useMaxFidelity = true;

    public QMDragger dragger;
    public QFrame qFrame;
    public QFrame qFramePassive;
    public Drawer drawer;
    public GameObject targetArea;
    public DragFidelity dragFidelity;

    private bool moving = false;
    private Vector3 qFramePos;

    void Awake()
    {
        qFramePos = qFrame.transform.position;
    }

    public void Reset()
    {
        qFrame.reset();
        dragger.Reset();
        qFrame.stop();
    }

    void SetLevel(string name)
    {
        qFrame.setLevel(name);
        qFrame.reset();
        dragger.Reset();
        qFrame.stop();
    }

    public bool MovementCheck()
    {
        return moving;
    }

    public bool LoadLevel(string name, int direction = 0)
    {
        if (direction == 0)
        {
            SetLevel(name);
            
        }
        else
        {
            if (moving)
                return false;
            qFramePassive.setLevel(qFrame.levelString);
            SetLevel(name);
            FrameMovement(direction);
        }
        return true;
        
    }

    void FrameMovement(int direction)
    {
        if (moving) return;
        moving = true;
        
        // The offset is 1.25 frame widths. Direction 1 gives -1.25 × scale on x, so the active
        // frame starts 1.25 × scale right of home and the relative tween brings it back home while
        // the passive one leaves.
        Vector3 directionVector = direction * -Vector3.right * qFrame.transform.localScale.x * 1.25f;
        qFramePassive.transform.position = qFramePos;
        qFrame.transform.position = qFramePos - directionVector;
        MoveFrame(directionVector);
        dragger.gameObject.SetActive(false);
    }

    void MoveFrame(Vector3 direction)
    {
        qFramePassive.transform.DOKill();
        qFrame.transform.DOKill();
        qFramePassive.transform.DOMoveX(direction.x, 0.3f).SetEase(Ease.InOutCubic).SetRelative();
        qFrame.transform.DOMoveX(direction.x, 0.3f).SetEase(Ease.InOutCubic).SetRelative();
        // Completion is timed with Invoke at 0.4 s, after the 0.3 s tweens have ended.
        Invoke("MovingDone", 0.4f);
    }

    void MovingDone()
    {
        qFrame.transform.position = qFramePos;
        moving = false;
        dragger.gameObject.SetActive(true);
        Reset();
    }

    public double GetScoreFidelity()
    {
        return useMaxFidelity ? (float)DragFidelity.maxFidelity : qFrame.fidelity();
    }
}
