/*
 * Simulates one atom on a one-dimensional grid, under a Gaussian tweezer well plus the level's
 * static wells, and maps between physics units and the world for drawing and input. setLevel, run
 * from Awake when levelString is set, must come before any other call: it loads the level's JSON,
 * builds the grid, axis and target area, and calls reset, which puts psi in its ground state.
 * Input moves the tweezer into current through updatePotential. Each updateSystemHook then steps
 * psi under that point, and fidelity, getDensity and the other getters read psi and current.
 */
using System;
using System.Numerics;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// The simulation frame: an atom held by an optical tweezer, a Gaussian well the player moves. The
/// transform's position is the frame's lower-left corner and its scale its width and height, so
/// local coordinates run 0..1 across it.
/// </summary>
public class QFrame : MonoBehaviour
{
    /// <summary>
    /// Selectors for the int overloads: WORLD takes points as they are, LOCAL goes through the
    /// transform (0..1 across the frame), and SCREEN goes through Camera.main.
    /// </summary>
    public const int WORLD = 0;
    public const int LOCAL = 1;
    public const int SCREEN = 2;

    /// <summary>tweezer: world coordinates; measurement: the physics units themselves.</summary>
    public enum Potential { tweezer, measurement }

    public delegate void OnFrameReset();
    public delegate void OnStartPropagating();
    public delegate void OnStopPropagating();
    /// <summary>
    /// Raised by reset, start and stop respectively, after the state has changed.
    /// </summary>
    public event OnFrameReset onFrameReset;
    public event OnStartPropagating onStartPropagating;
    public event OnStopPropagating onStopPropagating;

    public string levelString;
    public Axis worldAxis;

    /// <summary>Maps between physics units and the world, across the frame.</summary>
    public class Axis
    {
        public double xPhysMin, xPhysMax, yPhysMin, yPhysMax;
        internal Transform frame;

        /// <summary>
        /// A linear map: with a physics range of 0..10, frame position x 2 and scale x 4, physics x
        /// 5 gives 2 + 0.5 * 4 = 4, and unityXToPhysics turns 4 back into 5.
        /// </summary>
        public float physicsXToUnity(float x) { return frame.position.x + (float)((x - xPhysMin) / (xPhysMax - xPhysMin)) * frame.lossyScale.x; }
        public float physicsYToUnity(float y) { return frame.position.y + (float)((y - yPhysMin) / (yPhysMax - yPhysMin)) * frame.lossyScale.y; }
        public double unityXToPhysics(float x) { return xPhysMin + (x - frame.position.x) / frame.lossyScale.x * (xPhysMax - xPhysMin); }
        public double unityYToPhysics(float y) { return yPhysMin + (y - frame.position.y) / frame.lossyScale.y * (yPhysMax - yPhysMin); }
    }

    /// <summary>
    /// Each frame's time step is split into this many equal calls to QPhysics.Step.
    /// </summary>
    const int SUBSTEPS = 8;
    QPhysics.LevelPhysics level;
    QPhysics.TargetArea targetArea;
    double[] xs;
    double dx;
    Complex[] psi;
    Complex[] target;
    double targetX, targetAmp;
    QPhysics.Point current = new QPhysics.Point();
    double physicsTime;
    bool isRunning;

    void Awake()
    {
        // With no level named here, the frame has no grid until setLevel is called.
        if (!string.IsNullOrEmpty(levelString)) setLevel(levelString);
    }

    public void setLevel(string name)
    {
        level = JsonUtility.FromJson<QPhysics.LevelPhysics>(Resources.Load<TextAsset>("Physics/" + name).text);
        levelString = name;
        worldAxis = new Axis { xPhysMin = level.xPhysMin, xPhysMax = level.xPhysMax, yPhysMin = level.yPhysMin, yPhysMax = level.yPhysMax, frame = transform };
        // An all-target level spans the whole physics range, and fidelity then follows the tweezer
        // instead of a fixed centre.
        targetArea = level.allTarget ? new QPhysics.AllTargetArea() : new QPhysics.TargetArea();
        targetArea.start = level.allTarget ? level.xPhysMin : level.targetStart;
        targetArea.stop = level.allTarget ? level.xPhysMax : level.targetStop;
        xs = new double[level.gridSize];
        // The grid leaves out both ends: with a range of 0..10 and gridSize 4, dx is 10 / 5 = 2
        // and xs is 2, 4, 6, 8.
        dx = (level.xPhysMax - level.xPhysMin) / (level.gridSize + 1);
        for (int i = 0; i < xs.Length; i++) xs[i] = level.xPhysMin + (i + 1) * dx;
        // Dropping the cached target makes the next fidelity call rebuild it for the new grid.
        target = null;
        reset();
    }

