/*
 * Provides one shared component that holds prefabs and animation clips, looked up by name.
 * GetTaskAnimationHelper returns the first one found in the scene and creates an empty one if none
 * exists. Both lookups return the first match or null. The add methods skip entries already in the
 * list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TaskAnimationHelper : MonoBehaviour
{
    public List<GameObject> SpawnPrefabs = new List<GameObject>();
    public List<AnimationClip> AnimationClips = new List<AnimationClip>();

    public static TaskAnimationHelper GetTaskAnimationHelper()
    {
        TaskAnimationHelper taskAnimationHelper = Object.FindObjectOfType<TaskAnimationHelper>();
        if (taskAnimationHelper == null)
        {
            GameObject animationGameObject = new GameObject("TaskAnimationHelper");
            taskAnimationHelper = animationGameObject.AddComponent<TaskAnimationHelper>();
        }

        return taskAnimationHelper;
    }

    public GameObject GetSpawnPrefab(string name)
    {
        // Names need not be unique, so only the first prefab with a given name is reachable.
        return SpawnPrefabs.FirstOrDefault(spawnPrefab => spawnPrefab.name == name);
    }

    public void AddSpawnPrefab(GameObject prefab)
    {
        if (!SpawnPrefabs.Contains(prefab))
        {
            SpawnPrefabs.Add(prefab);
        }
    }

    public AnimationClip GetAnimationClip(string name)
    {
        return AnimationClips.FirstOrDefault(clip => clip.name == name);
    }

    public void AddAnimationClip(AnimationClip clip)
    {
        if (!AnimationClips.Contains(clip))
        {
            AnimationClips.Add(clip);
        }
    }
}
