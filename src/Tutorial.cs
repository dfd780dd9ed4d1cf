/*
 * A serializable tutorial entry: a Tag used for lookup, text, an image, the DependendTutorials
 * array and the number of gameplays required.
 */
using UnityEngine;
using System;

[Serializable]
public class Tutorial
{
	public string Tag;
	public string Text;
	public Sprite Image;
    public string[] DependendTutorials;
    public int GameplaysRequired;
}
