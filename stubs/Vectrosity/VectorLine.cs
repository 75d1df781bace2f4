// Stand-in for Vectrosity: a VectorLine keeps its points and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { None, Fill, Weld }

    public class VectorLine
    {
        public static Canvas canvas = new Canvas();
        public string name;
        public List<Vector2> points2;
        public float lineWidth;
        public Texture texture;
        public Transform drawTransform;

        /// <summary>
        /// Line type and joins are dropped, where Vectrosity keeps them.
        /// </summary>
        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points2 = points;
            lineWidth = width;
        }

        public void Draw() { }
    }
}
