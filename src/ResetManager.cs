using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Pathfinding;
using UnityEngine.UI;

public partial class ResetManager : MonoBehaviour
{
    //import all the things :3
    bool loading = false;
    [SerializeField] GameObject path;
    GameObject[] enemies;
    [SerializeField] AstarPath pathing;
    GameObject[] chests;
    public Sprite closedChest;

    //player shit
    public GameObject player;
    public Player plrScript;
    public Inventory plrInventory;

    //Shop managment
    public GameObject shopManager;
    public ShopManager shopManScript;
    public Sprite[] partIcons;

    public GameObject coin;
    public GameObject cash;

    public bool spacePressed;

    //enemies record where they start once, before the first reset
    bool positionsSet = false;


    // Start is called before the first frame update
    void Start()
    {
        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        path = GameObject.Find("Pathfinding");
        chests = GameObject.FindGameObjectsWithTag("Chest");

        pathing = path.GetComponent<AstarPath>();

        plrScript = player.GetComponent<Player>();
        plrInventory = player.GetComponent<Inventory>();

        shopManScript = shopManager.GetComponent<ShopManager>();

        if (path == null)
        {
            Debug.Log("null");
        }
        // Runs only after every reference above has been looked up.
        Reset();
    }

    public void Update()
    {
        // Latches on the first press; nothing here clears it again.
        if (spacePressed == false && Input.GetKeyDown((KeyCode.Space)))
            spacePressed = true;
    }

    /// <summary>
    /// Puts the world back as it was at the start of the loop, then waits behind the start menu.
    /// </summary>
    public void Reset()
    {
        loading = true;

        //close the shop and the inventory before the player is held still
        if (shopManScript.insideShop != 0)
        {
            shopManScript.CloseShop();
        }
        plrInventory.CloseInventory();
        coin.SetActive(false);
        cash.SetActive(false);

        //player back to the start, full and still behind the start menu
        plrScript.startMenu.SetActive(true);
        plrScript.inShop = true;
        player.transform.position = plrScript.startingPos;
        plrScript.hunger = 100;

        //enemies back alive where they started
        foreach (GameObject enemy in enemies)
        {
            Enemy eScript = enemy.GetComponent<Enemy>();
            RangedEnemy reScript = enemy.GetComponent<RangedEnemy>();

            if (positionsSet == false)
            {
                if (eScript != null)
                {
                    eScript.SetPos();
                }
                else
                {
                    reScript.SetPos();
                }
            }

            enemy.SetActive(true);
            if (eScript != null)
            {
                enemy.transform.position = eScript.startingPos;
                eScript.hP = eScript.maxHP;
            }
            else
            {
                enemy.transform.position = reScript.startingPos;
                reScript.hP = reScript.maxHP;
            }
        }
        positionsSet = true;

        //chests closed again
        foreach (GameObject chest in chests)
        {
            chest.GetComponent<SpriteRenderer>().sprite = closedChest;
            chest.GetComponent<BoxCollider2D>().enabled = true;
        }

        //traps and enemy bullets gone
        foreach (GameObject trap in GameObject.FindGameObjectsWithTag("Trap"))
        {
            Destroy(trap);
        }
        plrScript.trapsPlaced = 0;

        foreach (GameObject bullet in GameObject.FindGameObjectsWithTag("Ebullet"))
        {
            Destroy(bullet);
        }

        //empty the inventory; shields are not taken off through ChangeAttribute, which would count a used one as a death
        for (int i = 0; i < plrInventory.invArrLength; i++)
        {
            if (plrInventory.inventory[i] != null && plrInventory.inventory[i].attribute != Attribute.Invincibility)
            {
                plrInventory.ChangeAttribute(false, plrInventory.inventory[i], i);
            }
            plrInventory.inventory[i] = null;
            plrInventory.bodyParts[i].GetComponent<Image>().sprite = partIcons[i];
        }
        plrScript.hits = 0;

        //restock the shops with brand new entries
        foreach (ShopManager.ShopItems[] shop in shopManScript.shopItems)
        {
            foreach (ShopManager.ShopItems item in shop)
            {
                if (item != null && item.itemButton != null)
                {
                    Destroy(item.itemButton.gameObject);
                    Destroy(item.priceTxtBox.gameObject);
                }
            }
        }
        shopManScript.CreateShops();

        loading = false;
        StartCoroutine(ResetGame());
    }

    /// <summary>
    /// WaitWhile and WaitUntil are checked every frame even at timeScale 0, so this keeps running
    /// while the game is frozen.
    /// </summary>
    IEnumerator ResetGame()
    {
        //sets game time to 0
        Time.timeScale = 0;

        //wait until map is done loading, then take inpiut
        yield return new WaitWhile(() => loading == true);

        // Holding space counts, not just a fresh press.
        yield return new WaitUntil(() => Input.GetKey(KeyCode.Space));
        // Expects hungerBars to have at least 10 entries.
        for (int i = 0; i < 10; i++)
        {
            if (plrScript.hungerBars[i].activeSelf == false)
            {
                plrScript.hungerBars[i].SetActive(true);

            }
        }
        plrScript.startMenu.SetActive(false);

        plrScript.inShop = false;

        //sets time to standard time scale
        Time.timeScale = 1;

    }

}
