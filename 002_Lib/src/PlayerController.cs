using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public float base_speed;
    public float speed_multipler = 1;
    public float water_level;
    public Transform playerNoseTip;
    public Camera camera;
    public Indicator health_indicator;

    Dictionary<StatType, int> max_values = new Dictionary<StatType, int>();
    int health;

    public Vector3 position { get { return transform.position; } }

    public void Init()
    {
        Instance = this;
        foreach (StatType type in StaticData.StatLevels.Keys)
            StatIncreased(type);
        health = max_values[StatType.health];
        health_indicator.Value = 1;
    }

    /// <summary>
    /// Energy rises 20 per level; health and hunger rise 10, as the upgrade window shows.
    /// </summary>
    public void StatIncreased(StatType type)
    {
        max_values[type] = 100 + (StaticData.StatLevels[type] - 1) * (type == StatType.energy ? 20 : 10);
    }

    public void TakeDamege(int damage, NPCBehaviour attacker)
    {
        if (health == 0)
            return;
        health = Mathf.Max(health - damage, 0);
        health_indicator.Value = (float)health / max_values[StatType.health];
        if (health == 0)
        {
            MainConroller.Instance.lose_screen.SetActive(true);
            MainConroller.Instance.show_fail();
        }
    }
}
