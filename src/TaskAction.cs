/// <summary>
/// What a task asks for: eat, kill, save, reach or bring.
/// </summary>
public enum TaskAction
{
    Eat,
    Kill,
    Save,
    Reach,
    Bring
}
