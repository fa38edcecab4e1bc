using UnityEngine;

/// <summary>
/// Plays the AudioSource on its child of the given name.
/// </summary>
public class Sounder : MonoBehaviour
{
    public static Sounder Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Play(string name)
    {
        Transform sound = transform.Find(name);
        if (sound)
            sound.GetComponent<AudioSource>().Play();
    }
}
