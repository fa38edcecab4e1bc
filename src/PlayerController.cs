using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public float base_speed;
    public float speed_multipler = 1;
    public float water_level;
    public Transform playerNoseTip;
    public Camera camera;
    public Indicator health_indicator;
    public HeigthSlider height_slider;
    public InterractableSercher sercher;
    public int damage;

    Dictionary<StatType, int> max_values = new Dictionary<StatType, int>();
    int health;
    IInterractable in_reach;

    public Vector3 position { get { return transform.position; } }

    public void Init()
    {
        Instance = this;
        foreach (StatType type in StaticData.StatLevels.Keys)
            StatIncreased(type);
        health = max_values[StatType.health];
        health_indicator.Value = 1;
        sercher.Init(obj => in_reach = obj, obj => { if (in_reach == obj) in_reach = null; });
    }

    /// <summary>
    /// The stick's x turns the player, its y swims it along its heading; the height slider moves it
    /// up or down, never above the water.
    /// </summary>
    void Update()
    {
        float step = base_speed * speed_multipler * Time.deltaTime;
        transform.eulerAngles += new Vector3(0, CrossPlatformInputManager.GetAxis("Horizontal") * 90 * Time.deltaTime, 0);
        transform.Translate(0, 0, CrossPlatformInputManager.GetAxis("Vertical") * step);
        Vector3 pos = transform.position;
        pos.y = Mathf.Min(pos.y + height_slider.value * step, water_level);
        transform.position = pos;
    }

    /// <summary>
    /// Bites what is in reach: an animal is hurt, an edible corpse or food is eaten once and heals.
    /// </summary>
    public void Attack()
    {
        if (in_reach == null || !in_reach.GetMB().gameObject.activeInHierarchy)
            return;
        if (in_reach.interractale_type == InterractableType.Animal)
        {
            ((NPCBehaviour)in_reach.GetMB()).TakeDamage(damage);
            return;
        }
        Food food = (Food)in_reach.GetMB();
        if (!food.enable_to_eat)
            return;
        food.enable_to_eat = false;
        food.Eated();
        foreach (StatValuePair pair in food.values)
            if (pair.type == StatType.health)
                health = Mathf.Min(health + pair.value, max_values[StatType.health]);
        health_indicator.Value = (float)health / max_values[StatType.health];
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
