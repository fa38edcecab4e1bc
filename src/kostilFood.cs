/*
 * About 0.1 seconds after start and after each re-enable, lowers the local y position to 20 when
 * it is above 20, keeping x and z.
 */
using UnityEngine;

public class kostilFood : MonoBehaviour
{
    void Start()
    {
        Invoke("kostil", 0.1f);
    }

    void OnEnable()
    {
        Invoke("kostil", 0.1f);
    }

    void kostil()
    {
        if (transform.localPosition.y > 20)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 20, transform.localPosition.z);
        }
    }
}
