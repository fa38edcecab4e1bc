/// <summary>
/// Kinds of interactable: an animal, or something eatable.
/// </summary>
public enum InterractableType
{
    Animal,
    Eatable
}
