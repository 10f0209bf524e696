/*
 * Holds a damage amount, 5 by default, for a trap object.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public int damage = 5;

    void Start()
    {

    }

    void Update()
    {

    }
}
