using UnityEngine;

/// <summary>
/// World-space cursor that updates the player's teleport and trap permissions from the zone it is
/// in.
/// </summary>
public class FollowMouse : MonoBehaviour
{
    //This is instatiated onto the player by the player script
    //Since it is only rendered while the player is using it, we put the mouse in the world instead of the UI

    private SpriteRenderer sR;
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        sR = this.gameObject.GetComponent<SpriteRenderer>();
        // Alpha 0 keeps the sprite hidden, but it still moves and collides.
        sR.color = new Color(1f, 1f, 1f, 0); //This is to make the cursor invisible as it's change to the player is noticeable

    }

    // Update is called once per frame
    void Update()    
        {
        Vector3 mousePos;
        //The mouse position gets returned from the input position, and then converted into world points from screen points
        mousePos = Input.mousePosition;
        // Screen input z is 0, so the point lands on the camera plane; z is then overwritten to 2.
        mousePos = Camera.main.ScreenToWorldPoint(mousePos);
        //z is set to 2 so it is ignored by the world colliders
            mousePos.z = 2;
        //z = 2 would cause the cursor to be behind the enemies, but this is okay because we also want the player
        //to have to view and dodge around them
        //If this was a 3D game, we would possibly have the z as negative to bring the cursor closer to the camera
        transform.position = mousePos;      
        
    }

    //This code is ugly but it makes it so the teleport, tile and shop buildings can only be used in the game world
    //as in the game design, the objects cannot be used outside of playable areas, and the shop cannot be used inside of them
    void OnTriggerExit2D(Collider2D collision)
    {
        // Exit handlers mirror the enter handlers: leaving a zone gives the opposite permission.
        Player plr = player.GetComponent<Player>();

        // Outside the boss phase, the outside collider allows placement while the inside and water
        // colliders block it.
        if (!plr.bossActive)
        {
            if (collision.CompareTag("wallColliderOutside"))
            {
                plr.canTeleport = false;
                plr.canTrap = false;
            }
            if (collision.CompareTag("wallColliderInside"))
            {
                plr.canTeleport = true;
                plr.canTrap = true;
            }

            if (collision.CompareTag("waterCollider"))
            {
                plr.canTeleport = true;
                plr.canTrap = true;
            }
        }
        else if (collision.CompareTag("wallColliderBoss"))
             
        {
            plr.canTeleport = false;
            plr.canTrap = false;
        }
    }

    /// <summary>
    /// Permissions follow the last collider entered or left, so overlapping zones resolve by event
    /// order.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        Player plr = player.GetComponent<Player>();

        //All these functions check if the cursor left a collider, so it knows which collider the
        //cursor is in, and changes the players bools related to wherever the cursor is.
        //This allows it so the mouse can only tp, trap and place shop in valid places

        if (!plr.bossActive)
        {
            if (collision.CompareTag("wallColliderOutside"))
            {
                plr.canTeleport = true;
                plr.canTrap = true;
            }
            if (collision.CompareTag("wallColliderInside"))
            {
                plr.canTeleport = false;
                plr.canTrap = false;
            }

            if (collision.CompareTag("waterCollider"))
            {
                plr.canTeleport = false;
                plr.canTrap = false;
            }
        }
        else if (collision.CompareTag("wallColliderBoss"))
             
        {
            plr.canTeleport = true;
            plr.canTrap = true;
        }

        
    }
}
