using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Handles movement, powers, combat, hunger, deaths and the win screen.
/// </summary>
public class Player : MonoBehaviour
{
    #region variables
    private Vector2 moveInput;
    public Vector3 startingPos = new Vector3(-3, -29, -3);
    [SerializeField] private Rigidbody2D rb;

    //Sprites for animation
    [Header("Character Attributes")]
    [Space(5f)]
    [Header("Sprites")]
    public Sprite idleSprite;
    public Sprite walkingSprite1;
    public Sprite walkingSprite2;

    private bool invoked;

    //Damage handling
    [Header("Damage")]
    public float damageMod = 1f;

    //Speed handling
    [Header("Speed")]
    public float speedMod = 1f;
    public float _speed = 10;
    public float _maxSpeed = 10;

    /// <summary>
    /// Starts at 1 so the first shot is ready at once; the refire interval is 0.25 s.
    /// </summary>
    private float bulletTimer; //Managed by fire rate of gun. 0.25f is the fire rate
    [SerializeField] private GameObject bullet; //Pref
    private bool canShoot;

    private GameObject resetManager;

    private Inventory inventory;

    //Constrainted Boundries script
    public GameObject startMenu; //start menu script that starts at game start
    public TMP_Text startText; //Text for end of game
    [SerializeField] private GameObject shopManager; //For when the player starts a ShopBubble collision, it changes the css and shop state
    public bool inShop; //Stops the player from acting when they are shopping
    public SpriteRenderer sR; //Made global because isInvisible script changes transparency
  
    //Tile
    public bool onTrap; //To check if player if on the tile, can use the walking sprite if on the tile
    public GameObject trapPref;
    public bool canTrap; //Bool that that checks where the mouse cursor is, only allows tile to be placed there is it is valid

    //Chest
    public Sprite openChest;
    

    //Invoke(WalkAnim) not working consistently (might be unity issue)
    //If this was a bigger project the way we would fix it is to remove the invokerepeatings and handle the animations in the update method,
    //or use a animation controller
    //However, that would be a pain to change most thats already been worked on and it all works for now

    //Hunger handling
    [Header("Hunger")]
    public float hunger = 100f;
    public float hungerMod = 1f;

    public float moneyMod = 1f;


    //Metrics
    [Header("Stats")]
    public int deaths;
    public int enemiesKilled;
    public int moneyGained;

    public GameObject[] hungerBars;
    private float tenthHunger;

    public GameObject cursor;

    //Money handling
    [Header("Money")]
    public float money;

    //Hat
    [Header("Invincibility")]
    public int hits;
    public bool isinvisible;

    //class for power cooldown managment
    public class PowerManager
    {
        public float cooldown; //cooldown between next power use
        public float coolTimer; //Timer of Cooldown
        public float activeTime; //the duration of an effect
        public bool canUse;
        public bool timerActive;
        public bool pwrDone;

        public PowerManager(float cdown, float aT)
        {
            // Total lock-out includes the active time; invisibility is 10 + 3 = 13 s before reuse.
            cooldown = cdown + aT;
            activeTime = aT;
            coolTimer = 0;
            canUse = true;
            // Starts true so the first PwrCooldown call sets canUse and clears the timer.
            timerActive = true;
            pwrDone = false;
        }

        public void PwrCooldown()
        {
            if (coolTimer > 0)
            {
                coolTimer -= Time.deltaTime;
            }
            else
            {
                canUse = true;
                timerActive = false;
            }

            // pwrDone turns true once activeTime has passed; for dash, 3.25 - 3 gives 0.25 s of
            // effect.
            if (coolTimer <= (cooldown - activeTime))
            {
                pwrDone = true;
            }

        }

        public void StartPwr()
        {
            timerActive = true;
            coolTimer = cooldown;
            canUse = false;
            pwrDone = false;
        }


    }


    //Power variables
   

    private PowerManager invisibility = new PowerManager(10f, 3f);

    //teleport;
    private PowerManager teleport = new PowerManager(10, 0f);
    [Header("Teleport")]
    public bool canTeleport;

    //dash
    [Header("Dash")]
    public float dashSpeed = 50f;
    private PowerManager dash = new PowerManager(3f, 0.25f);

