using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs tasks one queued task at a time, fades between facial blend shapes and blinks.
/// </summary>
public class Character : WorkObject
{
    [HideInInspector]
    public NavMeshAgent NavMeshAgent;
    [HideInInspector]
    public Animator Animator;
    [HideInInspector]
    public float WorkSpeed = 1.0f;

    public SkinnedMeshRenderer Face;
    public List<string> EyelidNames = new List<string>(); // List of all eyelid names on face

    private float m_BlendSpeed = 100.0f;
    private List<int> m_EyelidIndexes = new List<int>();  // List of all eyelid indexes on face
    private int m_OpenEyelidValue;
    private int m_CurrentBlendIndex;
    private int m_NewBlendIndex;

    private float m_BaseWalkSpeed;

    private float m_BlinkPauseTimer;
    private float m_BlinkTimer;

    private List<Task> m_PendingTasks = new List<Task>();
    private List<Task> m_ActiveTasks = new List<Task>();
    
    public override void Awake()
    {
        base.Awake();

        // A random first pause keeps characters spawned together from blinking in sync.
        m_BlinkPauseTimer = UnityEngine.Random.Range(0.0f, 3.0f);
        NavMeshAgent = GetComponent<NavMeshAgent>();
        // The int Range excludes its maximum, so priority is 1 to 49. Agents rarely tie when
        // avoiding each other.
        NavMeshAgent.avoidancePriority = UnityEngine.Random.Range(1, 50);
        // Captured once so that ChangeWalkSpeed percentages stay relative to the original speed.
        m_BaseWalkSpeed = NavMeshAgent.speed;

        Animator = GetComponent<Animator>();
        if (!Animator)
        {
            Animator = GetComponentInChildren<Animator>();
        }

        if (Face != null)
        {
            foreach (var name in EyelidNames)
            {
                int index = Face.sharedMesh.GetBlendShapeIndex(name);
                // Names not found on the face mesh are skipped.
                if (index != -1)
                {
                    m_EyelidIndexes.Add(index);
                }
            }
        }
    }

    public virtual void Update()
    {
        UpdateCharacterTasks();
        FadeToNewFaceBlendShape();
        Blinking();
    }

    // Go through all tasks.
    // Start a pending task if non is active. 
    // Remove done tasks from the active tasks.
    private void UpdateCharacterTasks()
    {
        Task done = null;
        // Loops over a copy because finished tasks are removed from the list inside the loop.
        foreach (Task task in m_ActiveTasks.ToArray())
        {
            // If task got added, start it
            if (!task.IsStarted())
            {
                task.Start();
            }

            // Updates the task and its sub tasks.
            task.Update(Time.frameCount);

            // Remove any done tasks from the active tasks.
            if (task.IsTreeFinished())
            {
                done = task;
                m_ActiveTasks.Remove(done);
            }
        }

        // Start a pending task if non is active.
        if (m_ActiveTasks.Count == 0 && m_PendingTasks.Count > 0)
        {
            m_ActiveTasks.Add(m_PendingTasks[0]);
            m_PendingTasks[0].Start();
            m_PendingTasks.RemoveAt(0);
        }
    }

    public Task GetNextPendingTask()
    {
        if (m_PendingTasks.Count > 0) 
        {
            return m_PendingTasks[0];
        }
        return null;
    }

    /// <summary>
    /// Adds a task, either queued as pending or directly as active.
    /// </summary>
    public Task AddTask(Task task, bool queue = true)
    {
        // With queue false the task runs next to any active ones without waiting.
        if (queue)
        {
            m_PendingTasks.Add(task);
        }
        else
        {
            m_ActiveTasks.Add(task);
        }

        return task;
    }

    /// <summary>
    /// Stops all tasks, like walk, wait, animation and so on.
    /// </summary>
    public void CancelAllTasks()
    {
        m_PendingTasks.Clear();

        foreach (Task task in m_ActiveTasks)
        {
            task.Cancel();
        }
        m_ActiveTasks.Clear();
    }

    public List<Task> GetActiveTasks()
    {
        List<Task> activeTasks = new List<Task>();

        foreach (Task task in m_ActiveTasks)
        {
            // Each task adds its own active tasks and subtasks to the shared list.
            task.GetActiveTasks(activeTasks);
        }

        return activeTasks;
    }

    public T GetActiveTaskOfType< T >() where T : Task
    {
        List<Task> activeTasks = GetActiveTasks();

        // Matches the exact type only; subclasses of T are not returned.
        return activeTasks.Where(task => task.GetType() == typeof(T)).Select(task => task as T).FirstOrDefault();
    }

