using UnityEngine;

/// <summary>
/// Enemy bullet; walls destroy it, and the Player trigger handles its hit on the player.
/// </summary>
public class EBullet : MonoBehaviour
{
        //This scriot belongs to the enemy bullets, it removes the player damage mod and bouncing, instead it just makes ut
        //go where the enemy was pointed when a bullet was instantiated by them

    private Vector2 dirVector;
    private Rigidbody2D rb;
    private float damage;

    void Start()
    {
        damage = 1f;
        dirVector = transform.rotation * Vector2.right;
        rb = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        dirVector.Normalize();
        // Speed 10 is the same as the boss bullet and slower than the player's 25.
        rb.velocity = dirVector * 10;

        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Walls"))
        {
                Destroy(this.gameObject);         
        }
    }
}
