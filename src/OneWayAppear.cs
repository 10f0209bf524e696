using UnityEngine;

/// <summary>
/// Turns on the boss arena walls and the boss once Player.bossActive is set, and hides the teleport
/// wall.
/// </summary>
public class OneWayAppear : MonoBehaviour
{
   //This script belongs to Gate_1, Gate_2 and Gate_3

    public GameObject player;


    public GameObject trees;
    public GameObject sWall;
    public GameObject bossWall;
    
    public GameObject tpWall;
    public GameObject Boss;

    void Start()
    {

        trees.SetActive(false);
        sWall.SetActive(false);
        bossWall.SetActive(false);
        tpWall.SetActive(true);
        Boss.SetActive(false);
    }

    void Update()
    {
        //This is place at the last part of the map, when the player steps through this invisible gate, the boss phase begins.  
        if (player.GetComponent<Player>().bossActive == true && player.GetComponent<Player>().bossDead == false)
        {
            // Runs every frame while bossActive is set and the boss lives, so a dead boss stays
            // down; repeated SetActive(true) calls have no further effect.
            trees.SetActive(true);
            sWall.SetActive(true);
            bossWall.SetActive(true);
            tpWall.SetActive(false);
            Boss.SetActive(true);
            
        }


    }
}
