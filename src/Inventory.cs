using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Equipped items, one per part slot, with hats also allowed in slot 1; equip and unequip adjust
/// Player modifiers.
/// </summary>
public class Inventory : MonoBehaviour
{
    //The heart of the items part of the game. 
    //Items can be placed in the inventory when bought, and equipped then present the data of the items attribute and do the function that the attribute describes

    Player plr;

    /// <summary>
    /// Index equals (int)Part, and bodyParts must line up with these indexes and have at least nine
    /// entries.
    /// </summary>
    [SerializeField] public ItemData[] inventory = new ItemData[9]; //The inventory class
    public int invArrLength = 9;
    [SerializeField] public GameObject[] bodyParts; 

    private bool inventoryOpen; //check is the inventory is currently open for Inventory Open button functionality

    public GameObject inventoryUI; //Sends a reference to the Canvas so it can be opened.
    public GameObject bg;
    public Canvas canvas;
   

    public bool coroutineStarted;

    //Shop interaction checks
    private ItemData contestedItem;
    private bool partClicked;

    private int partClickedOn;

    private bool canSwitch;

    private bool waiting;

    /// <summary>
    /// Called by the body-part UI buttons; clicks are ignored unless a swap coroutine is waiting.
    /// </summary>
    public void BodyPartClicked(int bodyPart)
    {
        if (coroutineStarted)
        {
            partClicked = true;
            partClickedOn = bodyPart;
        }
    }

