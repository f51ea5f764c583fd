// Stand-in for DOTween (DG.Tweening): float and Vector3 tweens and RectTransform.DOAnchorPos, moved by the
// Player's loop with Time.deltaTime.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InOutQuad }

    public enum LogBehaviour { Default }

    public class Tweener {
        readonly Action<float> apply;
        readonly float duration;
        float elapsed;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        internal object target;
        internal bool killed;

        internal Tweener(Action<float> apply, float duration) {
            this.apply = apply;
            this.duration = duration;
        }

        public Tweener SetEase(Ease ease) {
            this.ease = ease;
            return this;
        }

        public Tweener SetTarget(object target) {
            this.target = target;
            return this;
        }

        public Tweener OnComplete(TweenCallback action) {
            onComplete = action;
            return this;
        }

        internal void Tick(float deltaTime) {
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(Eased(t));
            if (t < 1) return;
            killed = true;
            if (onComplete != null) onComplete();
        }

        float Eased(float t) {
            switch (ease) {
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween {
        static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// An empty body: the recycling, safe mode and log settings are all ignored, whereas
        /// DOTween applies them.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
            float start = getter();
            return Add(new Tweener(t => setter(start + (endValue - start) * t), duration));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
            Vector3 start = getter();
            return Add(new Tweener(t => setter(start + (endValue - start) * t), duration));
        }

        /// Stops the tweens of that target; none completes.
        public static void Kill(object target) {
            foreach (var tween in tweens) {
                if (Equals(tween.target, target)) tween.killed = true;
            }
        }

        /// Stops every tween; none completes.
        public static void KillAll() {
            Clear();
        }

        public static void Clear() {
            foreach (var tween in tweens) tween.killed = true;
            tweens.Clear();
        }

        static Tweener Add(Tweener tween) {
            tweens.Add(tween);
            return tween;
        }

        internal static void Tick(float deltaTime) {
            foreach (var tween in tweens.ToArray()) {
                if (!tween.killed) UnityEngine.SceneManagement.Player.Guard(() => tween.Tick(deltaTime));
            }
            tweens.RemoveAll(tween => tween.killed);
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
            return DOTween.To(() => (Vector3)target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }
    }
}

namespace DG.Tweening.Plugins {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
