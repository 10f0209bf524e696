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
