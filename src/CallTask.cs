/*
 * Wraps a delegate and its argument array as a task that makes one call when it starts and then
 * returns true; a null delegate is skipped.
 */
using UnityEngine;

public class CallTask : Task 
{
    public delegate void CallFunction(params object[] args);
    private CallFunction m_CallFunction;
    private object[] m_Args;
    public CallTask()
    {
    }

    public CallTask(CallFunction callFunction, params object[] args)
    {
        m_CallFunction = callFunction;
        m_Args = args;
    }

    public override bool OnStart()
    {
        if(m_CallFunction != null)
        {
            m_CallFunction(m_Args);
        }

        return true;
    }
}
