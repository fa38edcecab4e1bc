using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LvlButton : MonoBehaviour
{
    public Button btn;
    public Text label;

    /// <summary>
    /// Starts locked; MenuController.OpenLevels unlocks it. A click picks the level, then calls onClick.
    /// </summary>
    public void Set(int level, UnityAction onClick)
    {
        label.text = level.ToString();
        btn.interactable = false;
        btn.onClick.AddListener(() =>
        {
            StaticData.MissionLevel = level;
            onClick();
        });
    }
}
