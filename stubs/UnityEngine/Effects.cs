// Stand-in for the Unity engine: effects that keep their values and show nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
    }

    public class ParticleSystem : Component
    {
        public float gravityModifier, startSize, startLifetime;
        public void Clear() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        /// <summary>
        /// Does nothing here, while Unity's call brings the layout and geometry of every canvas up
        /// to date at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    /// <summary>Keeps its line's points and draws nothing.</summary>
    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) { positions = (Vector3[])points.Clone(); }
    }
}
