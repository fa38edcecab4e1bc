/*
 * Fades the alpha of sr_back from 0 to 1 or from 1 to 0 over anim_time seconds in a coroutine.
 * Show and Hide each start one fade, and subclasses can replace either one. Init only sets inited.
 */
using System.Collections;
using UnityEngine;

public class SimpleIndicator : MonoBehaviour
{
    public SpriteRenderer sr_back;
    public float anim_time = 0.5f;
    protected bool inited;

    public virtual void Init()
    {
        inited = true;
    }

    public void Show()
    {
        StartCoroutine(cr_Show());
    }

    public void Hide()
    {
        StartCoroutine(cr_Hide());
    }

    protected virtual IEnumerator cr_Show()
    {
        return cr_Fade(0, 1);
    }

    protected virtual IEnumerator cr_Hide()
    {
        return cr_Fade(1, 0);
    }

    IEnumerator cr_Fade(float from, float to)
    {
        Color col = sr_back.color;
        for (float time = 0; time < anim_time; time += Time.deltaTime)
        {
            col.a = Mathf.Lerp(from, to, time / anim_time);
            sr_back.color = col;
            yield return null;
        }
        // Inside the loop time / anim_time stays below 1, so the exact target alpha is set here;
        // with anim_time 0 the loop is skipped and this alone runs.
        col.a = to;
        sr_back.color = col;
    }
}
