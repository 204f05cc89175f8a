// Stand-in for DOTween's shortcut extensions (DG.Tweening DOScale, DOMove, DOAnchorPos, DOFade, DOColor, DOValue, DOJump, DORotate, DOShakePosition): the ones the game calls, as tweeners.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        static float L(float a, float b, float k) { return k >= 1f ? b : a + (b - a) * k; }
        static Vector3 L(Vector3 a, Vector3 b, float k) { return k >= 1f ? b : a + (b - a) * k; }

        public static Tweener DOScale(this Transform t, float endValue, float duration) {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.localScale, k => t.localScale = L(s, endValue, k));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.position, k => t.position = L(s, endValue, k));
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) {
            float s = 0;
            return new Tweener(t, duration, () => s = t.position.y, k => { Vector3 p = t.position; p.y = L(s, endValue, k); t.position = p; });
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.localPosition, k => t.localPosition = L(s, endValue, k));
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) {
            float s = 0;
            return new Tweener(t, duration, () => s = t.localPosition.x, k => { Vector3 p = t.localPosition; p.x = L(s, endValue, k); t.localPosition = p; });
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) {
            float s = 0;
            return new Tweener(t, duration, () => s = t.localPosition.y, k => { Vector3 p = t.localPosition; p.y = L(s, endValue, k); t.localPosition = p; });
        }

        // Moves to endValue while hopping numJumps times jumpPower high.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) {
            // This stub returns a Tweener; DOTween's DOJump returns a Sequence.
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.position, k => {
                float f = k * numJumps % 1f;
                t.position = L(s, endValue, k) + new Vector3(0, k >= 1f ? 0 : jumpPower * 4 * f * (1 - f), 0);
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) {
            Vector3 s = default;
            // Each Euler angle is lerped separately, so going from 350 to 10 turns back through
            // 180; DOTween's default RotateMode.Fast takes the shortest way.
            return new Tweener(t, duration, () => s = t.eulerAngles, k => t.eulerAngles = L(s, endValue, k));
        }

        // Shakes the local position around where it started, fading out if asked, and puts it back at the end.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.localPosition, k => {
                // The randomness and snapping arguments are ignored, which gives a fixed cos/sin
                // path; DOTween varies the shake direction by randomness and rounds values to
                // integers when snapping is true.
                float a = k * duration * vibrato * 2 * Mathf.PI, f = k >= 1f ? 0 : strength * (fadeOut ? 1 - k : 1);
                t.localPosition = s + new Vector3(Mathf.Cos(a), Mathf.Sin(a * 1.3f), 0) * f;
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) {
            float s = 0;
            return new Tweener(t, duration, () => s = t.anchoredPosition.x, k => { Vector2 p = t.anchoredPosition; p.x = L(s, endValue, k); t.anchoredPosition = p; });
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) {
            float s = 0;
            return new Tweener(t, duration, () => s = t.anchoredPosition.y, k => { Vector2 p = t.anchoredPosition; p.y = L(s, endValue, k); t.anchoredPosition = p; });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration) {
            float s = 0;
            return new Tweener(g, duration, () => s = g.color.a, k => { Color c = g.color; c.a = L(s, endValue, k); g.color = c; });
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) {
            float s = 0;
            return new Tweener(g, duration, () => s = g.alpha, k => g.alpha = L(s, endValue, k));
        }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) {
            Color s = default;
            return new Tweener(g, duration, () => s = g.color,
                k => g.color = new Color(L(s.r, endValue.r, k), L(s.g, endValue.g, k), L(s.b, endValue.b, k), L(s.a, endValue.a, k)));
        }
        public static Tweener DOValue(this Slider s, float endValue, float duration) {
            float v = 0;
            return new Tweener(s, duration, () => v = s.value, k => s.value = L(v, endValue, k));
        }
    }
}