    //Trap
    private PowerManager trap = new PowerManager(0, 0f);
    [Header("Traps")]
    public int trapsPlaced;
    public int maxTraps = 10;
    public GameObject[] traps;

    public float distancetomouse;

    //boss
    public bool bossActive;
    public bool bossDead;

    #endregion variables


    void Start()
    {
        resetManager = GameObject.Find("ResetManager");

        rb = this.gameObject.GetComponent<Rigidbody2D>();
        sR = this.gameObject.GetComponent<SpriteRenderer>();
        inventory = this.gameObject.GetComponent<Inventory>();

        damageMod = 1f;
        speedMod = 1f;

        hunger = 100;

        // With hunger at 100, each of the 10 bars lasts 10 steps of 3.5 s, 35 s per bar.
        tenthHunger = hunger / 10;
        bulletTimer = 1f;

        sR.color = new Color(1f, 1f, 1f, 1);
        traps = new GameObject[maxTraps];

        StartCoroutine(TimedHunger());

        LoadGame();
    }

    void Update()
    {
        if (!bossDead)
        {

            // Powers and shooting are skipped while in the shop; velocity is zeroed instead.
            if (!inShop) //So that the player cant do anything in the shop but buy parts
            {

                Invisibility();
                TeleportToMouse();
                InteractTrap();
                // ShiftWalk runs before Dash and Move, and a dash end restores _speed to
                // _maxSpeed, which also ends a held shift-walk.
                ShiftWalk();

                EnterBoss();

                DistanceFromMouse();


                Dash();

                Move();
                QuitGame();
                
                
                
                if (canShoot)
                {
                    if (Input.GetKey(KeyCode.Mouse0))
                    {
                        ShootBullet();
                        canShoot = false;
                    }
                }
                else
                {
                    bulletTimer += Time.deltaTime;

                    if (bulletTimer >= 0.25f)
                    {
                        canShoot = true;
                    }
                }

            }
            else
            {
                rb.velocity = Vector2.zero; //Disables the player in shop
            }
        }

        else //When win condition called
        {
            // After the boss dies this saves every frame while the win screen is shown.
            SaveGame();

            inShop = true; //Disables player
            startMenu.SetActive(true);
            startText.text = "Congratulations! You've broken the Time Loop! \n" + "You have:\n" + "Died " + deaths + " times\n" + "Killed " + enemiesKilled + " enemies\n" + "Gained " + moneyGained + " gold total"; //Changes menu to tell player victory and metrics
            // Space quits here because the dash input is no longer read once bossDead is set.
            if(Input.GetKeyDown(KeyCode.Space)) //Quits game if winner
{
                Application.Quit();
            }

        }
        
    }

    public void SaveGame()//Saves all the player variables when called
    {
        PlayerPrefs.SetFloat("Money", money);

        PlayerPrefs.SetFloat("MoneyMod", moneyMod);
        PlayerPrefs.SetFloat("DamageMod", damageMod);
        PlayerPrefs.SetFloat("SpeedMod", speedMod);

        PlayerPrefs.SetInt("Deaths", deaths);
        PlayerPrefs.SetInt("MoneyGained", moneyGained);
        PlayerPrefs.SetInt("EnemiesKilled", enemiesKilled);

        PlayerPrefs.Save();
    }
 
