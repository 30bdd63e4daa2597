// Stand-in for Unity's Post Processing stack: plain state, as the renderer is not here.
using UnityEngine;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject { }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessLayer : Behaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing }

        public struct FastApproximateAntialiasing
        {
            public bool fastMode;
        }

        public Antialiasing antialiasingMode;
        FastApproximateAntialiasing fxaa;

        /// <summary>Handed out as a copy: a change counts once it is set back.</summary>
        public FastApproximateAntialiasing fastApproximateAntialiasing { get { return fxaa; } set { fxaa = value; } }
    }
}
