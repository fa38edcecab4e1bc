/*
 * Drives a UI image's fill from Value, and toggles the Animator's "LOW" bool through Panic only
 * when the flag actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    public Image fill;
    float value;
    public float Value
    {
        get { return value; }
        set
        {
            fill.fillAmount = value;
            this.value = value;
        }
    }
    public Animator anim;
    bool panic;
    public bool Panic
    {
        get { return panic; }
        set
        {
            if (panic == value) { return; }
            anim.SetBool("LOW", value);
            panic = value;
        }
    }
}
