/*
 * Holds a serializable question text, its key and two scale labels.
 */
using System;

[Serializable]
public class RatingQuestion
{
    public string Key;
    public string Question;
    public string LowScale;
    public string HighScale;
}
