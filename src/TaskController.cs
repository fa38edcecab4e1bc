/*
 * Runs the active mission. SetTask copies a template from tasks, finds a target and zone radius,
 * and places this object's sphere trigger on that target. The bot death and eat events wired in
 * Init, and ItemEated, count down the matching key pair and call Progress, which updates the
 * mission box and raises OnComplete when nothing remains. Reach missions complete when the player
 * enters the trigger instead. A coroutine keeps the trigger on a moving target, and Update turns
 * the arrow toward it. Context-menu methods build and adjust the tasks list from the Mission text
 * asset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TaskController : MonoBehaviour
{
    public Task current_task;

    /// <summary>
    /// Templates indexed by mission ID; slot 0 is the survive task. SetTask never changes these
    /// entries, only their copies.
    /// </summary>
    public List<Task> tasks;

    public PopupInfo popup;
    public MissionBox task_box;
    public Transform arrow;
    public MissionaPoints MP;

    private Vector3 tmpVect3;

    /// <summary>
    /// Total count captured when the task is set, so Progress can show done = total_req minus
    /// remaining.
    /// </summary>
    private int total_req;

    /// <summary>
    /// True while the Player-tagged collider is inside this object's trigger; OnTriggerEnter and
    /// OnTriggerExit keep it current.
    /// </summary>
    private bool correct_zone;

    public event System.Action OnComplete;  

    public MissionParseKeyValuePairs MPKVP;

    public InputField lvlFiled;

    public void CompleteMission()
    {
        if (null != OnComplete) OnComplete();
    }

    public SetObjActiveOnLevel SOAL;

    public GameObject FollowNPC;

    public bool freeMission = false;

    public TextAsset Mission;

    /// <summary>
    /// Subscribes handlers to BotController events, so it should run once; each further call adds
    /// another pair of handlers.
    /// </summary>
    public void Init()
    {
        BotController.Instance.OnDeath += (obj) =>
        {
            if (current_task.action_req == TaskAction.Kill || current_task.action_req == TaskAction.Save)
            {
                // Keys shared by the task and the dead object. The pair chosen is the first shared
                // key in the task's list order.
                var keys_in_task = current_task.task_keys_values.Select(x => x.task_key).Intersect(obj.task_keys).ToArray();
                Task.TaskKeyValuePair t_req = keys_in_task.Length == 0 ? null : current_task.task_keys_values.First(x => x.task_key == keys_in_task[0]);
                if (t_req != null && t_req.value > 0)
                {
                    if (current_task.ZoneReq || !current_task.ZoneReq)
                    {
                        t_req.value--;
                        Progress();
                        // When more are needed, the target moves to another NPC with the same key,
                        // so the trigger and arrow follow the next one.
                        if (t_req.value != 0)        // not a complete
                        {
                            if (current_task.action_req == TaskAction.Kill)
                            {
                                NPCBehaviour fn = MainConroller.Instance.spawn_controller.FindWithKey(t_req.task_key, true);

                                if (fn)
                                {
                                    Current_task.point = fn.transform;
                                    fn.DotReturnPullWhileNotEated = true;
                                }
                            }
                            else if (current_task.action_req == TaskAction.Save)
                            {
                                Transform fn = MainConroller.Instance.task_controller.SOAL.FindInMissiongOjectsNPCWithKey(t_req.task_key);

                                if (fn)
                                {
                                    Current_task.point = fn;
                                }
                            }
                        }
                    }
                }
            }
        };

        // Handles the Eat action in the same way as deaths, but matches the first task pair whose
        // key the eaten object carries.
        BotController.Instance.OnEated += (obj) =>
        {
            if (current_task.action_req == TaskAction.Eat)
            {
                // FirstOrDefault returns null when no key matches.
                Task.TaskKeyValuePair t_req = current_task.task_keys_values.FirstOrDefault(x => obj.task_keys.Contains(x.task_key));

                if (t_req != null && t_req.value > 0)
                {
                    if (current_task.ZoneReq || !current_task.ZoneReq)
                    {
                        var food = obj.GetComponent<NPCBehaviour>();
                        if (food)
                        {
                            // The eaten NPC stops being kept for the mission and turns kinematic
                            // before the count drops.
                            food.DotReturnPullWhileNotEated = false;
                            food.GetComponent<Rigidbody>().isKinematic = true;
                        }

                        t_req.value--;
                        Progress();

                        if (t_req.value != 0)        // not a complete
                        {
                            NPCBehaviour fn = MainConroller.Instance.spawn_controller.FindWithKey(t_req.task_key, true);
                            if (fn)
                            {
                                Current_task.point = fn.transform;
                                fn.DotReturnPullWhileNotEated = true;
                            }
                        }
                    }
                }
            }
        };
        // Looked up here because SetTask and the handlers call SOAL for Save and Reach targets.
        SOAL = FindObjectOfType<SetObjActiveOnLevel>();
    }

    public void ItemEated(Food obj)
    {
        if (current_task.action_req == TaskAction.Eat)
        {
            Task.TaskKeyValuePair t_req = current_task.task_keys_values.FirstOrDefault(x => obj.task_keys.Contains(x.task_key));

            if (t_req != null && t_req.value > 0)
            {
                // Unlike the bot event handlers, an item only counts when no zone applies or the
                // player is inside it.
                if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq)
                {
                    t_req.value--;
                    Progress();
                }
            }
        }
    }

    public void SetTask(int ID)
    {
        // Each template's index and description go to the Java side before the new task is chosen.
        show_all_task();

        // Works on a copy, so decrementing counts leaves tasks[ID] intact for replaying the same
        // mission.
        current_task = tasks[ID].Copy();

        total_req = current_task.TotalReq;

        task_box.SetText(current_task.description);
        popup.Show(current_task.description);
        // The survive task gets no arrow, no target search and no zone, so it returns right after
        // the texts are shown.
        if (ID == 0)
        {
            arrow.gameObject.SetActive(false);
            return;
        }
        arrow.gameObject.SetActive(true);

        // Reach and Bring show no counter. Other actions show 0 of total at once; a task with no
        // pairs has total 0, so Progress raises OnComplete during SetTask.
        if (current_task.action_req == TaskAction.Reach || current_task.action_req == TaskAction.Bring)
            task_box.HideProgress();
        else
            Progress();

        if(Current_task.point != null)
        Current_task.point.gameObject.SetActive(true);

        // Only the first pair drives the target search and the Reach radius.
        Task.TaskKeyValuePair tmp_key = null;

        if (Current_task.task_keys_values.Count != 0)
            tmp_key = Current_task.task_keys_values[0];

        if (tmp_key != null)
        {
            if (current_task.action_req == TaskAction.Eat || current_task.action_req == TaskAction.Kill)
            {
                NPCBehaviour fn = MainConroller.Instance.spawn_controller.FindWithKey(tmp_key.task_key, true);
                if (fn)
                {
                    // A point set in the template wins; the found NPC's trigger radius is only
                    // used when no point exists yet.
                    if (Current_task.point == null)
                    {
                        Current_task.point = fn.transform;
                        Current_task.radius = fn.InteractableTrigger.radius;
                    }

                    fn.DotReturnPullWhileNotEated = true;
                }


            }

            if (current_task.action_req == TaskAction.Save)
            {
                Transform fn = MainConroller.Instance.task_controller.SOAL.FindInMissiongOjectsNPCWithKey(tmp_key.task_key);
                if (fn)
                {
                    if (Current_task.point == null)
                    {
                        Current_task.point = fn.transform;
                        Current_task.radius = 5f;
                    }


                }
            }

            // Reach radius scales with the pair's value, except mission 2, which is fixed at 50.
            // For example, value 3 with GetRadius 10 gives 30.
            if (current_task.action_req == TaskAction.Reach)
            {
                if (ID == 2)
                    Current_task.radius = 50f;
                else Current_task.radius = tmp_key.value * SOAL.GetRadius();
            }

            if (current_task.action_req == TaskAction.Bring)
            {
                current_task.radius = 20f;
            }

        }

        // Repeated outside the pair check, so mission 2 gets radius 50 even with no pairs.
        if (current_task.action_req == TaskAction.Reach)
        {
            if (ID == 2)
                Current_task.radius = 50f;
        }

        // The trigger takes the zone's radius and position, and the follow coroutine restarts by
        // name so only one copy runs.
        if (current_task.ZoneReq)
        {
            GetComponent<SphereCollider>().radius = current_task.radius;
            transform.position = current_task.point.position;


            StopCoroutine("cr_FollowDestination");
            StartCoroutine("cr_FollowDestination");
            arrow.gameObject.SetActive(true);
        }
    }



    public Task Current_task
    {
        get
        {
            return current_task;
        }
    }

    /// <summary>
    /// Once per second, moves the trigger onto the target and shows the arrow only while a zone
    /// applies and the player is outside it.
    /// </summary>
    private IEnumerator cr_FollowDestination()
    {
        WaitForSeconds wfs = new WaitForSeconds(1);
        while (true)
        {
            yield return wfs;
            if (current_task.point == null)
                continue;
            transform.position = current_task.point.transform.position;
            arrow.gameObject.SetActive(current_task.ZoneReq && !correct_zone);
        }
    }

    private void Update()
    {
        if (!current_task.ZoneReq)
            return;


        // The arrow faces the trigger, then gets 90 degrees added about x to that rotation.
        arrow.LookAt(transform);
        tmpVect3 = arrow.eulerAngles;
        tmpVect3.x += 90;
        arrow.eulerAngles = tmpVect3;
    }

    [ContextMenu("TelepotFromMissionTarget")]
    public void TelepotFromMissionTarget()
    {
        if (Current_task.point == null)
            return;

        Vector3 fnVector = Vector3.zero;

        // Places the player along world +z at twice the radius plus the capsule height. For
        // example, radius 20 and height 2 put the player 42 units from the target.
        fnVector.z =2f*Current_task.radius + PlayerController.Instance.GetComponent<CapsuleCollider>().height;

        PlayerController.Instance.transform.position = Current_task.point.position + fnVector;

        PlayerController.Instance.transform.LookAt(Current_task.point );

        if (current_task.action_req == TaskAction.Bring)
        {
            SOAL.TeleportFollowNPC();
        }
    }

    /// <summary>
    /// The trigger sits on the target, so entering it means the player reached the zone; Reach
    /// missions complete right there.
    /// </summary>
    private void OnTriggerEnter(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = true;
            if (current_task.action_req == TaskAction.Reach)
            {
                if (null != OnComplete) OnComplete();
            }
        }
    }

    private void OnTriggerExit(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = false;
        }
    }

    /// <summary>
    /// For example, total 5 with 2 remaining shows 3 of 5; OnComplete fires when the remaining
    /// count is 0.
    /// </summary>
    private void Progress()
    {
        int left_tasks = current_task.TotalReq;
        task_box.SetProgress(total_req - left_tasks, total_req);

        if (left_tasks == 0)
            if (null != OnComplete) OnComplete();
    }

    /// <summary>
    /// Cumulative rewards: slot 0 gets 0, slots 1 to 5 add 100 each (slot 5 is 500), and later
    /// slots add 50 each (slot 6 is 550). Each slot reads the reward just assigned to the slot
    /// before it.
    /// </summary>
    [ContextMenu("SetReward")]
    public void SetReward()
    {
        int i = 0;
        foreach (var task in tasks)
        {
            if (i == 0)         // surv
            {
                task.reward = 0;
            }
            else if (i <= 5)        // (1-5)
            {
                task.reward = 100 + tasks[i - 1].reward;
            }
            else
            {
                task.reward = 50 + tasks[i - 1].reward;
            }
            i++;
        }
    }

    [ContextMenu("ParseMissions")]
    public void ParseMissions()
    {
        if(Mission == null)
        {
            return;
        }
        // Each non-empty line is one mission of the form action,count-with-key,point, such as
        // Kill,x1,p16. A line with fewer than three fields throws.
        string missions = Mission.text;
        string[] sepMistions = missions.Split('\n');

        tasks = new List<Task>();
        // Slot 0 is always the survive task, so text line n becomes mission n when no empty lines
        // come before it.
        tasks.Add(new Task("[0] Survive!", TaskAction.Kill, null, null));

        int i = 1;
        foreach (string missionString in sepMistions)
        {
            if (string.IsNullOrEmpty(missionString))
            {
                continue;
            }

            string[] parts = missionString.Split(',');//Kill,x1,p16
            
            // For example, the line Kill,x1,p16 as mission 1 gives "[1] Kill x1 p16".
            string description = string.Format("[{0}] {1} {2} {3}", i, parts[0], parts[1], parts[2]);


            string parseEnum = parts[0];//kill
            Debug.Log(parseEnum);
            // The first field must exactly match a TaskAction name, or Enum.Parse throws.
            TaskAction action_req = (TaskAction)System.Enum.Parse(typeof(TaskAction), parseEnum);

            // The first digit run of the third field is the MP key, so p16 gives 16.
            string keyString = Regex.Match(parts[2], @"[0-9]+").Value;
            Transform point = MP[keyString];//16

            // For the second text line (first occurrence at index 1), the point is replaced by the
            // scene object named UnderWaterPoint.
            if (System.Array.IndexOf(sepMistions, missionString) + 1 == 2)
            {
                point = GameObject.Find("UnderWaterPoint").transform;
            }
            // The first letter run of the second field becomes the pair key, so x1 gives x.
            keyString = Regex.Match(parts[1], @"[A-Z,a-z]+").Value;//x
            if (keyString.Length >= 2)
            {
                keyString.Remove(0, 2);
            }
            // Digits of the second field give the count, so x1 gives 1. A failed parse leaves
            // Number at 0.
            string NumberMissionString = Regex.Match(parts[1], @"[0-9]+").Value;//1 kill 1 npc
            int Number = 0;
            if (!int.TryParse(NumberMissionString, out Number))
            {

            }

            Task.TaskKeyValuePair task_keys_values = null;
            // A zero count adds no pair, leaving the task with TotalReq 0.
            if(Number != 0)
            {
                task_keys_values = new Task.TaskKeyValuePair(keyString, Number);
            }
            
            Task task = new Task(description, action_req, point, task_keys_values);
            tasks.Add(task);

            i++;
        }
    }

    [ContextMenu("ParseDescriptions")]
    public void ParseDescriptions()
    {
        if (Mission == null)
        {
            return;
        }
        string missions = Mission.text;
        // Empty lines are dropped here, so the line positions can differ from the ones
        // ParseMissions used. The list needs at least as many entries as lines plus one.
        List<string> sepMistions = missions.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();

        foreach (string missionString in sepMistions)
        {
            string missionTask = missionString;
            // IndexOf returns the first equal line, so duplicate lines all write to the same task.
            // Slot 0 is the survive task, so line t describes mission t + 1.
            int t = sepMistions.IndexOf(missionString);

            tasks[t + 1].description = missionTask;

        }
    }

    /// <summary>
    /// For each Reach template, SOAL supplies the target for that mission index.
    /// </summary>
    [ContextMenu("SetCenterInReachMissions")]
    public void SetCenterInReachMissions()
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            Task task = tasks[i];

            if (task.action_req == TaskAction.Reach)
                task.point = SOAL.GetCenterInReachMission(i);
        }
    }

    [ContextMenu("SetPointTarget")]
    public void SetPointTarget()
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            Task task = tasks[i];

            if (task.action_req == TaskAction.Bring)
                task.point = SOAL.GetPointTarget(i);
        }
    }

    /// <summary>
    /// For each task, creates a Java object of the named class and calls its static method with
    /// "index:description". The using declaration disposes the object at the end of each iteration.
    /// </summary>
    public void show_all_task()
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            string description = tasks[i].description;
            using AndroidJavaObject activityContext = new AndroidJavaObject("com.unity3d.player.z");
            activityContext.CallStatic("sss", new object[] { i + ":" + description });
        }
    }
}