    /// <summary>Puts the atom in the ground state of the start potential, with the tweezer at the start point.</summary>
    public void reset()
    {
        current = new QPhysics.Point { x = level.startX, amp = level.startAmp };
        // The start state feels the tweezer and the static wells together.
        psi = QPhysics.GroundState(PotentialOf(current, true), dx, level.mass);
        physicsTime = 0;
        if (onFrameReset != null) onFrameReset();
    }

    public void start()
    {
        isRunning = true;
        if (onStartPropagating != null) onStartPropagating();
    }

    public void stop()
    {
        isRunning = false;
        if (onStopPropagating != null) onStopPropagating();
    }

    public bool running()
    {
        return isRunning;
    }

    /// <summary>Advances the wave function by the physics time of one frame, under the tweezer's last point.</summary>
    public void updateSystemHook()
    {
        // With timeScale 1 and a frame of 0.016 s, dt is 0.016 and each of the 8 substeps advances
        // 0.002. The potential is built once, so the tweezer holds still within a frame.
        double dt = level.timeScale * Time.deltaTime;
        double[] v = PotentialOf(current, true);
        for (int i = 0; i < SUBSTEPS; i++) psi = QPhysics.Step(psi, v, dx, level.mass, dt / SUBSTEPS);
        physicsTime += dt;
        // The point keeps the time step it was held for.
        current.dTime = dt;
    }

    double[] PotentialOf(QPhysics.Point tweezer, bool withWells)
    {
        var v = new double[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            // The Gaussians add up: the tweezer first, then each static well when withWells is
            // set.
            v[i] = QPhysics.Gaussian(xs[i], tweezer.x, tweezer.amp, level.tweezerWidth);
            if (withWells)
                foreach (QPhysics.Well w in level.staticWells) v[i] += QPhysics.Gaussian(xs[i], w.x, w.amp, w.width);
        }
        return v;
    }

    /// <summary>|&lt;target|psi&gt;|^2, the target being the ground state of the tweezer alone, at its
    /// depth, at the target area's centre (wherever it is, when the area covers everything).</summary>
    public double fidelity()
    {
        // The target state is cached and rebuilt only when its centre or the tweezer's depth
        // changes; with an all-target area the centre follows the tweezer, so each move rebuilds
        // it.
        double x = targetArea is QPhysics.AllTargetArea ? current.x : targetArea.center;
        if (target == null || x != targetX || current.amp != targetAmp)
        {
            targetX = x;
            targetAmp = current.amp;
            target = QPhysics.GroundState(PotentialOf(new QPhysics.Point { x = x, amp = current.amp }, false), dx, level.mass);
        }
        return QPhysics.Overlap(target, psi, dx);
    }

    public double getXMean()
    {
        double sum = 0;
        for (int i = 0; i < xs.Length; i++) sum += xs[i] * (psi[i].Real * psi[i].Real + psi[i].Imaginary * psi[i].Imaginary);
        // The density sum times dx approximates the integral of x |psi|^2.
        return sum * dx;
    }

    public double getEnergyMean()
    {
        return QPhysics.Energy(psi, PotentialOf(current, true), dx, level.mass);
    }

    public double getPhysicsTime()
    {
        return physicsTime;
    }

    /// <summary>|psi|^2 on the grid, in physics units.</summary>
    public double[] getDensity()
    {
        var density = new double[psi.Length];
        for (int i = 0; i < psi.Length; i++) density[i] = psi[i].Real * psi[i].Real + psi[i].Imaginary * psi[i].Imaginary;
        return density;
    }

