// Stand-in for EZCameraShake's CameraShaker and CameraShakeInstance: keeps the running shakes and ends them after their fades; the camera is not moved.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake {
    public class CameraShaker : MonoBehaviour {
        public static CameraShaker Instance;
        public readonly List<CameraShakeInstance> ShakeInstances = new List<CameraShakeInstance>();

        void Awake() { Instance = this; }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime) {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime);
            s.StartFadeOut(fadeOutTime);
            ShakeInstances.Add(s);
            return s;
        }

        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime) {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime);
            ShakeInstances.Add(s);
            return s;
        }

        void Update() {
            foreach (var s in ShakeInstances) s.tempo += Time.deltaTime;
            ShakeInstances.RemoveAll(s => s.fim >= 0 && s.tempo >= s.fim);
        }
    }

    public class CameraShakeInstance {
        public float Magnitude, Roughness;
        internal float tempo, fadeIn, fim = -1;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime) {
            Magnitude = magnitude;
            Roughness = roughness;
            fadeIn = fadeInTime;
        }

        // The shake ends fadeOutTime from now, or from the end of its fade-in if that is still running.
        public void StartFadeOut(float fadeOutTime) { fim = System.Math.Max(tempo, fadeIn) + fadeOutTime; }
    }
}
