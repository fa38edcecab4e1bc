/*
 * Shows one stat's upgrade row: the step, the current value and the price. The value starts at 100
 * for level 1 and grows by toUp per level, so level 4 with step 10 shows 130.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
    public Text price_label;
    public Text ToUpText;
    public Text valueText;
    public GameObject button;


    public void SetValue(int value, int toUp, int price)
    {
        ToUpText.text = "+" + toUp;
        valueText.text = (100 + (value - 1) * toUp).ToString();
        price_label.text = price.ToString();
    }
}
