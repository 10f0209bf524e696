/// <summary>
/// The body part an item is worn on; (int)Part is its inventory slot. Slot 1, the backpack, also
/// takes a second hat.
/// </summary>
public enum Part
{
    Hat,
    Backpack,
    Eyes,
    Chest,
    Arms,
    Hands,
    Legs,
    Feet,
    Weapon
}