    public GameObject shopMan;
    public ShopManager shopScript;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < invArrLength; i++) 
        {
            // Clears any serialized contents so every slot starts empty.
            inventory[i] = null;   //For some reason, the inventory class has whatever data each part can take instead of being set to null, so this dumb fix exists (and doesnt work?)

        }

        shopScript = shopMan.GetComponent<ShopManager>(); //Allows for shop closing when the buy parts function from the shop script is called
        plr = this.gameObject.GetComponent<Player>(); //GetComponent

        //Because wear hat goes in the first array element, it should also be able to go in the second array element, otherwise the player has an unnesecarry amount of item slots
        //it's the only item that can do this.
    }
    
    public void BoughtItem(ItemData item) //Triggered by the Shop Manager bool when a color is bought
    {
        // Hats try slot 0, then slot 1, and only ask for a swap when both are full.
        if (item.part == Part.Hat)
        {
            if (inventory[0] == null)
            {
                ChangeAttribute(true, item, 0);
                
            }
            else if (inventory[1] == null) //If the hat is empty, equip it, if it is, but the backpack is empty, then equip to the backpack instead
            {

                ChangeAttribute(true, item, 1);
               
            }
            else if (inventory[0] != null && inventory[1] != null) 
            {
                // Started by string name so StopAllCoroutines in Update can cancel it when the
                // player presses I.
                StartCoroutine("SwitchItem", item); //If both are full, run the bodypart specific switch method
               
            }
            
        }
        else
        {
            if (inventory[(int)item.part] == null)
            {
                ChangeAttribute(true, item, (int)item.part);

            }
            else
            {
                StartCoroutine("SwitchItem", item);
                
            }
          
        }

        
    }

    public void OpenInventory()
    {
        
        //Moves back on camera
        inventoryUI.SetActive(true);
         inventoryOpen = true;
        
    }

    public void CloseInventory()
    {
        inventoryUI.SetActive(false);
        //Moves UI back off camera
        inventoryOpen = false;
        
    }

    void Update()
    {
        if (!plr.inShop)  //Guard clauses so the player cannot open inventory anytime beyond the start
        {
            if (Input.GetKeyDown(KeyCode.I) && inventoryOpen == false)
            {
                OpenInventory();
                
            }

            else if (Input.GetKeyDown(KeyCode.I) && inventoryOpen == true)
            {
                CloseInventory();
                
            }
        }

        if (waiting && Input.GetKeyDown(KeyCode.I)) //Shop corroutine closing functionality
        {
            StopAllCoroutines();
                waiting = false;
            partClicked = false;
            canSwitch = false;
            coroutineStarted = false;
            CloseInventory();

        }

        if(partClicked) //If the player clicks on a bodypart, check if it is the same as the contested item.
        {
            // A click on a slot that does not match the item is ignored and the coroutine keeps
            // waiting.
            if(partClickedOn == (int)contestedItem.part)
            {
                canSwitch = true;
            }

            // A hat may also replace whatever is in slot 1.
            if(contestedItem.part == Part.Hat && partClickedOn == 1) //If the player has both a hat and backpack
            {
                canSwitch = true;
            }
        }
    }

    /// <summary>
    /// Equip and unequip must be called with the same modifier so the Player totals return to their
    /// earlier values.
    /// </summary>
    public void ChangeAttribute(bool on, ItemData item, int part) //If the ChangeAttribute function is set to on, then switch the players attribute to the item attribute, else switch to off
    {
        if (on) //Turn Attribute on, Spawn image of item in inventory, change player attribute
        {
            // Only equipping writes the slot; unequipping leaves the slot for the caller to
            // overwrite or clear.
            inventory[part] = item;

            switch (item.attribute)
            {
                case Attribute.Damage:
                    plr.damageMod += item.modifier;
                    break;

                case Attribute.Money:
                    plr.moneyMod += item.modifier;
                    break;

                case Attribute.Speed:
                    plr.speedMod += item.modifier;
                    break;

                case Attribute.Invincibility:
                    // Fractional modifiers are truncated; 2.7 gives 2 hits.
                    plr.hits += (int)item.modifier;
                    break;


            }
            bodyParts[part].gameObject.GetComponent<Image>().sprite = item.icon;
            
        }
        else //Turn off attribute
        {
                        
            switch (item.attribute)
            {
                case Attribute.Damage:
                    plr.damageMod -= item.modifier;
                    break;

                case Attribute.Money:
                    plr.moneyMod -= item.modifier;
                    break;

                case Attribute.Speed:
                    plr.speedMod -= item.modifier;
                    break;

                case Attribute.Invincibility:
                    plr.hits -= (int)item.modifier;

                    // Removing an invincibility item after hits were used can leave hits below
                    // zero; that counts as a death.
                    if (plr.hits < 0)
                    {
                        plr.Died(); //If there were already invincibility tickers when the hat is switched, track the player as having died. This is intentional for gameplay
                    }
                    break;
            }

            
        }
    }

    /// <summary>
    /// Lets the player pick which equipped item to replace with a new one when its slot is full.
    /// </summary>
    IEnumerator SwitchItem(ItemData item) //If the player buys an item, and the inventory is full
    {
        coroutineStarted = true; //They can now interact with the inventory
        contestedItem = item;

        OpenInventory(); //Opens inventory and closes shop, letting the player choose what to unequip
        if (shopScript.insideShop != 0) //A chest's item comes with no shop open
        {
            shopScript.CloseShop();
        }

        waiting = true;
        yield return new WaitUntil(() => canSwitch); //Waits until the player confirmed if they want to switch or not, which is based on the item that they tried to buy. IE. Weapons can be thrown out if the player tried to buy a weapon
       
        // Unequips the current occupant of the chosen slot before the new item's bonus is added.
        ChangeAttribute(false, inventory[partClickedOn], partClickedOn); //Changes the item attributes if they are on or off

        yield return new WaitForSeconds(0.01f); //This dumb wait is because the body parts UI would de-equip the item if the attributes switched too fast
        // Writes the new item over the same slot, so the old item is discarded.
        ChangeAttribute(true, item, partClickedOn);
        partClicked = false;
        canSwitch = false; //Reset global variables
        
        waiting = false;
        CloseInventory();

        coroutineStarted = false;
        yield return null;


    }
}
