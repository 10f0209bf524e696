/*
 * Runs five shops whose item buttons and price labels are built on the canvas by CreateShops and
 * kept hidden until a shop opens. EnteredShop records which shop the player is near and shows the
 * prompt; pressing E in Update opens the matching shop and sets insideShop, and pressing E again
 * closes it. Opening a shop shows the player's money and starts the animated coin, and closing it
 * hides them. A click on an item calls BuyItem, which takes the cost, hands the item to the
 * player's Inventory, removes that entry's UI and moves the entries below it up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    [SerializeField] private TMP_Text interactTxt;
    /// <summary>
    /// Update compares the id from EnteredShop to these values by exact float equality; a match at
    /// index k opens shop k.
    /// </summary>
    private float[] IDS = new float[5] { -23.56f, -23.49f, -33.63f, -33.4f, -33.3f };
    /// <summary>
    /// 0 means no shop is open; otherwise this is one more than the shopItems index of the open
    /// shop, which CloseShop relies on.
    /// </summary>
    public int insideShop;
    private float shopID;
    public GameObject coin;
    public GameObject cash;
    public Canvas canvas;
    public TMP_Text priceBox;
    public Button prefButton;
    GameObject player;
    public GameObject bg;
    private int itemCtr;
    public Player plr;
    public Image cImg;
    public Sprite[] coins = new Sprite[4];
    private int numCoin;
    public ItemData[] allItems;

    /// <summary>
    /// Set in Start; the ShopItems constructor and the button listeners reach allItems and BuyItem
    /// through it, so it must be assigned before CreateShops runs.
    /// </summary>
    public static ShopManager shopMan;

    //class to create items
    public class ShopItems
    {
        public string itemTxt;
        public string priceTxt;
        public TMP_Text priceTxtBox;
        public Button itemButton;
        public int iid;
        public ItemData itemRef;
        public int shopNumber;
        public int shopIndex;

        //constructor
        public ShopItems(string iTxt, string pTxt, TMP_Text pTxtBox, Button iButton, int itemId, int shopN, int shopI)
        {

            itemTxt = iTxt;
            priceTxt = pTxt;
            priceTxtBox = pTxtBox;
            itemButton = iButton;
            iid = itemId;
            shopNumber = shopN;
            shopIndex = shopI;
            // Resolves the item's data from its id in the shared allItems array, so itemId must be
            // a valid index there.
            itemRef = ShopManager.shopMan.allItems[iid];
        }

        public void CreateShop()
        {
            priceTxtBox.text = priceTxt;
            itemButton.GetComponentInChildren<TMP_Text>().text = itemTxt;
            // The lambda captures this entry's id, shop and slot, so every button buys its own
            // entry.
            itemButton.onClick.AddListener(() => ShopManager.shopMan.BuyItem(iid, shopNumber, shopIndex));
        }
    }

    //2d array of each shop
    public ShopItems[][] shopItems = new ShopItems[][]
    {
        new ShopItems[9],
        new ShopItems[9],
        new ShopItems[8],
        new ShopItems[8],
        new ShopItems[8],
    };

    //START
    void Start()
    {
        insideShop = 0;
        shopMan = this;
        interactTxt.enabled = false;

        cImg = coin.GetComponent<Image>();

        player = GameObject.FindGameObjectWithTag("Player");
        plr = player.GetComponent<Player>();
    }

    public void EnteredShop(float id)
    {
        shopID = id;
        interactTxt.enabled = true;
    }

    public void LeftShop()
    {
        interactTxt.enabled = false;
    }

    //update
    private void Update()
    {
        // The prompt is shown only after EnteredShop or after closing a shop, so its enabled state
        // doubles as the near-a-shop flag.
        if (insideShop == 0 && interactTxt.enabled) //AKA NOT IN SHOP
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (shopID == IDS[0])
                {
                    OpenShop(0);
                    bg.SetActive(true);
                    insideShop = 1;
                }
                else if (shopID == IDS[1])
                {
                    OpenShop(1);
                    bg.SetActive(true);
                    insideShop = 2;
                }
                else if (shopID == IDS[2])
                {
                    OpenShop(2);
                    bg.SetActive(true);
                    insideShop = 3;
                }
                else if (shopID == IDS[3])
                {
                    OpenShop(3);
                    bg.SetActive(true);
                    insideShop = 4;

                }
                else if (shopID == IDS[4])
                {
                    OpenShop(4);
                    bg.SetActive(true);
                    insideShop = 5;
                }
                plr.inShop = true;
                interactTxt.enabled = false;
            }
        }
        else if (insideShop != 0) //AKA IN SHOP
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                // The player is still at the shop after closing it, so the prompt comes back and E
                // reopens the shop.
                CloseShop();
                interactTxt.enabled = true;
            }
        }
    }

    public ShopItems CreateItem(int itemID, int n, int i)
    {
        // Clones the price box and button prefab under the canvas, naming the button with the item
        // name and the price with its cost.
        ShopItems item = new(allItems[itemID].itemName, allItems[itemID].cost.ToString(), Instantiate(priceBox, canvas.transform), Instantiate(prefButton, canvas.transform), itemID, n, i);
        // Items in a shop are stacked 40 units apart: itemCtr 0 puts the button at y 165 and
        // itemCtr 2 at 85, with the price label 10 units lower.
        item.itemButton.gameObject.transform.localPosition = new Vector3(-50.2f, 165 - (40 * itemCtr));
        item.priceTxtBox.gameObject.transform.localPosition = new Vector3(103.1f, 155 - (40 * itemCtr));
        // Stays hidden until OpenShop shows this shop's entries.
        item.itemButton.gameObject.SetActive(false);
        item.priceTxtBox.gameObject.SetActive(false);
        item.CreateShop();
        itemCtr++;
        return item;
    }
    public void CreateShops()
    {
        //Shop 1
        itemCtr = 0;
        // Shop 1 holds item 2 in slot 0 and items 5 to 12 in slots 1 to 8, filling all nine slots;
        // each itemCtr reset restarts the layout at the top.
        shopItems[0][0] = CreateItem(2, 0, 0); //artifical lungs
        for (int i = 5; i <= 12; i++)
        {
            shopItems[0][i - 4] = CreateItem(i, 0, i - 4);
        }

        //Shop 2
        itemCtr = 0;
        // Shop 2 follows the same pattern with item 3 first and items 13 to 20 after it.
        shopItems[1][0] = CreateItem(3, 1, 0); //health potion
        for (int i = 13; i <= 20; i++)
        {
            shopItems[1][i - 12] = CreateItem(i, 1, i - 12);
        }

        //Shop 3
        itemCtr = 0;
        // The last three shops each get eight consecutive items in slots 0 to 7, for example items
        // 21 to 28 here.
        for (int i = 21; i <= 28; i++)
        {
            shopItems[2][i - 21] = CreateItem(i, 2, i - 21);
        }

        //Shop 4
        itemCtr = 0;
        for (int i = 29; i <= 36; i++)
        {
            shopItems[3][i - 29] = CreateItem(i, 3, i - 29);
        }

        //Shop 5
        itemCtr = 0;
        for (int i = 37; i <= 44; i++)
        {
            shopItems[4][i - 37] = CreateItem(i, 4, i - 37);
        }
    }

    public void SwitchCoin()
    {
        // Steps through the four coin sprites in turn; at one call per 0.15 seconds a full spin
        // takes 0.6 seconds.
        switch (numCoin)
        {

            case 0:
                cImg.sprite = coins[0];
                numCoin = 1;
                break;
            case 1:
                cImg.sprite = coins[1];
                numCoin = 2;
                break;
            case 2:
                cImg.sprite = coins[2];
                numCoin = 3;
                break;
            case 3:
                cImg.sprite = coins[3];
                numCoin = 0;
                break;

        }
    }

    public void OpenShop(int num)
    {
        cash.SetActive(true);
        var cashBox = cash.GetComponent<TMP_Text>();
        // The cast drops any fractional money for display.
        cashBox.text = ((int)plr.money).ToString();

        coin.SetActive(true);
        // Repeats by method name until CancelInvoke in CloseShop stops it.
        InvokeRepeating("SwitchCoin", 0.0f, 0.15f);
        foreach (var item in shopItems[num])
        {
            // A bought entry's button has been destroyed, and Unity's overloaded null check treats
            // destroyed objects as null, so bought entries stay hidden.
            if (item.itemButton != null)
            {
                item.itemButton.gameObject.SetActive(true);
                item.priceTxtBox.gameObject.SetActive(true);
            }
        }
    }

    public void CloseShop()
    {
        CancelInvoke("SwitchCoin");
        cash.SetActive(false);
        coin.SetActive(false);
        bg.SetActive(false);
        // insideShop holds the shop index plus one, so subtracting one selects the open shop's
        // entries.
        foreach (var item in shopItems[insideShop - 1])
        {
            if (item.itemButton != null)
            {
                item.itemButton.gameObject.SetActive(false);
                item.priceTxtBox.gameObject.SetActive(false);
            }
        }
        this.insideShop = 0;
        plr.inShop = false;
    }

    //BUTTON CLICK
    public void BuyItem(int itemID, int shopNum, int shopIndex)
    {
        // The price is read from the entry's item data, not from the itemID argument.
        if (plr.money >= shopItems[shopNum][shopIndex].itemRef.cost)
        {
            plr.money = plr.money - shopItems[shopNum][shopIndex].itemRef.cost;
            var cashBox = cash.GetComponent<TMP_Text>();
            cashBox.text = ((int)plr.money).ToString();
            player.GetComponent<Inventory>().BoughtItem(shopItems[shopNum][shopIndex].itemRef);

            var boughtItem = shopItems[shopNum][shopIndex];
            Destroy(boughtItem.itemButton.gameObject);
            Destroy(boughtItem.priceTxtBox.gameObject);

            // Entries below the bought one move up 40 units, the same spacing CreateItem uses, to
            // close the gap it left.
            foreach (var item in shopItems[shopNum])
            {
                if (item.itemButton != null && item.shopIndex > shopIndex)
                {
                    item.itemButton.transform.localPosition = new Vector3(item.itemButton.transform.localPosition.x, item.itemButton.transform.localPosition.y + 40, item.itemButton.transform.localPosition.z);
                    item.priceTxtBox.transform.localPosition = new Vector3(item.priceTxtBox.transform.localPosition.x, item.priceTxtBox.transform.localPosition.y + 40, item.priceTxtBox.transform.localPosition.z);
                }

            }
        }

    }
}
