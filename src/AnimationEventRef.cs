using System;
using UnityEngine;

/// <summary>
/// Lets an animation event call an action its owner handed in, by index.
/// </summary>
public class AnimationEventRef : MonoBehaviour
{
    Action[] actions;

    public void Init(Action[] actions)
    {
        this.actions = actions;
    }

    public void AE_Action(int index)
    {
        actions[index]();
    }
}
