/*
 * Holds the item a chest gives the player on contact.
 */
using UnityEngine;

public class Chests : MonoBehaviour
{
    public ItemData data;
}