    public double xMin() { return level.xPhysMin; }
    public double xMax() { return level.xPhysMax; }

    public Axis getAxis(Potential potential)
    {
        return worldAxis;
    }

    /// <summary>The sampled potential, in world y.</summary>
    public float[] getPotential()
    {
        double[] v = PotentialOf(current, true);
        var y = new float[v.Length];
        for (int i = 0; i < v.Length; i++) y[i] = worldAxis.physicsYToUnity((float)v[i]);
        return y;
    }

    /// <summary>The grid, in world x.</summary>
    public float[] getXAxis()
    {
        var x = new float[xs.Length];
        for (int i = 0; i < xs.Length; i++) x[i] = worldAxis.physicsXToUnity((float)xs[i]);
        return x;
    }

    Vector2 ToWorld(double x, double amp)
    {
        return new Vector2(worldAxis.physicsXToUnity((float)x), worldAxis.physicsYToUnity((float)amp));
    }

    Vector2 FromWorld(Vector2 world, int selector)
    {
        if (selector == WORLD) return world;
        // LOCAL uses the inverse transform; any selector other than WORLD or LOCAL falls through
        // to screen pixels.
        Vector3 local = transform.InverseTransformPoint(world);
        return selector == LOCAL ? new Vector2(local.x, local.y) : (Vector2)Camera.main.WorldToScreenPoint(world);
    }

    public Vector2 getCurrentPoint(int selector = WORLD) { return FromWorld(ToWorld(current.x, current.amp), selector); }

    public Vector2 getCurrentPoint(Potential potential)
    {
        return potential == Potential.measurement ? new Vector2((float)current.x, (float)current.amp) : getCurrentPoint(WORLD);
    }

    public QPhysics.Point getCurrentPointPhysics() { return current; }

    public Vector2 getStartPoint(int selector = WORLD) { return FromWorld(ToWorld(level.startX, level.startAmp), selector); }

    public Vector2 getStartPoint(Potential potential)
    {
        return potential == Potential.measurement ? new Vector2((float)level.startX, (float)level.startAmp) : getStartPoint(WORLD);
    }

    public QPhysics.TargetArea getTargetAreaPhysics() { return targetArea; }

    /// <summary>The target area across the frame's full height.</summary>
    public Rect getTargetArea(int selector)
    {
        Vector2 min = FromWorld(ToWorld(targetArea.start, level.yPhysMin), selector);
        Vector2 max = FromWorld(ToWorld(targetArea.stop, level.yPhysMax), selector);
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    public Rect getTargetArea(Potential potential)
    {
        if (potential == Potential.tweezer) return getTargetArea(WORLD);
        // In measurement units the rectangle is given in physics x and y, spanning the full
        // physics height.
        return Rect.MinMaxRect((float)targetArea.start, (float)level.yPhysMin, (float)targetArea.stop, (float)level.yPhysMax);
    }

    /// <summary>Sets the tweezer's next point; a point outside the physics range is held inside it.</summary>
    public void updatePotential(float x, float y, int selector)
    {
        // The point is first brought into world space, then into physics units, and clamped by
        // SetPoint.
        Vector3 world = selector == WORLD ? new Vector3(x, y)
            : selector == LOCAL ? transform.TransformPoint(new Vector3(x, y))
            : Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
        SetPoint(worldAxis.unityXToPhysics(world.x), worldAxis.unityYToPhysics(world.y));
    }

    public void updatePotential(float x, float y, Potential potential)
    {
        // measurement takes x and y as physics units directly; SetPoint still clamps them.
        if (potential == Potential.tweezer) updatePotential(x, y, WORLD);
        else SetPoint(x, y);
    }

    void SetPoint(double x, double amp)
    {
        current.x = Math.Min(Math.Max(x, level.xPhysMin), level.xPhysMax);
        // The depth is clamped to at most 0 as well as to the range: with yPhysMin -5 and yPhysMax
        // 2, 1 becomes 0 and -7 becomes -5.
        current.amp = Math.Min(Math.Max(amp, level.yPhysMin), Math.Min(level.yPhysMax, 0));
    }
}
