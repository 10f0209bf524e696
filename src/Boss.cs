using Pathfinding;
using UnityEngine;

/// <summary>
/// Chases through AIPath and fires one bullet roughly every second toward the player.
/// </summary>
public class Boss : MonoBehaviour
{
    //The boss moves after the player like the regular enemies, but it also shoots bullets at the player
    //like the ranged enemies do

    private GameObject player;
    private float bulletTimer;
    public AIPath path;
    [SerializeField] private GameObject Bbullet;
    private bool canShoot;
    public float hP;
    public float maxHP = 300f;
    public Vector2 startingPos;

    private Player pscript;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        path = GetComponent<AIPath>();

        // Assumes an object tagged Player exists; without one this throws and the boss never
        // initialises.
        pscript = player.GetComponent<Player>();

        hP = maxHP;

        // Fixed spawn point for the boss arena.
        startingPos = new Vector2(-125, 37);

        
    }

    // Update is called once per frame
    void Update()
    {
        path.canMove = true;

        LookAtPlayer();

        if (canShoot)
        {
            ShootBullet();
            canShoot = false;
        }
        else
        {
            // The timer only advances on frames with no shot, so the interval is one second plus
            // one frame.
            bulletTimer += Time.deltaTime;

            if (bulletTimer >= 1f)
            {
                canShoot = true;
            }
        }

      
    }

    public void TakeDamage(float damage)
    {
        hP -= damage;


        // Setting bossDead before deactivating lets Player switch to the win screen on its next
        // Update.
        if (hP <= 0)
        {
            Debug.Log("Boss Dead");
            pscript.bossDead = true;
            gameObject.SetActive(false);

        }
    }

    private void LookAtPlayer()
    {
        Vector3 diff = player.transform.position - transform.position;
        // Atan2 gives the angle from +x, matching bullets that fly along their local right axis.
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    private void ShootBullet()
    {
        bulletTimer = 0f;

        Instantiate(Bbullet, transform.position, transform.rotation);


    }
}
