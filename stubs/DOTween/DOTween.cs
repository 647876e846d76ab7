// Stand-in for DOTween (DG.Tweening): the DO* tweens the game calls, advanced each frame on virtual time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack, OutBounce, OutExpo, OutSine, OutQuad }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { LocalAxisAdd }

    public class Tween
    {
        static readonly List<Tween> all = new List<Tween>();
        static GameObject runner;
        internal Component target;
        Func<Action<float>> begin;
        Action<float> set;
        Action done;
        Ease ease = Ease.OutQuad;
        LoopType loopType;
        int loops = 1;
        float duration, delay;
        double time;
        bool unscaled, killed;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnComplete(Action action) { done = action; return this; }

        static void ResetState() { all.Clear(); runner = null; }

        /// <summary>A tween of target whose begin() takes the start values and returns the setter for eased progress.</summary>
        internal static Tween Start(Component target, float duration, Func<Action<float>> begin)
        {
            if (runner == null) { runner = new GameObject("[DOTween]", typeof(Runner)); UnityEngine.Object.DontDestroyOnLoad(runner); }
            var t = new Tween { target = target, duration = duration, begin = begin };
            all.Add(t);
            return t;
        }

        internal static void Kill(Component target) => all.RemoveAll(t => t.target == target && (t.killed = true));

        void Kill() { killed = true; all.Remove(this); }

        internal static void Advance()
        {
            foreach (Tween t in all.ToArray())
            {
                if (t.killed) continue;
                try
                {
                    if (t.target.gameObject.destroyed) t.Kill();
                    else if (t.Step()) { t.Kill(); t.done?.Invoke(); }
                }
                catch (Exception e) { t.Kill(); Engine.Report(e); }
            }
        }

        /// <summary>Sets this frame's value; true once the last loop has ended.</summary>
        bool Step()
        {
            double p = (time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime) - delay;
            if (p < -1e-6) return false;
            if (set == null) set = begin();
            bool end = loops >= 0 && p >= duration * loops - 1e-6;
            int loop = end ? loops - 1 : (int)(p / duration);
            float f = end ? 1 : (float)(p / duration - loop);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            set((loopType == LoopType.Incremental ? loop : 0) + Eval(ease, f));
            return end;
        }

        static float Eval(Ease ease, float t)
        {
            if (t >= 1) return 1;
            const float s = 1.70158f; // back overshoot: dips/overshoots by 10%
            float u = t - 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return u * u * ((s + 1) * u + s) + 1;
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutBounce:
                    // A fall, then hops each half as long and a quarter as high as the one before (x in units of 1/2.75).
                    float x = t * 2.75f;
                    if (x < 1) return x * x;
                    for (float from = 1, w = 1; ; from += w, w /= 2)
                        if (x < from + w || w <= 0.25f) { float d = x - from - w / 2; return 1 - w * w / 4 + d * d; }
                default: return 1 - u * u;
            }
        }

        sealed class Runner : MonoBehaviour
        {
            void Update() => Advance();
        }
    }

    public static class DOExtensions
    {
        static Tween Float(Component c, float end, float duration, Func<float> get, Action<float> set) =>
            Tween.Start(c, duration, () => { float a = get(); return e => set(a * (1 - e) + end * e); });

        static Tween Vector(Component c, Vector3 end, float duration, Func<Vector3> get, Action<Vector3> set) =>
            Tween.Start(c, duration, () => { Vector3 a = get(); return e => set(a * (1 - e) + end * e); });

        /// <summary>Stops the target's tweens without completing them.</summary>
        public static void DOKill(this Component target) => Tween.Kill(target);

        public static Tween DOMove(this Transform t, Vector3 end, float duration, bool snapping) =>
            Vector(t, end, duration, () => t.position, v => t.position = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v);

        public static Tween DOMoveY(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; });

        public static Tween DOLocalMoveX(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.localPosition.x, v => t.localPosition.x = v);

        public static Tween DOLocalMoveY(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.localPosition.y, v => t.localPosition.y = v);

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            Vector(t, end, duration, () => t.localScale, v => t.localScale = v);

        public static Tween DOScaleX(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.localScale.x, v => t.localScale.x = v);

        public static Tween DOScaleY(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.localScale.y, v => t.localScale.y = v);

        /// <summary>LocalAxisAdd: the euler change is added to the start local rotation.</summary>
        public static Tween DORotate(this Transform t, Vector3 change, float duration, RotateMode mode) =>
            Tween.Start(t, duration, () => { Quaternion a = t.localRotation; return e => t.localRotation = a * Quaternion.Euler(change * e); });

        public static Tween DOLocalRotate(this Transform t, Vector3 change, float duration, RotateMode mode) => t.DORotate(change, duration, mode);

        /// <summary>Swings toward start+punch and back, vibrato half-swings shrinking to the start; elasticity scales the swings past the start.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Tween.Start(t, duration, () =>
            {
                Vector3 a = t.localScale;
                return e =>
                {
                    float w = (float)Math.Sin(Math.PI * vibrato * e);
                    t.localScale = a + punch * ((1 - e) * (w < 0 ? w * elasticity : w));
                };
            });

        /// <summary>vibrato random offsets a second, shrinking to the start; each turns about randomness degrees from the reverse of the last.</summary>
        public static Tween DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness = 90) =>
            Tween.Start(t, duration, () =>
            {
                Vector3 a = t.localPosition, dir = default;
                int step = -1;
                double angle = UnityEngine.Random.Range(0f, 360f);
                return e =>
                {
                    int s = (int)(e * duration * vibrato);
                    if (s != step)
                    {
                        step = s;
                        angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                        dir = new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180));
                    }
                    t.localPosition = a + dir * (strength * (1 - e));
                };
            });

        public static Tween DOAnchorPosX(this RectTransform t, float end, float duration) =>
            Float(t, end, duration, () => t.anchoredPosition.x, v => t.anchoredPosition.x = v);

        public static Tween DOAnchorPosY(this RectTransform t, float end, float duration) =>
            Float(t, end, duration, () => t.anchoredPosition.y, v => t.anchoredPosition.y = v);

        public static Tween DOFade(this Graphic g, float end, float duration) =>
            Float(g, end, duration, () => g.color.a, v => g.color.a = v);

        /// <summary>Types the string in over the duration.</summary>
        public static Tween DOText(this Text t, string end, float duration) =>
            Tween.Start(t, duration, () => e => t.text = end.Substring(0, (int)(Mathf.Clamp01(e) * end.Length + 0.5f)));

        public static Tween DOFade(this SpriteRenderer r, float end, float duration) =>
            Float(r, end, duration, () => r.color.a, v => r.color.a = v);

        public static Tween DOColor(this SpriteRenderer r, Color end, float duration) =>
            Tween.Start(r, duration, () => { Color a = r.color; return e => r.color = e == 1 ? end : Color.LerpUnclamped(a, end, e); });
    }
}
