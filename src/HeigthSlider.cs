/*
 * Maps a UI slider's 0 to 1 range onto -1 to 1, tracks whether the pointer is holding it, and
 * snaps it back to centre on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeigthSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float value
    {
        // A slider value of 0.75 reads as 0.5.
        get { return (slider.value - 0.5f) * 2f; }
        set { slider.value = Mathf.Clamp(value / 2f + 0.5f, 0, 1f); }
    }
    public Slider slider;
    bool interracting;
    public bool Interracting { get { return interracting; } }

    public void OnPointerDown(PointerEventData eventData)
    {
        interracting = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        interracting = false;
        value = 0f;
    }
}
