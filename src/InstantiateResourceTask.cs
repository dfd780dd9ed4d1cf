/*
 * Spawns a copy of a prefab loaded from Resources at a set position and rotation, optionally under
 * a parent. By default the task keeps running until that copy is destroyed. OnStart loads and
 * instantiates the prefab, and OnUpdate reports completion once the new object is gone. The task
 * serializes its path, position, Euler rotation, hold flag and parent name, and on load it finds
 * the parent again by name.
 */
using UnityEngine;
using SimpleJSON;

public class InstantiateResourceTask : Task 
{
    private string m_ResourcePath = string.Empty;
    private Vector3 m_Position = new Vector3();
    private Quaternion m_Rotation = Quaternion.identity;
    private Transform m_Parent;
    private GameObject m_LoadedResource;
    private GameObject m_NewObject;
    /// <summary>
    /// No constructor sets this, so only a loaded task can turn holding off.
    /// </summary>
    private bool m_HoldTillObjectDestroyed = true;

    public InstantiateResourceTask()
    {
    }

    public InstantiateResourceTask(string resourcePath, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        m_ResourcePath = resourcePath;
        m_Position = position;
        m_Rotation = rotation;
        m_Parent = parent;
    }

    public override bool OnStart()
    {
        // An empty path or a failed load returns true without spawning anything.
        if (m_ResourcePath == string.Empty) return true;

        m_LoadedResource = Resources.Load<GameObject>(m_ResourcePath);
        if (m_LoadedResource == null) return true;
        if(m_Parent != null)
        {
            m_NewObject = GameObject.Instantiate(m_LoadedResource, m_Position, m_Rotation, m_Parent);
        }
        else
        {
            m_NewObject = GameObject.Instantiate(m_LoadedResource, m_Position, m_Rotation);
        }
        // With holding on, this returns false and OnUpdate waits for the spawned object.
        return !m_HoldTillObjectDestroyed;
    }

    public override bool OnUpdate()
    {
        // Unity's null comparison also treats a destroyed object as null.
        return (m_NewObject == null);
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        saveObject.Add("path", new JSONString(m_ResourcePath));
        saveObject.Add("pos", JSON.Vector3ToObject(m_Position));
        saveObject.Add("rot", JSON.Vector3ToObject(m_Rotation.eulerAngles));
        saveObject.Add("hold", new JSONBool(m_HoldTillObjectDestroyed));
        if (m_Parent != null)
        {
            saveObject.Add("parent", new JSONString(m_Parent.name));
        }
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        m_ResourcePath = loadObject["path"];
        m_Position = JSON.ObjectToVector3(loadObject["pos"].AsObject);
        m_Rotation = Quaternion.Euler(JSON.ObjectToVector3(loadObject["rot"].AsObject));
        m_HoldTillObjectDestroyed = loadObject["hold"].AsBool;
        // A missing parent key, or a name with no match, leaves the parent as it was.
        if (!loadObject["parent"].IsNull)
        {
            GameObject parent = GameObject.Find(loadObject["parent"]);
            if (parent)
            {
                m_Parent = parent.transform;
            }
        }
    }

    public override void OnPreviewStart()
    {
        // Previewing spawns the object for real through OnStart.
        OnStart();
    }
}
