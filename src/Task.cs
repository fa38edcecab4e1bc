/*
 * Holds one mission definition: the action required, a list of keyed counts still to be done, an
 * optional target transform with a zone radius, a description and a gold reward. Copy makes a
 * working instance whose pairs are separate objects, so counting down progress never changes the
 * template list. TotalReq sums the remaining counts, and ZoneReq tells whether a located zone
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Task
{
    /// <summary>
    /// A key and how many things carrying that key are still required; callers decrement value as
    /// progress is made.
    /// </summary>
    [Serializable]
    public class TaskKeyValuePair
    {
        public string task_key;
        public int value;

        public TaskKeyValuePair()
        {
            task_key = string.Empty;
            value = 0;
        }

        public TaskKeyValuePair(TaskKeyValuePair other)
        {
            task_key = other.task_key;
            value = other.value;
        }

        public TaskKeyValuePair(string Tkey, int Tvalue)
        {
            task_key = Tkey;
            value = Tvalue;
        }
    }

    public string description;
    public TaskAction action_req;
    public List<TaskKeyValuePair> task_keys_values;

    public Transform point;
    public float radius;

    public int reward;

    public Task()
    {
        task_keys_values = new List<TaskKeyValuePair>();
        action_req = TaskAction.Eat;
        radius = 0;
        point = null;
        description = string.Empty;
        reward = 0;
    }

    /// <summary>
    /// Radius and reward stay at 0 here, so ZoneReq is false until a radius is set later. A null
    /// pair leaves the freshly created list empty.
    /// </summary>
    public Task(string newDescription,  TaskAction newAction_req, Transform newPoint, TaskKeyValuePair TaskKVP)
    {
        description = newDescription;
        action_req = newAction_req;
        point = newPoint;
        if (task_keys_values == null)
            task_keys_values = new List<TaskKeyValuePair>();
        if (TaskKVP != null)
            task_keys_values.Add(TaskKVP);
    }

    /// <summary>
    /// True only with both a target and a positive radius; for example, radius 0 with a point set
    /// still means no zone.
    /// </summary>
    public bool ZoneReq
    {
        get
        {
            return (point != null && radius > 0);
        }
    }

    /// <summary>
    /// Copies each pair too, so decrementing a copy's value leaves the template's pair alone.
    /// </summary>
    public Task Copy()
    {
        List<TaskKeyValuePair> newTasks = task_keys_values.Select(x => new TaskKeyValuePair(x)).ToList();
        return new Task
        {
            task_keys_values = newTasks,
            action_req = action_req,
            radius = radius,
            point = point,
            description = description,
            reward = reward
        };
    }

    /// <summary>
    /// Remaining work across all pairs; for example, pairs of 3 and 2 give 5. It is 0 when the list
    /// is null or empty.
    /// </summary>
    public int TotalReq
    {
        get
        {
            return task_keys_values == null ? 0 : task_keys_values.Sum(x => x.value);
        }
    }
}
