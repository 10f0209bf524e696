/*
 * Moves a player bullet in the direction it was spawned facing, and damages the enemy or boss it
 * enters by a base of 1 times the player's damageMod. Start turns the spawn rotation into a
 * direction and Update drives the Rigidbody2D with it. OnTriggerEnter2D picks the target script by
 * tag and component, then destroys the bullet; a wall destroys it with no damage.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    //This script belongs to the players bullets. It takes their rotation and makes them go in that direction. 
    //It can also deal damage to enemies and ignores the player
    private Vector2 dirVector;
    private Rigidbody2D rb;
    private float damage;

    void Start()
    {
        damage = 1f;
        // Rotating Vector2.right by the spawn rotation gives the facing; a 90 degree turn about z
        // gives (0, 1).
        dirVector = transform.rotation * Vector2.right; 
        rb = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        dirVector.Normalize();
        // Velocity is set every frame, so the bullet holds 25 units per second along dirVector
        // whatever else pushes it.
        rb.velocity = dirVector * 25;


        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Walls"))
        {
            Destroy(this.gameObject);
        }
        else if (collision.CompareTag("Enemy"))
        {
            
            // An Enemy-tagged object with no Enemy component is handled as a RangedEnemy.
            if (collision.gameObject.GetComponent<Enemy>() != null)
            {
                Enemy eScript = collision.gameObject.GetComponent<Enemy>();
                var playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

                // With the base damage of 1, the hit equals damageMod; a damageMod of 1.2 deals
                // 1.2.
                damage *= playerScript.damageMod;
                
                eScript.TakeDamage(damage);
                
                Destroy(this.gameObject);
            }
            else
            {
                RangedEnemy reScript = collision.gameObject.GetComponent<RangedEnemy>();
                var playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

                damage *= playerScript.damageMod;

                reScript.TakeDamage(damage);

                Destroy(this.gameObject);
            }
            
            
        }
        else if (collision.CompareTag("Boss"))
        {
            Boss boss = collision.gameObject.GetComponent<Boss>();
            var playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

            damage *= playerScript.damageMod;

            boss.TakeDamage(damage);
            
            Destroy(this.gameObject);
        }
    }
}
