// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: a curve of keys evaluated by cubic Hermite interpolation.
namespace UnityEngine {
    public struct Keyframe {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    // Keys sorted by time; clamps to the first and last value outside them.
    public class AnimationCurve {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float t) {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            int i = 1;
            while (i < keys.Length && keys[i].time < t) i++;
            if (i == keys.Length) return keys[i - 1].value;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
