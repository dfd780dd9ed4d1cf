// Stand-in for DOTween's DG.Tweening.DOTween: keeps the live tweens and advances them when the engine's frame loop calls ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Standalone tweens and sequences; a tween appended to a sequence leaves this list and runs inside it.
        static readonly List<Tween> tweens = new List<Tween>();

        // Nothing is pooled here and the log level is DOTween's default; the game asks for safe mode, which is always on (see Safe).
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // Called by the engine's frame loop once a frame, after LateUpdate: moves every live tween on by the
        // scaled frame time, or by the unscaled one after SetUpdate(true). Tweens created meanwhile start next frame.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                float dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (dt <= 0) continue; // a paused clock does not move (nor start) a tween
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay) continue;
                    dt = t.elapsedDelay - t.delay;
                }
                if (!t.Goto(t.position + dt) || t.position >= t.duration) Kill(t); // auto-kill on completion
            }
        }

        internal static T Register<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void Unregister(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Kill(Tween t)
        {
            t.Deactivate();
            tweens.Remove(t);
        }

        // The engine starting afresh (EngineHost.Start) drops every live tween, as a new run of the game has none.
        internal static void Clear()
        {
            foreach (Tween t in tweens.ToArray()) Kill(t);
        }

        // Safe mode: runs a setter or callback; an exception is logged and reported as a failure (false).
        internal static bool Safe(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween safe mode caught an error in a tween: " + e);
                return false;
            }
        }
    }
}
