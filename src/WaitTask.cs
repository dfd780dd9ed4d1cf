/*
 * Finishes after a set number of seconds, counted down by frame time; a zero wait finishes in
 * OnStart, and only the wait time is saved.
 */
using SimpleJSON;
using UnityEngine;

public class WaitTask : Task 
{
    private float m_WaitTime;
    private float m_Timer;

    public WaitTask()
    {
    }

    public WaitTask(float waitTime)
    {
        m_WaitTime = waitTime;
    }

    public override bool OnStart()
    {
        m_Timer = m_WaitTime;
        return m_WaitTime == 0;
    }

    public override bool OnUpdate()
    {
        m_Timer -= Time.deltaTime;
        // A negative wait also ends on the first update.
        return m_Timer <= 0;
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        saveObject["time"] = new JSONNumber(m_WaitTime);
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        m_WaitTime = loadObject["time"].AsFloat;
    }
}
