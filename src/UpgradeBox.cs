/*
 * Upgrade screen for three stats. Init maps each StatType to its row and shows the gold and the
 * stat levels. IncreaseStat spends gold on one level, tells the player, saves and redraws. While
 * the box is enabled, it also offers a rewarded ad that adds 50 gold when completed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour
{
    public UpgradeItem health;
    public UpgradeItem energy;
    public UpgradeItem hunger;

    [Space(5)]
    public Text gold;
    public Image crit;

    [Space(5)]
    Dictionary<StatType, UpgradeItem> items;

    [Space(5)]
    public GameObject earnButton;
    public GameObject spinButton;
    public Button earn;


    private void Awake()
    {
        Init();

    }

    public void Init()
    {
        // Built in Awake, so Show and IncreaseStat need Awake or Init to have run first.
        items = new Dictionary<StatType, UpgradeItem>();
        items.Add(StatType.health, health);
        items.Add(StatType.energy, energy);
        items.Add(StatType.hunger, hunger);

        Show();
    }

    private void Start()
    {
        // Each watched rewarded ad adds 50 gold through this box while it exists.
        MIBEVO_Show.IncentivizedComplited += GiveReward;
    }

    private void OnDestroy()
    {
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    void GiveReward()
    {
        StaticData.AddGold(50);
        gold.text = StaticData.GoldCurrent.ToString();
    }

    private void Update()
    {
        earn.interactable = MIBEVO_Show.IncentivizedAvailable;
    }

    public void EarnButton()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    /// <summary>
    /// Listeners are cleared before adding, so enabling the box again never stacks a second
    /// EarnButton call.
    /// </summary>
    private void OnEnable()
    {
        spinButton.SetActive(true);
        earnButton.SetActive(true);
        earn.onClick.RemoveAllListeners();
        earn.onClick.AddListener(EarnButton);


    }

    private void OnDisable()
    {
        spinButton.SetActive(false);
        earnButton.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        gold.text = StaticData.GoldCurrent.ToString();
        MainConroller.Instance.gold.text = StaticData.GoldCurrent.ToString();

        foreach (var item in items)
        {
            // Energy rows grow by 20 per level and the others by 10; UpgradeItem turns that step
            // into the shown value.
            if (item.Key == StatType.energy)
                item.Value.SetValue(StaticData.StatLevels[item.Key], 20, StaticData.GetUpgradePrice(item.Key));
            else
                item.Value.SetValue(StaticData.StatLevels[item.Key], 10, StaticData.GetUpgradePrice(item.Key));
        }

    }

    /// <summary>
    /// The int comes from the UI and is cast to StatType. When gold is below the price, nothing
    /// changes.
    /// </summary>
    public void IncreaseStat(int s_type)
    {
        StatType stype = (StatType)s_type;

        if (StaticData.GoldCurrent < StaticData.GetUpgradePrice(stype))
            return;
        StaticData.GoldCurrent -= StaticData.GetUpgradePrice(stype);
        StaticData.StatLevels[stype]++;

        PlayerController.Instance.StatIncreased(stype);

        StaticData.Save();

        Show();
    }
}
