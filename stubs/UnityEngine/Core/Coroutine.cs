// Stand-in for Unity's coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame) and the scheduler that resumes them in EngineHost's frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Scaled time, as Unity's.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Request, Routine }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;            // resume no earlier than this frame
        internal float m_Time;           // Seconds: resume once Time.time reaches this
        internal WWW m_Request;          // Request: resume once it is done
        internal readonly List<Coroutine> m_Waiting = new List<Coroutine>();   // coroutines that yielded this one

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_GameObject.m_Live || owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            if (co.m_Done) return;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Finish(co);
                EngineHost.ReportException(e);
                return;
            }
            if (!more) { Finish(co); return; }
            co.m_Frame = Time.frameCount + 1;
            // Any other yielded value, null included, waits one frame; Unity also waits on kinds
            // not handled here, such as AsyncOperation and WaitForFixedUpdate.
            co.m_Wait = Coroutine.Wait.NextFrame;
            switch (co.m_Routine.Current)
            {
                case WaitForSeconds w:
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_Time = Time.time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                    co.m_Frame = Time.frameCount;
                    break;
                case WWW request:
                    co.m_Wait = Coroutine.Wait.Request;
                    co.m_Request = request;
                    break;
                case Coroutine child:
                    WaitFor(co, child);
                    break;
                case IEnumerator nested:
                    WaitFor(co, Start(co.m_Owner, nested));
                    break;
            }
        }

        static void WaitFor(Coroutine co, Coroutine child)
        {
            if (child == null || child.m_Done) return;   // resumes next frame
            co.m_Wait = Coroutine.Wait.Routine;
            child.m_Waiting.Add(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Running.Remove(co);
            foreach (Coroutine waiting in co.m_Waiting.ToArray()) Advance(waiting);
        }

        // After Update: coroutines waiting a frame, for seconds, or for a request.
        internal static void RunFrame()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done || Time.frameCount < co.m_Frame) continue;
                bool ready = co.m_Wait == Coroutine.Wait.NextFrame
                    || (co.m_Wait == Coroutine.Wait.Seconds && Time.time >= co.m_Time)
                    || (co.m_Wait == Coroutine.Wait.Request && co.m_Request.m_IsDone);
                if (ready) Advance(co);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= co.m_Frame) Advance(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = s_Running.Count - 1; i >= 0; i--)
            {
                Coroutine co = s_Running[i];
                if (!ReferenceEquals(co.m_Owner, owner)) continue;
                co.m_Done = true;
                s_Running.RemoveAt(i);
            }
        }

        internal static void Clear() { s_Running.Clear(); }
    }
}
