// What the store's scene builders share: a named object placed under a parent, and a point with a rotation.
using System;
using UnityEngine;

public static class ScenePart
{
    public static GameObject Part(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Transform Point(string name, Transform parent, Vector3 localPosition, Vector3 euler)
    {
        Transform point = Part(name, parent, localPosition).transform;
        point.rotation = Quaternion.Euler(euler.x, euler.y, euler.z);
        return point;
    }
}
