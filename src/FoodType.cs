/// <summary>
/// Two kinds of food: meat and plant.
/// </summary>
public enum FoodType
{
    Meat,
    Plant
}
