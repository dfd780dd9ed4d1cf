/*
 * Base class for tasks linked in a parent/child graph, where a task starts only after all its
 * parents have finished. Start calls OnStart, and a true return finishes the task at once. The
 * owner then calls Update with a cycle number each cycle, which runs OnUpdate on an active task or
 * passes the cycle down to the children of a finished one. Finish marks the task done, runs
 * OnFinish and tries to start every child, so the graph advances as tasks complete.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Task
{
    private List<Task>  m_Children = new List<Task>();
    private List<Task>  m_Parents = new List<Task>();
    private bool        m_Started = false;
    private bool        m_Finished = false;

    /// <summary>
    /// Last cycle number handled; a repeated number is ignored, so a task reached through several
    /// parents updates once per cycle. A fresh task also ignores cycle 0.
    /// </summary>
    private int         m_LastUpdateCycle = 0;

    public Task()
    {
    }

    public virtual bool OnStart()
    {
        return false;
    }

    public virtual bool OnUpdate()
    {
        return true;
    }

    public virtual void OnFinish()
    {
    }

    public virtual void OnSkip()
    {
    }

    public virtual void OnCancel()
    {
    }

    public void Start()
    {
        if(!m_Started && AllParentsFinished())
        {
            m_Started = true;
            if(OnStart())
            {
                Finish();
            }
        }
    }

    public void Update(int cycle)
    {
        if (!m_Started)
            return;

        if(cycle != m_LastUpdateCycle)
        {
            m_LastUpdateCycle = cycle;
            if (!m_Finished)
            {
                // A started task that later gains an unfinished parent through AddChild waits here
                // until that parent finishes.
                if (AllParentsFinished())
                {
                    if (OnUpdate())
                    {
                        Finish();
                    }
                }
            }
            else
                UpdateChildren();
        }
    }

    private void UpdateChildren()
    {
        foreach (Task child in m_Children)
        {
            child.Update(m_LastUpdateCycle);
        }
    }

    public void Finish()
    {
        // The flag is set before OnFinish and StartChildren, so children checking
        // AllParentsFinished already see this task as done.
        m_Finished = true;
        OnFinish();
        StartChildren();
    }

    public void Cancel()
    {
        if (!m_Started)
            return;

        if (m_Finished)
        {
            foreach (Task child in m_Children)
            {
                child.Cancel();
            }
        }
        else
        {
            // Cancelling an active task only runs OnCancel; the task stays unfinished and its
            // children are not started.
            OnCancel();
        }
        
    }

    private void StartChildren()
    {
        foreach (Task child in m_Children)
        {
            child.Start();
        }
    }

    public bool IsFinished()
    {
        return m_Finished;
    }

    public bool IsTreeFinished()
    {
        if (!m_Finished)
            return false;

        foreach (Task child in m_Children)
        {
            if (!child.IsTreeFinished())
                return false;
        }

        return true;
    }

    public void GetActiveTasks(List<Task> activeTasks)
    {
        if (IsActive())
        {
            activeTasks.Add(this);
        }
        foreach (Task child in m_Children)
        {
            child.GetActiveTasks(activeTasks);
        }
    }

    public bool IsActive()
    {
        return m_Started == true && m_Finished == false;
    }

    public bool IsStarted()
    {
        return m_Started;
    }

    public Task AddChild(Task child)
    {
        // AddChild and AddParent call each other, and the Contains checks stop the recursion after
        // one round trip.
        if (!m_Children.Contains(child))
        {
            m_Children.Add(child);
            child.AddParent(this);

            // A child added to an already finished parent starts at once, provided its other
            // parents are finished too.
            if (m_Finished)
                child.Start();
        }

        return child;
    }

    public Task GetFirstChild()
    {
        if (m_Children.Count > 0)
            return m_Children[0];

        return null;
    }

    public bool IsWorkWithWalkTask()
    {
        Task child = GetFirstChild();
        if (GetType() == typeof(WalkToTask) && child != null && child.GetType() == typeof(WorkTask))
            return true;
        else
            return false;
    }

    public void AddParent(Task parent)
    {
        if (!m_Parents.Contains(parent))
        {
            m_Parents.Add(parent);
            parent.AddChild(this);
        }
    }

    public bool AllParentsFinished()
    {
        return m_Parents.All(task => task.IsFinished());
    }

    public virtual void SaveToJSON(SimpleJSON.JSONObject saveObject)
    {
    }

    public virtual void LoadFromJSON(SimpleJSON.JSONObject loadObject)
    {
    }

    public virtual void OnPreviewStart()
    {
    }

    public virtual void OnPreview()
    {
    }
}
