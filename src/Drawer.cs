using UnityEngine;

/// <summary>
/// Draws the frame's potential and the atom's |psi|^2, scaled by scaleWave, as two lines across the
/// frame in world coordinates.
/// </summary>
public class Drawer : MonoBehaviour
{
    public float scaleWave = 1;
    public LineRenderer potentialLine;
    public LineRenderer waveLine;

    private QFrame frame;

    void Awake()
    {
        frame = GetComponent<QFrame>();
    }

    void Update()
    {
        if (frame.running())
            Draw();
    }

    public void Draw()
    {
        float[] xs = frame.getXAxis();
        float[] potential = frame.getPotential();
        double[] density = frame.getDensity();
        // A density of 1 per tenth of the range fills the frame's height.
        float height = transform.lossyScale.y * (float)(frame.xMax() - frame.xMin()) / 10f;
        var potentialPoints = new Vector3[xs.Length];
        var wavePoints = new Vector3[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            potentialPoints[i] = new Vector3(xs[i], potential[i]);
            wavePoints[i] = new Vector3(xs[i], transform.position.y + (float)density[i] * scaleWave * height);
        }
        potentialLine.SetPositions(potentialPoints);
        waveLine.SetPositions(wavePoints);
    }
}
