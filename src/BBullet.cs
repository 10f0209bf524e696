using Pathfinding;
using UnityEngine;

/// <summary>
/// Boss bullet that reverses direction off walls and is destroyed on the sixth wall hit.
/// </summary>
public class BBullet : MonoBehaviour
{
    //The purpose of the boss bullet script is the same as the bullet script, with just a slight change in the velocity of the rigidbody
    //This is to differentiate them as enemies never have the ability to bounce

    private Vector2 dirVector;
    private Rigidbody2D rb;
    private float damage;
    private float bounceCount;

    void Start()
    {
        bounceCount = 0;
        damage = 1f;
        // The sprite's local right axis, rotated by the spawn rotation, gives the travel
        // direction.
        dirVector = transform.rotation * Vector2.right;
        rb = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        dirVector.Normalize();
        // Velocity is reapplied every frame, so a reversed dirVector takes effect on the next
        // Update.
        rb.velocity = dirVector * 10;

        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Walls"))
        {
            
            // Checked before incrementing, so five bounces happen and the sixth wall contact
            // destroys the bullet.
            if (bounceCount == 5)
            {
                Destroy(this.gameObject);
            }
            else
            {
                // Reversing rather than reflecting sends the bullet straight back along its path.
                dirVector *= -1;
                bounceCount = bounceCount + 1;
            }
        }
    }
}
