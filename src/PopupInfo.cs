/*
 * Shows a message, then hides it show_time seconds later; calling Show again restarts that timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfo : MonoBehaviour
{
    public Text text;
    public float show_time = 3;

    public void Show(string message)
    {
        text.text = message;
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", show_time);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
