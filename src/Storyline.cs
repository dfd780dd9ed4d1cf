/*
 * Serializable story data: a contact's name and picture plus an ordered list of messages. Each
 * message has a reply flag, a delay in minutes, a scene name and a level animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Storyline
{
	public string ContactName;
	public Sprite ContactPicture;
	public List<StoryMessage> Messages;
}

[Serializable]
public class StoryMessage
{
    public string Message;
    public bool IsReply;
	public int DelayInMinutes;
    public string SceneToGo;
	public LevelAnimation StoryAnimation;
}
