/*
 * Draws a scrolling trace of the frame's mean atom position with Vectrosity. Every 0.1 s a new
 * point is added at the bottom, with x scaled from the frame's xMin–xMax range to the panel width.
 * Older points move up, and any beyond resolution are dropped.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using System.Collections.Generic;

public class XMeanGraph : MonoBehaviour
{
    public int resolution = 32;
    private Rect widthHeight;

    private VectorLine lineObject;

    public Texture lineTexture;

    void Start()
    {
        lineObject = new VectorLine("Line", new List<Vector2>(), 3.0f, LineType.Continuous, Joins.None);
        lineObject.texture = lineTexture;
        lineObject.drawTransform = transform;

        widthHeight = GetComponent<RectTransform>().rect;

        StartCoroutine(GraphUpdate());
    }

    void AddPoint()
    {
        VectorLine.canvas.sortingOrder = 1;

        Vector2 newPoint;
        newPoint = new Vector2();
        // InverseLerp clamps to 0–1, so positions outside the range pin to a panel edge. For
        // example, xMin -1, xMax 1 and mean 0 on a 200-wide panel give x 100.
        newPoint.x = Mathf.InverseLerp((float)QuantumMoves.Frame.qFrame.xMin(), (float)QuantumMoves.Frame.qFrame.xMax(), (float)QuantumMoves.Frame.qFrame.getXMean()) * widthHeight.width;
        lineObject.points2.Insert(0, newPoint);
        if (lineObject.points2.Count > resolution)
        {
            lineObject.points2.RemoveAt(resolution);
        }
        lineObject.points2.TrimExcess();

        for (int i = 0; i < lineObject.points2.Count; i++)
        {
            Vector2 point = lineObject.points2[i];
            // Points are spread evenly from the bottom to the top; a single point sits at the bottom.
            point.y = (i) * widthHeight.height / Mathf.Max(lineObject.points2.Count - 1, 1);
            lineObject.points2[i] = point;
        }
    }

    IEnumerator GraphUpdate()
    {
        // The rect can report zero size before layout runs, so sampling waits until it has a
        // width.
        while (widthHeight.width == 0)
        {
            widthHeight = GetComponent<RectTransform>().rect;
            yield return null;
        }

        while (true)
        {
            AddPoint();
            lineObject.Draw();
            yield return new WaitForSeconds(0.1f);
            
        }
    }
}
