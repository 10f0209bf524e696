/*
 * Keeps a ranged enemy turned toward the player and, while the player is within 15 units and not
 * invisible, fires the bullet prefab about once per second. TakeDamage lowers health and, at zero
 * or below, gives the player a stat bonus of the type rolled in Start, adds money and deactivates
 * the object. SetPos saves the current position as startingPos.
 */
using UnityEngine;

public class RangedEnemy : MonoBehaviour
{
    GameObject player;
    Player pscript;
    float bulletTimer;

    [SerializeField] GameObject Ebullet;

    bool canShoot = false;

    public float hP;

    public Vector2 startingPos;

    int enemyType;


    void Start()
    {
        player = GameObject.FindWithTag("Player");
        pscript = player.GetComponent<Player>();
        // Integer Random.Range excludes its upper bound, so enemyType is 1, 2 or 3, one per reward
        // case below.
        enemyType = Random.Range(1, 4);
    }

    void Update()
    {
        LookAtPlayer();
        if (Vector2.Distance(transform.position, player.transform.position) <= Mathf.Abs(15) && pscript.isinvisible == false)
        {
            if (canShoot)
            {
                ShootBullet();
                canShoot = false;
            }
            else
            {
                bulletTimer = bulletTimer + Time.deltaTime;

                // Only ShootBullet zeroes the timer, so after a shot one second of in-range time
                // must pass before the next shot, which fires on the following in-range frame.
                if (bulletTimer >= 1f)
                    canShoot = true;
            }
        }
    }

    public float maxHP = 7;

    public void TakeDamage(float damage)
    {
        hP = hP - damage;
        if (hP <= 0)
        {
            switch (enemyType)
            {
                case 1: pscript.damageMod = pscript.damageMod + 0.015f; break;
                case 2: pscript.speedMod = pscript.speedMod + 0.015f; break;
                // With maxHP 7 and moneyMod 1.0, this type first raises moneyMod to 1.015, then
                // pays RoundToInt(7.105) = 7.
                case 3: pscript.moneyMod = pscript.moneyMod + 0.015f; pscript.money = pscript.money + Mathf.RoundToInt(maxHP * pscript.moneyMod); pscript.moneyGained = pscript.moneyGained + Mathf.RoundToInt(maxHP * pscript.moneyMod); break;
            }
            pscript.enemiesKilled++;
            // Each kill pays half of maxHP scaled by moneyMod: for maxHP 7 and moneyMod 1.0,
            // RoundToInt(3.5) gives 4.
            pscript.money = pscript.money + Mathf.RoundToInt((maxHP / 2) * pscript.moneyMod);
            pscript.moneyGained = pscript.moneyGained + Mathf.RoundToInt((maxHP / 2) * pscript.moneyMod);
            gameObject.SetActive(false);
        }
    }

    void LookAtPlayer()
    {
        Vector3 direction = player.transform.position - transform.position;
        // Atan2 gives the angle measured from the +x axis, so the enemy's local right axis ends up
        // pointing at the player.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    void ShootBullet()
    {
        bulletTimer = 0;
        Instantiate(Ebullet, transform.position, transform.rotation);
    }

    public void SetPos()
    {
        startingPos = transform.position;
    }
}
