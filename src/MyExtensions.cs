/*
 * Fisher–Yates in-place shuffle; integer Random.Range excludes its upper bound, so k runs from 0
 * to n.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

static class MyExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
