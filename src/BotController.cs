/*
 * Keeps pooled creatures alive around the spawner. Start pops count creatures of each key from
 * MonoPull at random points inside radius. LisenerNPC subscribes once to a creature's death, eat
 * and destroy events. A destroyed creature goes back to the pool under the key it was popped with,
 * and a fresh one of that key replaces it. Instance is set only by Init, and FindWithKey and
 * GetSpawnedObjects see only creatures registered through LisenerNPC, not every one Spawn made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spawns creatures from the pool around itself, passes on their deaths and eats, and sends
/// finished corpses back to the pool with a new creature of the same key in their place.
/// </summary>
public class BotController : MonoBehaviour
{
    public static BotController Instance;

    public event Action<NPCBehaviour> OnDeath;
    public event Action<Food> OnEated;

    public string[] bots;
    public int count;
    public float radius;

    List<NPCBehaviour> spawned = new List<NPCBehaviour>();
    Dictionary<NPCBehaviour, string> pool_keys = new Dictionary<NPCBehaviour, string>();

    public void Init()
    {
        Instance = this;
    }

    void Start()
    {
        foreach (string key in bots)
            for (int i = 0; i < count; i++)
                Spawn(key);
    }

    NPCBehaviour Spawn(string key)
    {
        GameObject obj = MonoPull.Instance.Pop(key);
        // insideUnitSphere scaled by radius puts the creature anywhere up to radius away, so
        // radius 20 gives points within 20 units of the spawner.
        obj.transform.position = transform.position + UnityEngine.Random.insideUnitSphere * radius;
        NPCBehaviour npc = obj.GetComponent<NPCBehaviour>();
        pool_keys[npc] = key;
        npc.Init();
        return npc;
    }

    public void LisenerNPC(NPCBehaviour npc)
    {
        // A creature passed twice is ignored, so its events never get a second set of handlers.
        if (spawned.Contains(npc))
            return;
        spawned.Add(npc);
        npc.OnDeath += (obj) => { if (OnDeath != null) OnDeath(obj); };
        npc.OnEat += (obj) => { if (OnEated != null) OnEated(obj); };
        npc.OnDestroy += ReturnToPull;
    }

    void ReturnToPull(NPCBehaviour npc)
    {
        string key;
        // A creature that Spawn did not pop has no key, so it is only deactivated and nothing
        // replaces it.
        if (!pool_keys.TryGetValue(npc, out key))
        {
            npc.gameObject.SetActive(false);
            return;
        }
        MonoPull.Instance.Return(npc.gameObject, key);
        Spawn(key);
    }

    public NPCBehaviour FindWithKey(string key, bool spawn)
    {
        NPCBehaviour npc = spawned.FirstOrDefault(x => x != null && x.gameObject.activeInHierarchy && !x.Dead && x.task_keys.Contains(key));
        if (npc == null && spawn)
            npc = Spawn(key);
        return npc;
    }

    public List<NPCBehaviour> GetSpawnedObjects()
    {
        // A copy is returned, so callers cannot change the list that is kept here.
        return new List<NPCBehaviour>(spawned);
    }
}
