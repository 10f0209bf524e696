/*
 * Chases the player through AIPath while the player is visible and within 20 units. Start gives
 * each enemy a random type from 1 to 3. TakeDamage, called by player bullets and traps, raises the
 * player modifier that matches the type and pays gold on death. Steal, which the player calls on
 * an unshielded collision, lowers a modifier and takes gold.
 */
using Pathfinding;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private GameObject player;
    private AIPath path;
    public float maxHP = 10f;

    public float hP;

    public Vector2 startingPos;

    private int enemyType;

    
    //When thie variable = 1, it increases damage when it dies
    //When it = 2, increases speed
    //When it = 3, increases money gain
    //every enemy is randomly assigned at Start.

    private Player pscript;

    
    void Start()
    {
        enemyType = 1;
        // Start returns the enemy to startingPos, which SetPos records from its current position.
        transform.position = startingPos;
        hP = maxHP;

        path = GetComponent<AIPath>();

        player = GameObject.FindWithTag("Player");
        pscript = player.GetComponent<Player>();

        if (player == null)
        {
            Destroy(this.gameObject);
        }
        
        // Random.Range with ints excludes the upper bound, so the type is 1, 2 or 3.
        enemyType = Random.Range(1, 4);

        GetComponent<AIDestinationSetter>().target = player.transform;
    }
    
    void Update()
    {
        // Mathf.Abs(20) is just 20. Out of range or while the player is invisible, the enemy stops
        // and stops repathing.
        if (Vector2.Distance(this.gameObject.transform.position, player.transform.position) <= Mathf.Abs(20)
        && pscript.isinvisible == false)
        {
            path.canMove = true;
            path.autoRepath.mode = AutoRepathPolicy.Mode.Dynamic;
        }
        else
        {
            path.canMove = false;
            path.autoRepath.mode = AutoRepathPolicy.Mode.Never;

        }
    }

    public void TakeDamage(float damage)
    {
        hP -= damage;
        
        
        if (hP <= 0)
        {
            switch (enemyType)
            {
                
                case 1:
                    pscript.damageMod += 0.015f;
                    break;
                case 2:
                    pscript.speedMod += 0.015f;
                    break;
                case 3:
                    pscript.moneyMod += 0.015f;
                    // moneyMod rises before the payout: at 1 it becomes 1.015, this pays 2 and the
                    // line below pays 1, so 3 gold in all.
                    pscript.money += Mathf.RoundToInt(2 * pscript.moneyMod);
                    pscript.moneyGained += Mathf.RoundToInt(2 * pscript.moneyMod);
                    break;
            }
            pscript.enemiesKilled++;
            pscript.money += Mathf.RoundToInt(1 * pscript.moneyMod);
            pscript.moneyGained += Mathf.RoundToInt(1 * pscript.moneyMod);
            // The enemy is deactivated rather than destroyed.
            gameObject.SetActive(false);

        }
    }

    public void Steal()
    {
        switch (enemyType)
        {

            case 1:
                hP += 1f;
                pscript.damageMod -= 0.05f;
                break;
            case 2:
                path.maxSpeed += 1f;
                pscript.speedMod -= 0.05f;
                break;
            case 3:
                pscript.moneyMod -= 0.05f;
                // moneyMod stops at 0.05, so 1 / moneyMod never nears zero nor turns negative.
                if (pscript.moneyMod < 0.05f)
                {
                    pscript.moneyMod = 0.05f;
                }
                // At moneyMod 1, 1/1 takes 1 gold here and 1 more below; at 0.05, 20 each.
                pscript.money -= Mathf.RoundToInt(1 / pscript.moneyMod);
                break;
            
        }

        // Every type also loses this amount; at moneyMod 1.5, 1/1.5 is about 0.67, which rounds to
        // 1 gold.
        pscript.money -= Mathf.RoundToInt(1 / pscript.moneyMod);

        // Money is clamped so a steal never leaves it negative.
        if (pscript.money < 0)
        {
            pscript.money = 0;
        }

    }

    public void SetPos()
    {
        startingPos = this.transform.position;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Trap"))
        {
            // Trap damage goes through TakeDamage, so a trap kill gives the same rewards as a
            // bullet kill.
            TakeDamage(collision.gameObject.GetComponent<Trap>().damage);
        }
    }
}
