/*
 * Reflection and formatting helpers with no shared state. FindAllDerivedTypes lists types
 * assignable to T, and GetAllDerivedClassNamesOfType reduces that list to short type names.
 * CreateNewObjectFromType instantiates a given type, and GetTimeString turns a millisecond
 * duration into short text such as "1h 2m 3s".
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System;
using System.Linq;

public class GHHelper
{

    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor and throws otherwise.
    /// </summary>
    public static object CreateNewObjectFromType(Type type)
    {
        return Activator.CreateInstance(type);
    }

    public static List<string> GetAllDerivedClassNamesOfType<T>()
    {
        List<Type> list = FindAllDerivedTypes<T>();

        List<string> names = new List<string>();

        for (int i = 0; i < list.Count; i++)
        {
            names.Add(list[i].Name);
        }

        return names;
    }

    public static List<Type> FindAllDerivedTypes<T>()
    {
        // Only the assembly that declares T is scanned, and abstract classes and interfaces
        // assignable to T are returned as well.
        var assembly = Assembly.GetAssembly(typeof(T));
        var derivedType = typeof(T);
        return assembly
            .GetTypes()
            .Where(t =>
                t != derivedType &&
                derivedType.IsAssignableFrom(t)
                ).ToList();
    }

    public static string GetTimeString(long timeInMS)
    {
        string tString = string.Empty;
        var time = TimeSpan.FromMilliseconds(timeInMS);

        //Add days if they exist
        int foundUnits = 0;

        if (time.Days > 0)
        {
            tString += time.Days + "d ";
            foundUnits++;
        }
        if (time.Hours > 0)
        {
            tString += time.Hours + "h ";
            foundUnits++;
        }
        if (time.Minutes > 0)
        {
            tString += time.Minutes + "m ";
            foundUnits++;
        }
        // Seconds appear only when fewer than three nonzero larger units were written, so 90061000
        // ms gives "1d 1h 1m"; zero units are skipped, so one day and five seconds gives "1d 5s".
        if (foundUnits < 3 && time.Seconds > 0)
        {
            tString += time.Seconds + "s ";
            foundUnits++;
        }

        //Remove trailing whitespace
        if (tString.Length > 2)
        {
            // Every nonempty result ends in a space here, while durations under one second leave
            // the string empty.
            tString = tString.Substring(0, tString.Length - 1);
        }

        return tString;
    }

    public static void CreateScriptableAsset<T>() where T : ScriptableObject
    {
    }
}
