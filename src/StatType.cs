/// <summary>
/// Stats that values change, in order: health 0, energy 1, hunger 2.
/// </summary>
public enum StatType
{
    health,
    energy,
    hunger
}