    /// <summary>
    /// Returns false if expression was incorrect.
    /// </summary>
    public bool ChangeFaceExpression(string name, float speed = 100.0f)
    {
        if (!Face)
        {
            return false;
        }

        int index = Face.sharedMesh.GetBlendShapeIndex(name);
        // A name the face lacks, or the expression already being faded to, changes nothing and
        // returns false.
        if (index == -1 || index == m_NewBlendIndex)
        {
            return false;
        }
        // The current blend shape is visible, so hide it directly.
        if (Face.GetBlendShapeWeight(m_CurrentBlendIndex) != 0.0f)
        {
            Face.SetBlendShapeWeight(m_CurrentBlendIndex, 0.0f);
            m_CurrentBlendIndex = m_NewBlendIndex;
        }
        m_NewBlendIndex = index;
        m_BlendSpeed = speed;

        return true;
    }

    private void FadeToNewFaceBlendShape()
    {
        // The requested expression is already active.
        if (m_CurrentBlendIndex == m_NewBlendIndex) 
        {
            return;
        }

        // Fade out current blend shape.
        float currentWeight = Face.GetBlendShapeWeight(m_CurrentBlendIndex);
        if (currentWeight > 0.0f)
        {
            // Speed is in weight units per second. At the default 100, a full 0 to 100 fade takes
            // one second.
            currentWeight -= m_BlendSpeed * Time.deltaTime;
            Face.SetBlendShapeWeight(m_CurrentBlendIndex, Mathf.Max(0.0f, currentWeight));
        }

        // Fade in new blend shape
        float newWeight = Face.GetBlendShapeWeight(m_NewBlendIndex);
        if (newWeight < 100.0f)
        {
            newWeight += m_BlendSpeed * Time.deltaTime;
            Face.SetBlendShapeWeight(m_NewBlendIndex, Mathf.Min(100.0f, newWeight));
        }

        // The target becomes current only once the old shape is fully off and the new one fully
        // on.
        if (currentWeight == 0.0f && newWeight == 100.0f)
        {
            m_CurrentBlendIndex = m_NewBlendIndex;
        }
    }

    /// <summary>
    /// Returns null if there isn't a face.
    /// </summary>
    public string GetCurrentFaceExpression()
    {
        return Face ? Face.sharedMesh.GetBlendShapeName(m_CurrentBlendIndex) : null;
    }

    /// <summary>
    /// Ex: O.1 equals 10% faster <para />
    /// Ex: O.5 equals 50% faster <para />
    /// Ex: -0.5 equals 50% slower <para />
    /// </summary>
    /// <param name="differencePercentage"></param>
    public void ChangeWalkSpeed(float differencePercentage)
    {
        // Adds to the current speed, so calls stack. Base 3.5 with 0.1 applied twice gives 4.2.
        NavMeshAgent.speed += m_BaseWalkSpeed * differencePercentage;
    }

    public void SetOpenEyeLidValue(int value)
    {
        m_OpenEyelidValue = value;
        SetEyelidFraction(1.0f);
    }

    public void SetEyelidFraction(float fraction)
    {
        // A fraction of 1 gives the open value and 0 gives 100. With an open value of 20, a
        // fraction of 0.5 gives 60.
        float value = 100.0f - ((100 - m_OpenEyelidValue) * fraction);
        foreach (int eyelidIndex in m_EyelidIndexes)
        {
            Face.SetBlendShapeWeight(eyelidIndex, value);
        }
    }

    private void Blinking()
    {
        if (Face == null || m_EyelidIndexes.Count == 0)
        {
            return;
        }

        m_BlinkPauseTimer -= Time.deltaTime;
        if (m_BlinkPauseTimer < 0.0f)
        {
            m_BlinkTimer += Time.deltaTime;

            // A blink lasts 0.2 s. The fraction falls from 1 to 0 over the first 0.1 s, then rises
            // back to 1 over the next 0.1 s.
            float fraction = m_BlinkTimer < 0.1f ? 1.0f - (m_BlinkTimer * 10.0f) : (m_BlinkTimer - 0.1f) * 10.0f;
            if (m_BlinkTimer >= 0.2f)
            {
                // Eyelids snap fully open, then the next blink waits 3 to 5 s.
                m_BlinkPauseTimer = UnityEngine.Random.Range(3.0f, 5.0f);
                m_BlinkTimer = 0.0f;
                SetEyelidFraction(1.0f);
            }
            else
            {
                SetEyelidFraction(fraction);
            }
        }
    }
}