    public void QuitGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SaveGame();
            Application.Quit();
        }
    }
    
    public void LoadGame()//Loads all variables upon Start
    {
        money = PlayerPrefs.GetFloat("Money", 0f);

        moneyMod = PlayerPrefs.GetFloat("MoneyMod", 1f);
        damageMod = PlayerPrefs.GetFloat("DamageMod", 1f);
        speedMod = PlayerPrefs.GetFloat("SpeedMod", 1f);

        deaths = PlayerPrefs.GetInt("Deaths", 0);
        moneyGained = PlayerPrefs.GetInt("MoneyGained", 0);
        enemiesKilled = PlayerPrefs.GetInt("EnemiesKilled", 0);
    }

    private void DistanceFromMouse() //Uses a global variable so the player script knows where the mouse cursor is, for teleport and trap placement abilities
    {
        distancetomouse =  Mathf.Abs(Vector2.Distance(this.gameObject.transform.position, cursor.transform.position));
        
    }


    private void Move()
    {
        //Input horizontal and vertical axies are stored in one vector2
        moveInput.x = Input.GetAxis("Horizontal");

        moveInput.y = Input.GetAxis("Vertical");




        //Normalize the input so that the player doesn't move faster diagonally
        moveInput.Normalize();

        //Sends it to the rigidbody. 
        //Since function activates in Update, we do it every frame so that it smoothly moves.
        rb.velocity = moveInput * (_speed * speedMod);

        // Zero input also cancels the repeating walk animation and shows the idle sprite.
        if (moveInput == Vector2.zero)
        {
            rb.velocity = Vector2.zero;
            CancelInvoke("WalkAnim");
            invoked = false;
            sR.sprite = idleSprite;
        }
        else
        {
            if (invoked == false)
            {
                // Started once per walking spell; the invoked flag stops a new repeat from
                // stacking each frame.
                InvokeRepeating("WalkAnim", 0f, 0.35f);
                invoked = true;
            }
        }
    }

    private void WalkAnim()
    {
        if (sR.sprite == walkingSprite1)
        {
            sR.sprite = walkingSprite2;
        }
        else
        {
            sR.sprite = walkingSprite1;
        }
    }

    private void ShiftWalk()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Pressing shift during a dash halves the dash speed instead.
            _speed /= 2;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            _speed = _maxSpeed;
        }
    }

    private void ShootBullet()
    {

        bulletTimer = 0f;

        Vector3 diff = cursor.transform.position - transform.position; //Gets mouse position and makes it into a direction vector

        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg; //Then converts it into a rotation quaternion

        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);

        // Spawns 10% of the way toward the cursor; a cursor within 10 units of the player gives
        // under one unit of offset.
        Instantiate(bullet, new Vector2(transform.position.x + (0.1f * diff.x), transform.position.y + (0.1f * diff.y)), rot); //transform.position + 0.1 * diff is to stop player hittin gtheir own bullets and instead makes it shoot from in front of the player
        
        //0.1f * diff takes a percentage of the direction vector and adds it to the player position to push it away


    }


    public void Died()
    {
        deaths++;
        Debug.Log(deaths);
        SaveGame();

        //We ran out of time to make the player die, we just reset them back to the starting position in the near future
        resetManager.GetComponent<ResetManager>().Reset(); //ResetManager finds all the objects we need to be resetted (bullets, enemies etc.) and sets them to their default state, with brand new drops

        // Stops every coroutine on this object, then restarts hunger from the first bar. Hidden
        // bars are not restored here.
        StopAllCoroutines(); //Stops hunger coroutines
        StartCoroutine(TimedHunger()); //Resets hunger timer to 0
        
    }

    #region power

    private void Dash() //Dash power and powermanager setter
    {
        if (dash.timerActive)
        {
            dash.PwrCooldown();

            // Only a dash still running is ended, so a shift-walk during the cooldown stays halved.
            if (dash.pwrDone && _speed > _maxSpeed)
            {
                _speed = _maxSpeed;
                dashSpeed = 50;
            }
        }

        if (Input.GetKeyDown(KeyCode.Space) && dash.canUse)
        {
            // Dash sets _speed directly, so Move multiplies it by speedMod for 0.25 s.
            _speed = dashSpeed;
            dash.StartPwr();
        }
    }

    private void Invisibility() //Invisibility power and powermanager setter
    {
        if (invisibility.timerActive)
        {
            invisibility.PwrCooldown();

            if (invisibility.pwrDone)
            {
                sR.color = new Color(1f, 1f, 1f, 1);
                isinvisible = false;
            }
        }

        // GetKey, not GetKeyDown, so holding X reactivates the power as soon as it becomes usable
        // again.
        if (Input.GetKey(KeyCode.X) && invisibility.canUse)
        {
            isinvisible = true;
            sR.color = new Color(1f, 1f, 1f, 0.5f);
            invisibility.StartPwr();
        }
    }

    private void TeleportToMouse() //Teleport power and powermanager setter
    {
        if (teleport.timerActive)
        {
            teleport.PwrCooldown();
        }

        if (Input.GetKeyDown(KeyCode.F) && teleport.canUse && canTeleport)
        {
            teleport.StartPwr();   
            Vector3 mousePos = Input.mousePosition;
            // ScreenToWorldPoint uses z as the distance from the camera; the resulting z is where
            // the player is placed.
            mousePos.z = 5; //Checks for an area at the mouse
            transform.position = Camera.main.ScreenToWorldPoint(mousePos); //Changes the players coordinates to the mouse coordinates
        }
        
    }

    private void InteractTrap() //Trap ability. It only instantiates traps if the mouse is somewhere valid and close enough to the player
    {
        // Traps are counted, never recycled, so placement stops after maxTraps until trapsPlaced
        // is reset.
        if (Input.GetKeyDown(KeyCode.C) && onTrap == false && trapsPlaced < maxTraps && canTrap && distancetomouse <= 3)
        {
            Vector3 mousePos = Input.mousePosition;
            // With the camera at z -10, this puts the trap near z -1.
            mousePos.z = 9; //Can only be placed in valid locations, and the new z coordinate
            Vector3 spawnPos = Camera.main.ScreenToWorldPoint(mousePos); //Makes a trap instance where the cursor is.

            traps[trapsPlaced] = Instantiate(trapPref, spawnPos, Quaternion.identity); //Quaternion.identity is as if it was rotated at 0;

            trapsPlaced++;
        }
    }

    //Boss
    private void EnterBoss() //Sets bossActive once the player passes x = -111, which the OneWayAppear script checks to start the boss phase
    {
        // One-way: bossActive is never cleared in Player once set.
        if(transform.position.x <= -111 && bossActive == false)
        {
            bossActive = true;
        }
    }

    #endregion power

    private void InteractChest(GameObject chest) //Gives the player the item stored in the chest
    {
        Chests Cscript = chest.GetComponent<Chests>();
        this.gameObject.GetComponent<Inventory>().BoughtItem(Cscript.data);


        //Animation
        chest.GetComponent<SpriteRenderer>().sprite = openChest; //Chest opens
        // Disabling the collider stops a second trigger from giving the item again.
        chest.GetComponent<BoxCollider2D>().enabled = false; //This box disabled allows it so the item can;t be bought if it is already opened


    }

    void OnCollisionEnter2D(Collision2D collision) //The player bumping into enemies unintentionally
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            // A touch with no hits left steals from an Enemy (ranged enemies have none) and then
            // counts as a death.
            if (hits <= 0)
            {
                Enemy eScript = collision.gameObject.GetComponent<Enemy>();

                if (eScript != null)
                {
                    eScript.Steal();
                }

                Died();
            }
            else
            {
                hits -= 1;

                // When shields reach zero, invincibility items are removed without
                // ChangeAttribute, since their hits are already used up.
                if (hits == 0)
                {
                    for (int i = 0; i < inventory.invArrLength; i++)
                    {
                        if (inventory.inventory[i] != null)
                        {
                            if (inventory.inventory[i].attribute == Attribute.Invincibility)
                            {
                                // partIcons must be indexed the same way as the inventory slots.
                                inventory.bodyParts[i].GetComponent<Image>().sprite = resetManager.GetComponent<ResetManager>().partIcons[i];

                                inventory.inventory[i] = null;
                            }
                        }
                    }

                }
            }
        }
        if (collision.gameObject.CompareTag("Hole"))
        {
            Died();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Shop"))
        {
            shopManager.GetComponent<ShopManager>().EnteredShop(collision.transform.position.y);
            Debug.Log("Entered Shop");
        }
        if (collision.CompareTag("Ebullet"))
        {
            if (hits <= 0)
            {
                Died();
                
            }
            else
            {
                hits--;
                
            }
        }

        if (collision.tag == "Chest")
        {
            InteractChest(collision.gameObject);
        }
        
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Shop"))
        {
            shopManager.GetComponent<ShopManager>().LeftShop();
            Debug.Log("Exited Shop");
        }
    }

    #region timers

    IEnumerator TimedHunger() //Timer for the slow gradual loss of hunger over the player
    {
        // Ten bars, each spending tenthHunger points at one point per 3.5 s; the player dies after
        // 350 s.
        for (int i = 0; i < 10; i++) //I multiplied the hunger by 10 so that the gameplay of hunger would be more consistent by using a tenth of the overall hunger 
        {
            for (int j = 0; j < tenthHunger; j++)
            { 
                yield return new WaitForSeconds(3.5f);
                hunger -= 1;
            }
            hungerBars[i].SetActive(false);
           
        }

        Died();

    }
    #endregion timers

}
