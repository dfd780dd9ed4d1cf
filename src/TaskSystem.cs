/*
 * Holds a static Current slot and a root task list; UpdateTasks does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskSystem
{
    public static TaskSystem Current;
    private List<Task> m_RootTasks;

    public TaskSystem()
    {
    }

    public void UpdateTasks()
    {
    }
}
