using UnityEngine;

//Making the item a scriptable object allows builder of the game to create ScriptableObject assets witha  pre set stats
//and add them into the game

[CreateAssetMenu] //CreateAssetMenu to tell the builder it's an asset they can create and fill with different assets
public class ItemData : ScriptableObject
{
    public int iid;
    /// <summary>
    /// Hat items fill slot 0 first and then slot 1, so part values double as inventory indexes for
    /// every other part.
    /// </summary>
    public Part part;
    public int cost;
    public string itemName;
    /// <summary>
    /// Added to or subtracted from the matching Player modifier on equip and unequip; for
    /// Invincibility it is cast to int as a hit count.
    /// </summary>
    public float modifier;
    public Attribute attribute;
    public string description;
    public Sprite icon;
}
