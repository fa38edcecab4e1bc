/*
 * Lets a component report its kind of interaction and hand itself over as a MonoBehaviour.
 */
using UnityEngine;

public interface IInterractable
{
    InterractableType interractale_type { get; }

    MonoBehaviour GetMB();
}
