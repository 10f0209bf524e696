/// <summary>
/// The Player modifier an item changes; Invincibility gives hits.
/// </summary>
public enum Attribute
{
    Damage,
    Money,
    Speed,
    Invincibility
}
