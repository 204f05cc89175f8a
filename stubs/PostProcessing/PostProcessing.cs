// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing): volume, layer, profile and effect settings keep what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing {
    public class PostProcessLayer : MonoBehaviour {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Antialiasing antialiasingMode;
    }

    public class PostProcessVolume : MonoBehaviour {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : Object {
        public readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>
        /// Adds a second entry when that type is already in the profile, whereas Unity's profile
        /// throws instead.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new() {
            T s = new T();
            settings.Add(s);
            return s;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings {
            outSetting = settings.Find(s => s is T) as T;
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings {
        public bool active = true;
    }

    public class AmbientOcclusion : PostProcessEffectSettings {}
    public class Bloom : PostProcessEffectSettings {}
    public class MotionBlur : PostProcessEffectSettings {}
}
