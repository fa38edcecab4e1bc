/*
 * Draws a rotating minimap of nearby creatures around the player, using child Images as blips.
 * Start collects the Images and every NPCBehaviour found at that moment, and keeps them as quest
 * NPCs. Each frame, Update turns the radar with the player's yaw and hides every blip. It then
 * gives one blip each to spawned NPCs, quest NPCs and transforms added through AddToRadar, in that
 * order. Near blips are coloured by threat and far ones are made transparent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class Radar : MonoBehaviour {
    public GameObject pull;
    private List<Transform> pullAnimals;
    private List<NPCBehaviour> npces, questNPCes;
    public Image[] radarObjects;
    public GameObject questBots;
    private Transform playerTransform;
    private List<Transform> AddedNpc;
    private const float MAXR = 150.0f;
    private Color calpha;
    private Image[] botColor;
    void Start () {
        
        calpha = new Color(1, 1, 1, 0);
        playerTransform = GameObject.Find ("Player").transform;
        pullAnimals = new List<Transform>();
        
        radarObjects = GetComponentsInChildren<Image>();

        questNPCes = FindObjectsOfType<NPCBehaviour>().ToList();
        botColor = new Image[radarObjects.Length];
        // The first two Images are never used as blips; botColor keeps the same indexes as
        // radarObjects.
        for(int i = 2; i < radarObjects.Length; i++)
        {
            botColor[i] = radarObjects[i];
        }
        
    }

    void Update () {
        float yaw = playerTransform.rotation.eulerAngles.y;
        transform.rotation = Quaternion.Euler(0f,0f,yaw);
        for(int i = 2; i < botColor.Length; i++)
        {
            botColor[i].color = calpha;
        }
        pullAnimals.Clear ();
        npces = BotController.Instance.GetSpawnedObjects();
        foreach (var item in npces)
        {
            if (item != null && item.gameObject.activeSelf)
            {
                pullAnimals.Add(item.transform);
            }
        }

        if(questNPCes != null)
        {
            // Returns early only when there are no quest NPCs, no spawned NPCs and no added
            // transforms; the blips have already been hidden above.
            if (questNPCes.Count == 0 && npces.Count == 0 && AddedNpc == null) return;
        }
        else
        {
            return;
        }
        
        
        // Drops quest NPCs whose objects have been destroyed.
        questNPCes.RemoveAll(item => item == null);

        npces.AddRange(questNPCes);
        
        
        
        // Each entry takes the next slot from index 2, so spawned, quest and added entries
        // together have to fit in the Images after the first two.
        int k = 2;
        foreach(var i in npces)
        {
            if (i == null) continue;

            Vector3 direction = i.transform.position - playerTransform.position;
            
            // 4950 is a squared distance, about 70.4 units. Inside it, a blip is red for an
            // aggressive creature with damage, yellow for a passive one with damage, and green for
            // a harmless one.
            if (direction.sqrMagnitude < 4950)
            {
                if(i.damage > 0)
                {
                    if(i.agressive)
                        botColor[k].color = Color.red;
                    else
                        botColor[k].color = Color.yellow;
                }
                else
                {
                    botColor[k].color = Color.green;
                }
                
            }
            else
            {
                botColor[k].color = calpha;
            }
            // The world x/z offset becomes the blip's local x/y inside the rotated radar.
            radarObjects[k].transform.localPosition = new Vector3(direction.x, direction.z, 0f);
            k++;
        }

        if (AddedNpc != null)
        {
            foreach(var i in AddedNpc)
            {
                Vector3 direction2 = i.position - playerTransform.position;
                if (direction2.sqrMagnitude < 4950)
                {
                    botColor[k].color = Color.green;
                }
                else
                {
                    botColor[k].color = calpha;
                }
                radarObjects[k].transform.localPosition = new Vector3(direction2.x, direction2.z, 0f);
                k++;
            }
        }
    }

    /// <summary>
    /// Creates the list on first use. A transform added twice takes two blips, and added entries
    /// always show green when near.
    /// </summary>
    public void AddToRadar(Transform tObj)
    {
        if(AddedNpc == null)
        {
            AddedNpc = new List<Transform>();
        }
        AddedNpc.Add(tObj);
    }
}
