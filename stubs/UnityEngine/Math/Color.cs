// Stand-in for Unity's UnityEngine.Color, ColorUtility, Gradient, GradientColorKey and GradientAlphaKey: RGBA colours and colour ramps.
using System;

namespace UnityEngine {
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);

        public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }

        public static Color HSVToRGB(float h, float s, float v) {
            float h6 = (h - Mathf.Floor(h)) * 6f, f = h6 - Mathf.Floor(h6);
            float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch ((int)h6) {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public static void RGBToHSV(Color c, out float h, out float s, out float v) {
            float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b));
            v = max;
            s = max > 0 ? d / max : 0;
            if (d == 0) h = 0;
            else if (max == c.r) h = (c.g - c.b) / d / 6f;
            else if (max == c.g) h = (2 + (c.b - c.r) / d) / 6f;
            else h = (4 + (c.r - c.g) / d) / 6f;
            if (h < 0) h += 1;
        }

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public static Color operator *(Color x, float f) => new Color(x.r * f, x.g * f, x.b * f, x.a * f);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class ColorUtility {
        // "#RRGGBB" or "#RRGGBBAA".
        public static bool TryParseHtmlString(string s, out Color color) {
            color = default;
            // Only #RRGGBB and #RRGGBBAA parse in this stub; Unity also accepts #RGB, #RGBA and
            // colour names such as red, for which this returns false.
            string h = s != null && s.StartsWith("#") ? (s.Length == 7 ? s.Substring(1) + "FF" : s.Substring(1)) : "";
            if (h.Length != 8 || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public struct GradientColorKey {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Blends between its keys (white, opaque by default); clamps outside the first and last key.
    public class Gradient {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public Color Evaluate(float t) {
            Color c = Sample(colorKeys, t, k => k.time, k => k.color, Color.Lerp);
            c.a = Sample(alphaKeys, t, k => k.time, k => k.alpha, Mathf.Lerp);
            return c;
        }

        static T Sample<K, T>(K[] k, float t, Func<K, float> time, Func<K, T> val, Func<T, T, float, T> lerp) {
            int i = 0;
            while (i < k.Length && time(k[i]) < t) i++;
            if (i == 0) return val(k[0]);
            if (i == k.Length) return val(k[i - 1]);
            return lerp(val(k[i - 1]), val(k[i]), Mathf.InverseLerp(time(k[i - 1]), time(k[i]), t));
        }
    }
}
