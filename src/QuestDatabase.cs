/*
 * A scriptable asset holding the easy and hard quest lists. It is loaded lazily from Resources
 * under "QuestDatabase" and cached in a static field for later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDatabase : ScriptableObject
{
    public List<Quest> EasyQuests;
    public List<Quest> HardQuests;
    private static QuestDatabase m_LoadedDatabase;

    public static QuestDatabase GetDatabase()
    {
        if (m_LoadedDatabase)
        {
            return m_LoadedDatabase;
        }
        else
        {
            m_LoadedDatabase = Resources.Load<QuestDatabase>("QuestDatabase");
            return m_LoadedDatabase;
        }
    }
}
