/*
 * A scriptable asset listing storylines. It is loaded lazily from Resources under "StoryDatabase"
 * and cached in a static field after the first call.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryDatabase : ScriptableObject
{
    public List<Storyline> Storylines;
    private static StoryDatabase m_LoadedDatabase;

    public static StoryDatabase GetDatabase()
    {
        if (m_LoadedDatabase)
        {
            return m_LoadedDatabase;
        }
        else
        {
            m_LoadedDatabase = Resources.Load<StoryDatabase>("StoryDatabase");
            return m_LoadedDatabase;
        }
    }
}
