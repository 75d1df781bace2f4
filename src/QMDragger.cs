/*
 * Lets the player drag a point across the quantum frame. A press on the dragger centre starts the
 * frame and a new round, each drag moves the potential to the pointer plus the initial offset, and
 * release locks input and passes the current level to CompleteLevel. Reset, hooked to the frame's
 * onFrameReset, unlocks, returns the dragger to the start point and plays the level's hint arrows.
 * isEnabled marks a drag in progress and isLocked blocks input between release and reset; the
 * dragger is enlarged on small screens.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class QMDragger : MonoBehaviour, IDragger, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Transform dragger;
    public GameObject draggerCenter;
    public Animator circleDragger;
    public GameObject releaseHint;
    public GameObject dragHint;
    public LayerMask mask;
    public RectTransform dragHintAnim;
    public bool isEnabled = false;

    private bool isLocked;
    private Vector2 lastPosition = Vector2.zero;
    /// <summary>
    /// Screen-space vector from the press point to the dragger centre, kept so the dragger keeps
    /// its distance from the finger instead of jumping under it.
    /// </summary>
    private Vector2 offset = Vector2.zero;

    private Vector2 potentialOffset = Vector2.zero;

    [Range(0.1f, 10f)]
    public float fakeDPI;

    public GraphicRaycaster graphicRaycaster;

    private bool ignorePath;

    public float xMinLimit = Mathf.NegativeInfinity;
    public float xMaxLimit = Mathf.Infinity;
    public float yMinLimit = Mathf.NegativeInfinity;
    public float yMaxLimit = Mathf.Infinity;

    private Vector3 startDraggerPosition;

    public void LockInteraction(bool value)
    {
        isLocked = value;
    }

    // Use this for initialization
    void Start ()
    {
        startDraggerPosition = circleDragger.transform.localPosition;
        releaseHint.SetActive(false);
        QuantumMoves.Frame.qFrame.onFrameReset += Reset;
        InvokeRepeating("IdleSwitch", 10f, 5f);
        ScaleDragger();
    }

    /// <summary>
    /// Walks the x axis in order and stops once the distance to the current x grows, so on an
    /// ascending axis it finds the nearest sample; returns that sample's potential minus the
    /// current point's y.
    /// </summary>
    private float GetPotentialOffsetY()
    {
        float[] potentials = QuantumMoves.Frame.qFrame.getPotential();
        float[] xValues = QuantumMoves.Frame.qFrame.getXAxis();
        float xValue = QuantumMoves.Frame.qFrame.getCurrentPoint().x;

        float delta = Mathf.Infinity;
        float newDelta, yValue = 0;
        for (int i = 0; i < xValues.Length; i++)
        {
            newDelta = Mathf.Abs(xValues[i] - xValue);
            if (delta > newDelta)
            {
                delta = newDelta;
                yValue = potentials[i];
            } else
            {
                break;
            }
        }

        return yValue - QuantumMoves.Frame.qFrame.getCurrentPoint().y;
        
    }

    void AnimateHelperArrows(string direction)
    {
        Vector2 targetAnchor = Vector2.zero;
        dragHintAnim.DOKill();
        dragHintAnim.GetComponent<CanvasGroup>().DOKill();
        // The arrow starts one unit out in the hint direction and loops moving to three units
        // while fading to 0 over 1.5 s; any other hint hides it.
        switch (direction)
        {
            case "left":
                dragHintAnim.GetComponent<CanvasGroup>().alpha = 1;
                dragHintAnim.anchoredPosition = new Vector2(-1, 0);
                targetAnchor = new Vector2(-3, 0);
                dragHintAnim.rotation = Quaternion.Euler(0, 180, 180);
                break;
            case "right":
                dragHintAnim.GetComponent<CanvasGroup>().alpha = 1;
                dragHintAnim.rotation = Quaternion.Euler(0, 180, 0);
                dragHintAnim.anchoredPosition = new Vector2(1, 0);
                targetAnchor = new Vector2(3, 0);
                break;
            case "down":
                    
                dragHintAnim.GetComponent<CanvasGroup>().alpha = 1;
                dragHintAnim.rotation = Quaternion.Euler(0, 180, 90);
                dragHintAnim.anchoredPosition = new Vector2(0, -1);
                targetAnchor = new Vector2(0, -3);
                break;
            default:
                dragHintAnim.GetComponent<CanvasGroup>().alpha = 0;
                return;
        }
        
        dragHintAnim.DOAnchorPos(targetAnchor, 1.5f).SetLoops(-1);
        dragHintAnim.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetLoops(-1).SetEase(Ease.InOutQuad);
    }

    void ScaleDragger()
    {
        float physSize = CalculatePhysicalScreenSize();
        // Diagonals under 10 inches enlarge the dragger by 10% per inch below, e.g. 6 inches gives
        // scale 1.4.
        if (physSize < 10)
        {
            dragger.localScale = Vector3.one + Vector3.one*0.1f*(10-physSize);
        }
    }

    float CalculatePhysicalScreenSize()
    {
        float physicalScreenSize;
        float wSquared = Mathf.Pow(Camera.main.pixelWidth, 2);
        float hSquared = Mathf.Pow(Camera.main.pixelHeight, 2);
        float sumSquares = wSquared + hSquared;
        float diagonalPixels = Mathf.Sqrt(sumSquares);
        physicalScreenSize = diagonalPixels/Screen.dpi;
        return physicalScreenSize;
    }

    #region IPointerDownHandler implementation


    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignores a press during a drag, while locked, without a level, for pointers with id above
        // 0 or without the left mouse button held.
        if (isEnabled || isLocked || LevelManager.currentLevel == null || eventData.pointerId > 0 || !Input.GetMouseButton(0))
        {
            return;
        }
        QuantumMoves.Frame.dragger.circleDragger.SetInteger("Success", -1);
        AnimateHelperArrows("none");
        List<RaycastResult> results = new List<RaycastResult>();
        graphicRaycaster.Raycast(eventData, results);
        
        // Only a UI raycast hit on draggerCenter starts the round; other presses just clear the
        // Success animation and hide the arrows.
        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].gameObject == draggerCenter)
            {
                lastPosition = eventData.position;
                Vector2 draggerPos = Camera.main.WorldToScreenPoint(dragger.transform.position);
                offset = draggerPos - lastPosition;
                isEnabled = true;

                dragHint.SetActive(false);

                QuantumMoves.Frame.qFrame.start();

                QuantumMoves.DataConsole.StartDragging();
                QuantumMoves.MainLoop.ResetLevel();
                circleDragger.ResetTrigger("Idle");
                circleDragger.SetTrigger("Activate");

                // Places the circle under the pointer at its own depth by passing
                // ScreenToWorldPoint its z distance from the camera.
                circleDragger.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, circleDragger.transform.position.z - Camera.main.transform.position.z));
            }
        }
    }


    #endregion




    #region IDragHandler implementation
    
    public void OnDrag(PointerEventData eventData)
    {
        if (!isLocked && isEnabled && Input.GetMouseButton(0) && eventData.pointerId < 1)
        {
            lastPosition = eventData.position;
            // The pointer plus offset is passed in screen coordinates; the frame moves its current
            // point and the dragger follows it.
            QuantumMoves.Frame.qFrame.updatePotential(lastPosition.x + offset.x, lastPosition.y + offset.y, 2);
            dragger.position = QuantumMoves.Frame.qFrame.getCurrentPoint();

            // The release hint shows while the level's victory conditions hold.
            releaseHint.SetActive(LevelManager.currentLevel.CheckVictoryConditions(QuantumMoves.Frame.qFrame));
        }
    }
    #endregion
    
    #region IPointerUpHandler implementation
    
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isLocked && isEnabled && eventData.pointerId < 1)
        {
            // Locked at once so later pointer events are ignored until Reset.
            isLocked = true;
            QuantumMoves.MainLoop.CompleteLevel(LevelManager.currentLevel);
        }
    }
    
    #endregion

    public void Reset()
    {
        isEnabled = false;
        isLocked = false;
        circleDragger.SetTrigger("Idle");
        isEnabled = false;
        dragger.position = QuantumMoves.Frame.qFrame.getStartPoint();
        // The circle sits above its start by the gap between the potential and the current point.
        circleDragger.transform.localPosition = startDraggerPosition + Vector3.up * GetPotentialOffsetY();
        releaseHint.SetActive(false);
        if (LevelManager.currentLevel != null)
        {
            AnimateHelperArrows(LevelManager.currentLevel.GetLevelConfig().GetHint());
        }
    }

    void IdleSwitch()
    {
        // Every 5 s after the first 10 s, about half the time an idle variant plays with
        // IdleAnimation between 0.5 and 1.
        float idleAnim = Random.value;
        if (idleAnim > 0.5f)
        {
            circleDragger.SetTrigger("IdleSwitch");
            circleDragger.SetFloat("IdleAnimation", idleAnim);
        }
    }
}
