/*
 * Builds a tree of tasks from JSON and runs it frame by frame from the task with id 0. If the JSON
 * names an animation scene that is not loaded yet, the scene is loaded additively and building
 * waits for Unity's sceneLoaded event. The parsed node is kept until then. Start can be called
 * before the build finishes: it sets a flag and the load handler starts the tree. Update ticks the
 * root only between Start and Finish.
 */
using SimpleJSON;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TaskAnimation
{
    private Task m_RootTask;
    private bool m_Finished;
    /// <summary>
    /// Maps integer task ids from the JSON to their task instances. It is used for root selection
    /// and for linking children.
    /// </summary>
    private Hashtable m_Tasks = new Hashtable();
    private JSONNode m_AfterSceneLoadNode;
    private bool m_StartAfterLoad;
    private bool m_Started;

    public TaskAnimation(Task rootTask)
    {
        m_RootTask = rootTask;
    }

    public TaskAnimation(string jsonFilePath)
    {
        JSONNode rootNode = JSONNode.LoadFromFile(jsonFilePath);

        if (CheckToLoadAdditionalScene(rootNode) == false)
        {
            CreateTasksFromJson(rootNode);
        }
        else
        {
            m_AfterSceneLoadNode = rootNode;
        }
    }

    public TaskAnimation(TextAsset jsonTextAsset)
    {
        JSONNode rootNode = JSONNode.LoadFromTextAsset(jsonTextAsset);

        if (CheckToLoadAdditionalScene(rootNode) == false)
        {
            CreateTasksFromJson(rootNode);
        }
        else
        {
            m_AfterSceneLoadNode = rootNode;
        }
    }

    /// <summary>
    /// Returns true only when loading has begun and building must wait. If the named scene is
    /// already open, or no name is given, it returns false and the caller builds at once.
    /// </summary>
    private bool CheckToLoadAdditionalScene(JSONNode rootNode)
    {
        if (rootNode["animSceneName"].IsString)
        {
            string sceneName = rootNode["animSceneName"];

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == sceneName)
                {
                    return false;
                }
            }

            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

            // The handler unsubscribes itself once the named scene has loaded.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;

            return true;
        }

        return false;
    }

    /// <summary>
    /// The node is stored only after the constructor returns, so the null check makes this ignore
    /// any load until then. It also ignores scenes with other names. The handler unsubscribes after
    /// its first match, so the tasks are built once.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene sceneLoaded, LoadSceneMode loadMode)
    {
        if (m_AfterSceneLoadNode != null && sceneLoaded.name == m_AfterSceneLoadNode["animSceneName"])
        {
            CreateTasksFromJson(m_AfterSceneLoadNode);
            m_AfterSceneLoadNode = null;
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;

            if (m_StartAfterLoad)
            {
                Start();
            }
        }
    }

    private void CreateTasksFromJson(JSONNode rootNode)
    {
        foreach (JSONNode taskNode in rootNode["tasks"].Children)
        {
            // The finish task is the only one built with a reference to this animation. It takes
            // no taskData and is never chosen as root.
            if (taskNode["class"] == "FinishAnimationTask")
            {
                FinishAnimationTask task = new FinishAnimationTask(this);
                int taskId = taskNode["id"].AsInt;
                m_Tasks.Add(taskId, task);
            }
            else
            {
                // Every other class name is resolved by reflection and needs a parameterless
                // constructor. Duplicate ids make Hashtable.Add throw.
                System.Type taskClass = System.Type.GetType(taskNode["class"]);
                Task task = (Task)System.Activator.CreateInstance(taskClass);
                task.LoadFromJSON(taskNode["taskData"].AsObject);

                int taskId = taskNode["id"].AsInt;
                m_Tasks.Add(taskId, task);

                if (taskId == 0)
                {
                    m_RootTask = task;
                }
            }
        }

        // Linking runs as a separate pass so a task can list children that appear later in the
        // array.
        ConnectTasksFromJson(rootNode);
    }

    private void ConnectTasksFromJson(JSONNode rootNode)
    {
        foreach (JSONNode taskNode in rootNode["tasks"].Children)
        {
            JSONNode childrenNode = taskNode["children"];

            if (childrenNode.IsArray)
            {
                Task task;
                int taskId = taskNode["id"].AsInt;
                task = (Task)m_Tasks[taskId];

                if (task != null)
                {
                    JSONArray childIds = childrenNode.AsArray;

                    foreach (JSONNode childId in childIds)
                    {
                        // The Hashtable indexer returns null for an unknown id, so missing
                        // children are skipped silently.
                        Task childTask = (Task)m_Tasks[childId.AsInt];

                        if (childTask != null)
                        {
                            task.AddChild(childTask);
                        }
                    }
                }
            }
        }
    }

    public void Start()
    {
        // If building is still waiting for the scene, or the tree has already started, this only
        // records the request. The load handler acts on it.
        if (m_AfterSceneLoadNode == null && m_Started == false)
        {
            m_RootTask.Start();
            m_Started = true;
        }
        else
        {
            m_StartAfterLoad = true;
        }
    }

    public void Update()
    {
        if (m_Started && !m_Finished)
        {
            // The root task receives Unity's frame counter.
            m_RootTask.Update(Time.frameCount);
        }
    }

    public bool IsFinished()
    {
        return m_Finished;
    }

    public void Finish()
    {
        m_Finished = true;
    }
}
