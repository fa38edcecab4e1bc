/*
 * Holds the stat amounts an edible object grants. When Eated runs, it shows a popup with the
 * health and hunger amounts and raises OnEat with itself. Through the IInterractable members it
 * exposes its interaction type and itself as a MonoBehaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class StatValuePair
{
    public StatType type;
    public int value;
}
public class Food : MonoBehaviour, IInterractable
{
    [Header("Food info")]
    public StatValuePair[] values;

    public event Action<Food> OnEat;
    [SerializeField]
    protected InterractableType obj_interractable_type;

    public FoodType TypeOfFood { get { return type_of_food; } }

    [SerializeField]
    private FoodType type_of_food;
    public string[] task_keys;
    public bool enable_to_eat = true;
    public virtual void Eated()
    {
        int health_v = 0;
        int food_v = 0;
        // If several pairs share a type, the last one wins; a type with no pair shows as +0.
        foreach (StatValuePair pair in values)
        {
            if (pair.type == StatType.health)
            {
                health_v = pair.value;
            }
            if (pair.type == StatType.hunger)
            {
                food_v = pair.value;
            }
        }
        MainConroller.Instance.popup.Show(string.Format("Health +{0} \n Food +{1}", health_v, food_v));
        if (OnEat != null)
        {
            OnEat(this);
        }
    }

    #region IInterractable implementation

    public virtual InterractableType interractale_type
    {
        get { return obj_interractable_type; }

    }

    #endregion

    public MonoBehaviour GetMB()
    {
        return this;
    }
}
