using System;
using System.Numerics;

/// <summary>
/// The atom's physics: a wave function on a 1-D grid under H = -(1/2m) d2/dx2 + V(x), with hbar = 1
/// and the wave function zero beyond both ends of the grid.
/// </summary>
public static class QPhysics
{
    /// <summary>A tweezer point: position x, depth amp (never above 0) and the physics time of its step.</summary>
    public class Point
    {
        public double x;
        public double amp;
        public double dTime;
    }

    /// <summary>The physics x range the atom must be delivered into.</summary>
    public class TargetArea
    {
        public double start;
        public double stop;
        public double center { get { return (start + stop) / 2; } }
    }

    /// <summary>A target area that covers the whole frame: the atom counts wherever the tweezer holds it.</summary>
    public class AllTargetArea : TargetArea { }

    [Serializable]
    public class Well
    {
        public double x;
        public double amp;
        public double width;
    }

    /// <summary>One level's physics, read from Resources/Physics/LEVEL NAME.json.</summary>
    [Serializable]
    public class LevelPhysics
    {
        public int gridSize = 200;
        public double xPhysMin = 0;
        public double xPhysMax = 100;
        public double yPhysMin = -800;
        public double yPhysMax = 100;
        public double tweezerWidth = 8;
        public double mass = 0.01;
        public double startX = 20;
        public double startAmp = -480;
        public bool allTarget;
        public double targetStart = 70;
        public double targetStop = 90;
        public Well[] staticWells = new Well[0];
        public double timeScale = 1;
    }

    public static double Gaussian(double x, double center, double amp, double width)
    {
        double d = (x - center) / width;
        return amp * Math.Exp(-d * d / 2);
    }

    /// <summary>Solves the tridiagonal system (sub, diag, sup) x = rhs; sub and sup hold one value each.</summary>
    static Complex[] SolveTridiagonal(Complex sub, Complex[] diag, Complex sup, Complex[] rhs)
    {
        int n = diag.Length;
        var c = new Complex[n];
        var d = new Complex[n];
        c[0] = sup / diag[0];
        d[0] = rhs[0] / diag[0];
        for (int i = 1; i < n; i++)
        {
            Complex m = diag[i] - sub * c[i - 1];
            c[i] = sup / m;
            d[i] = (rhs[i] - sub * d[i - 1]) / m;
        }
        for (int i = n - 2; i >= 0; i--) d[i] -= c[i] * d[i + 1];
        return d;
    }

    /// <summary>One Crank-Nicolson step: (1 + i dt H/2) psi' = (1 - i dt H/2) psi, which keeps the norm.
    /// H is taken from the potential's lowest value, a shift that only changes the global phase but
    /// keeps the step accurate for the low states.</summary>
    public static Complex[] Step(Complex[] psi, double[] potential, double dx, double mass, double dt)
    {
        int n = psi.Length;
        double off = -1 / (2 * mass * dx * dx);
        double floor = double.MaxValue;
        foreach (double v in potential) floor = Math.Min(floor, v);
        Complex half = new Complex(0, dt / 2);
        var diag = new Complex[n];
        var rhs = new Complex[n];
        for (int i = 0; i < n; i++)
        {
            Complex h = psi[i] * (-2 * off + potential[i] - floor);
            if (i > 0) h += off * psi[i - 1];
            if (i < n - 1) h += off * psi[i + 1];
            rhs[i] = psi[i] - half * h;
            diag[i] = 1 + half * (-2 * off + potential[i] - floor);
        }
        return SolveTridiagonal(half * off, diag, half * off, rhs);
    }

    /// <summary>The ground state of the potential, by inverse iteration below its lowest value.</summary>
    public static Complex[] GroundState(double[] potential, double dx, double mass)
    {
        int n = potential.Length;
        double off = -1 / (2 * mass * dx * dx);
        double shift = double.MaxValue;
        foreach (double v in potential) shift = Math.Min(shift, v);
        shift -= 1;
        var diag = new Complex[n];
        var psi = new Complex[n];
        for (int i = 0; i < n; i++)
        {
            diag[i] = -2 * off + potential[i] - shift;
            psi[i] = 1;
        }
        for (int k = 0; k < 80; k++) psi = Normalize(SolveTridiagonal(off, diag, off, psi), dx);
        return psi;
    }

    public static Complex[] Normalize(Complex[] psi, double dx)
    {
        double norm = 0;
        foreach (Complex c in psi) norm += c.Real * c.Real + c.Imaginary * c.Imaginary;
        norm = Math.Sqrt(norm * dx);
        for (int i = 0; i < psi.Length; i++) psi[i] /= norm;
        return psi;
    }

    /// <summary>|&lt;a|b&gt;|^2 for normalized wave functions.</summary>
    public static double Overlap(Complex[] a, Complex[] b, double dx)
    {
        Complex sum = 0;
        for (int i = 0; i < a.Length; i++) sum += Complex.Conjugate(a[i]) * b[i];
        double m = sum.Magnitude * dx;
        return m * m;
    }

    public static double Energy(Complex[] psi, double[] potential, double dx, double mass)
    {
        double off = -1 / (2 * mass * dx * dx);
        Complex sum = 0;
        for (int i = 0; i < psi.Length; i++)
        {
            Complex h = psi[i] * (-2 * off + potential[i]);
            if (i > 0) h += off * psi[i - 1];
            if (i < psi.Length - 1) h += off * psi[i + 1];
            sum += Complex.Conjugate(psi[i]) * h;
        }
        return sum.Real * dx;
    }
}
