/*
 * A tutorial asset loaded lazily from Resources under "TutorialDatabase" and cached statically.
 * GetTutorial returns the first entry whose Tag matches, or null when none matches.
 */
using UnityEngine;

public class TutorialDatabase : ScriptableObject
{
	public Tutorial[] Tutorials;
	private static TutorialDatabase m_LoadedDatabase;
	
	public Tutorial GetTutorial(string tutorialTag)
	{
		foreach(Tutorial tutorial in Tutorials)
		{
			if(tutorial.Tag == tutorialTag)
			{
				return tutorial;
			}
		}
		
		return null;
	}

	public static TutorialDatabase GetDatabase()
	{
		if(m_LoadedDatabase)
		{
			return m_LoadedDatabase;
		}
		else
		{
			m_LoadedDatabase = Resources.Load<TutorialDatabase>("TutorialDatabase");
			return m_LoadedDatabase;
		}
	}
}
