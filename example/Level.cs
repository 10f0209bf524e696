// The host's part, not a Unity scene: builds in code the objects that the game's scene would hold,
// fills their inspector fields, and runs frames from typed input. Sprites are blank placeholders and
// the 45 items are placeholders too.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a whole level in code and drives it. The constructor creates and wires every object. Step
/// turns one line of typed words into held keys, mouse moves and clicks, then runs frames. Click
/// fires a UI button's listeners directly. Status reads the player, inventory, dropdown sample and
/// open shop back as one line. The readonly fields expose the pieces a host inspects.
/// </summary>
public class Level
{
    public readonly Player player;
    public readonly Inventory inventory;
    public readonly ShopManager shops;
    public readonly ResetManager reset;
    public readonly GameObject startMenu, chest, gate;
    public readonly Enemy[] enemies;
    public readonly RangedEnemy ranged;
    public readonly Boss boss;
    readonly Transform canvas;
    public readonly TMP_Text interactText, selectionText;
    public readonly TMP_Dropdown[] dropdowns;
    readonly Button showSelection;

    public Level()
    {
        // Runs first because every new GameObject adds itself to the engine's scene; without it,
        // objects and coroutines left by an earlier Level would keep getting frames beside these.
        Engine.Clear();
        // The player's spawn: the player, its startingPos and the cursor share it, and the camera
        // below takes its x and y but sits at z -10.
        var start = new Vector3(-3, -29, -3);

        // Player and what follows it.
        var p = Body("Player", "Player", start, 1, false, true);
        // Player and Inventory share this object, which is later handed to CameraFollow,
        // OneWayAppear and ResetManager, and whose transform becomes the boss's destination.
        player = p.AddComponent<Player>();
        inventory = p.AddComponent<Inventory>();
        p.AddComponent<SpriteRenderer>();
        player.startingPos = start;
        player.idleSprite = Blank("idle");
        player.walkingSprite1 = Blank("walking1");
        player.walkingSprite2 = Blank("walking2");
        player.openChest = Blank("openChest");

        // Tagged MainCamera so that Camera.main finds it.
        var camera = Make("Main Camera", "MainCamera", new Vector3(start.x, start.y, -10));
        camera.AddComponent<Camera>();
        // Set writes the private field named Player by reflection; a misspelt field name makes
        // GetField return null and the call throw NullReferenceException.
        Set(camera.AddComponent<CameraFollow>(), "Player", p);

        // A 0.2-wide trigger with a Rigidbody2D, so the overlap pass pairs it even with static
        // zone triggers such as Map, House and Water, which have no body.
        var cursor = Body("Cursor", "Untagged", start, 0.2f, true, true);
        cursor.AddComponent<FollowMouse>();
        cursor.AddComponent<SpriteRenderer>();
        player.cursor = cursor;

        // User interface.
        canvas = Make("Canvas", "Untagged", Vector3.zero).transform;
        startMenu = Ui("StartMenu");
        player.startMenu = startMenu;
        player.startText = Ui("StartText", startMenu.transform).AddComponent<TextMeshProUGUI>();
        player.startText.text = "Hold Space to start";
        // Ten bars, HungerBar0 to HungerBar9, each straight under the canvas.
        player.hungerBars = Enumerable.Range(0, 10).Select(i => Ui("HungerBar" + i)).ToArray();
        var coin = Ui("Coin");
        coin.AddComponent<Image>();
        var cash = Ui("Cash");
        cash.AddComponent<TextMeshProUGUI>();
        var bg = Ui("ShopBackground");
        coin.SetActive(false);
        cash.SetActive(false);
        bg.SetActive(false);
        var inventoryUI = Ui("InventoryUI");
        inventoryUI.SetActive(false);
        inventory.inventoryUI = inventoryUI;
        var partIcons = new Sprite[9];
        inventory.bodyParts = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            // A per-iteration copy: the lambda below would otherwise capture the shared loop
            // variable, and every listener would pass 9.
            int part = i;
            // The nine icons are kept to hand to ResetManager at the end; each slot object is
            // named after its Part, so click=Weapon matches slot 8.
            partIcons[i] = Blank(((Part)i).ToString());
            inventory.bodyParts[i] = Ui(((Part)i).ToString(), inventoryUI.transform);
            inventory.bodyParts[i].AddComponent<Image>().sprite = partIcons[i];
            inventory.bodyParts[i].AddComponent<Button>().onClick.AddListener(() => inventory.BodyPartClicked(part));
        }

        // The TextMeshPro dropdown sample: a plain dropdown, one with a placeholder (-1) and a button.
        var sample = Ui("DropdownSample").AddComponent<DropdownSample>();
        selectionText = Ui("SelectionText", sample.transform).AddComponent<TextMeshProUGUI>();
        // Index 0 is the plain dropdown and index 1 the one with a placeholder; both are children
        // of the sample object.
        dropdowns = new[] { "Dropdown", "DropdownWithPlaceholder" }.Select(n => Ui(n, sample.transform).AddComponent<TMP_Dropdown>()).ToArray();
        dropdowns[1].value = -1;
        Set(sample, "text", selectionText);
        Set(sample, "dropdownWithoutPlaceholder", dropdowns[0]);
        Set(sample, "dropdownWithPlaceholder", dropdowns[1]);
        showSelection = Ui("ShowSelection", sample.transform).AddComponent<Button>();
        // click=ShowSelection reaches this listener through Click, which considers this button
        // after all shop and body-part buttons.
        showSelection.onClick.AddListener(sample.OnButtonClick);

        // Shops: the manager, its prefabs, its placeholder items and five Shop triggers.
        var manager = Make("ShopManager", "Untagged", Vector3.zero);
        shops = manager.AddComponent<ShopManager>();
        // Player gets the manager's GameObject, not the ShopManager script.
        Set(player, "shopManager", manager);
        inventory.shopMan = manager;
        interactText = Ui("InteractText").AddComponent<TextMeshProUGUI>();
        interactText.text = "Press E to shop";
        Set(shops, "interactTxt", interactText);
        shops.coin = coin;
        shops.cash = cash;
        shops.bg = bg;
        // The Canvas component goes onto the canvas object only here; the Ui objects were already
        // parented to its transform.
        shops.canvas = canvas.gameObject.AddComponent<Canvas>();
        shops.coins = Enumerable.Range(0, 4).Select(i => Blank("coin" + i)).ToArray();
        // Prefab takes the object out of the scene, so this template never runs frames and never
        // turns up in Find.
        shops.priceBox = Engine.Prefab(new GameObject("PriceBox")).AddComponent<TextMeshProUGUI>();
        // The button template has a Label child with a TextMeshProUGUI, the first TMP_Text that
        // Click finds under a button, so buttons built from it can be clicked by their label text.
        var itemButton = new GameObject("ItemButton");
        var label = new GameObject("Label");
        label.transform.parent = itemButton.transform;
        label.AddComponent<TextMeshProUGUI>();
        shops.prefButton = Engine.Prefab(itemButton).AddComponent<Button>();
        shops.allItems = Enumerable.Range(0, 45).Select(Item).ToArray();
        // Reads ShopManager's private instance array IDS and uses each entry as a shop trigger's
        // y; its length sets how many Shop objects are made.
        float[] ids = (float[])typeof(ShopManager).GetField("IDS", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shops);
        // x cycles 8, 14, 20: shop 0 sits at (8, ids[0]) and shop 3 back at (8, ids[3]). Shop
        // triggers have no body, so only moving objects such as the player or cursor set them off.
        for (int i = 0; i < ids.Length; i++) Body("Shop" + i, "Shop", new Vector3(8 + 6 * (i % 3), ids[i]), 2, true, false);

        // Enemies, out of reach of the start.
        enemies = new[] { new Vector3(-3, 0), new Vector3(-45, -10) }.Select(at =>
        {
            var e = Body("Enemy", "Enemy", at, 1, false, true).AddComponent<Enemy>();
            e.startingPos = at;
            e.gameObject.AddComponent<AIPath>();
            e.gameObject.AddComponent<AIDestinationSetter>();
            return e;
        }).ToArray();
        // Tagged Enemy like the melee ones, so a search by that tag finds all three.
        ranged = Body("RangedEnemy", "Enemy", new Vector3(35, 0), 1, false, true).AddComponent<RangedEnemy>();
        ranged.startingPos = ranged.transform.position;
        // Enemy bullet template: a 0.3-wide moving trigger tagged Ebullet, kept out of the scene
        // and handed to the private field Ebullet.
        Set(ranged, "Ebullet", Projectile("EBullet", "Ebullet").AddComponent<EBullet>().gameObject);

        // The boss arena, past x -111, and the gate that opens it.
        boss = Body("Boss", "Boss", new Vector3(-125, 37), 3, false, true).AddComponent<Boss>();
        boss.gameObject.AddComponent<AIPath>();
        // The boss's destination is the player's transform from the start; the melee enemies get
        // none here.
        boss.gameObject.AddComponent<AIDestinationSetter>().target = p.transform;
        // The boss bullet reuses the Ebullet tag, so anything that reacts to that tag treats both
        // bullets alike.
        Set(boss, "Bbullet", Projectile("BBullet", "Ebullet").AddComponent<BBullet>().gameObject);
        // The gate at x -111 lies between the arena wall at -109 and the boss wall at -139;
        // OneWayAppear gets the player, the boss and these pieces.
        gate = Make("Gate", "Untagged", new Vector3(-111, -29));
        var appear = gate.AddComponent<OneWayAppear>();
        appear.player = p;
        appear.Boss = boss.gameObject;
        appear.trees = Make("Trees", "Untagged", new Vector3(-110, 10));
        appear.sWall = Body("ArenaWall", "Walls", new Vector3(-109, 10), 1, false, false, 100);
        appear.bossWall = Body("BossWall", "Walls", new Vector3(-139, 10), 1, false, false, 100);
        // The 28x100 trigger at x -125 spans x -139 to -111, the same span as BossZone below.
        appear.tpWall = Body("TeleportWall", "wallColliderInside", new Vector3(-125, 10), 28, true, false, 100);
        Body("BossZone", "wallColliderBoss", new Vector3(-125, 10), 28, true, false, 100);

        // The map: its zones for the cursor, its walls, a chest and a hole.
        Body("Map", "wallColliderOutside", new Vector3(-40, 0), 200, true, false, 120);
        Body("House", "wallColliderInside", new Vector3(-15, -42), 6, true, false);
        Body("Water", "waterCollider", new Vector3(-15, -18), 6, true, false);
        Body("WallNorth", "Walls", new Vector3(-40, 60), 200, false, false, 1);
        Body("WallSouth", "Walls", new Vector3(-40, -60), 200, false, false, 1);
        Body("WallWest", "Walls", new Vector3(-140, 0), 1, false, false, 120);
        Body("WallEast", "Walls", new Vector3(60, 0), 1, false, false, 120);
        // Hole is solid, with neither trigger nor body.
        Body("Hole", "Hole", new Vector3(-3, -36), 2, false, false);
        chest = Body("Chest", "Chest", new Vector3(-3, -24), 1, true, false);
        // The chest holds Item(0): Hat, Damage, modifier 0.5, cost 5.
        chest.AddComponent<Chests>().data = shops.allItems[0];
        chest.AddComponent<SpriteRenderer>().sprite = Blank("closedChest");

        // Built at the origin and taken out of the scene at once, so this trap never runs itself;
        // it serves only as the player's trap template.
        var trap = Body("Trap", "Trap", Vector3.zero, 1, true, false);
        trap.AddComponent<Trap>();
        player.trapPref = Engine.Prefab(trap);
        Set(player, "bullet", Projectile("Bullet", "Untagged").AddComponent<Bullet>().gameObject);

        Make("Pathfinding", "Untagged", Vector3.zero).AddComponent<AstarPath>();
        reset = Make("ResetManager", "Untagged", Vector3.zero).AddComponent<ResetManager>();
        reset.player = p;
        reset.shopManager = manager;
        reset.partIcons = partIcons;
        reset.coin = coin;
        reset.cash = cash;
        // Takes the very Sprite object the chest's renderer starts with.
        reset.closedChest = chest.GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Item i cycles the nine parts and four attributes. Item(7) is Feet (7 % 9), Invincibility (7
    /// % 4 = 3), modifier 2 and cost 12. Item(10) is Backpack, Speed, modifier 0.5 and cost 15.
    /// Costs run from 5 to 49.
    /// </summary>
    static ItemData Item(int i) => new ItemData
    {
        iid = i,
        itemName = "Item" + i,
        part = (Part)(i % 9),
        attribute = (Attribute)(i % 4),
        modifier = i % 4 == 3 ? 2 : 0.5f,
        cost = 5 + i,
        icon = Blank("icon" + i),
    };

    /// <summary>
    /// Placeholder sprites differ only by name.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    static GameObject Make(string name, string tag, Vector3 at)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = at;
        return g;
    }

    /// <summary>An object with a box collider of width by height (height defaults to width), and a Rigidbody2D if it moves.</summary>
    static GameObject Body(string name, string tag, Vector3 at, float width, bool trigger, bool moves, float height = 0)
    {
        var g = Make(name, tag, at);
        var box = g.AddComponent<BoxCollider2D>();
        // A height of 0 means square: width 6 gives House a 6x6 box, while WallWest's 1 and 120
        // give a tall strip.
        box.size = new Vector2(width, height == 0 ? width : height);
        box.isTrigger = trigger;
        if (moves) g.AddComponent<Rigidbody2D>();
        return g;
    }

    /// <summary>
    /// Projectiles are 0.3-wide moving triggers that start out of the scene, so only their copies
    /// take part in frames.
    /// </summary>
    static GameObject Projectile(string name, string tag) => Engine.Prefab(Body(name, tag, Vector3.zero, 0.3f, true, true));

    /// <summary>
    /// Reads the canvas field, so it works only after the constructor has made the canvas; objects
    /// get a plain Transform under parent, or under the canvas when none is given.
    /// </summary>
    GameObject Ui(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent ?? canvas;
        return g;
    }

    /// <summary>Fills an inspector field that the script keeps private.</summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// One line of input: a number of frames (default 1), KeyCode names held for those frames,
    /// mouse=X,Y (screen units from the centre) and click=NAME (an active button's object name or
    /// label). Returns the status line.
    /// </summary>
    public string Step(string line)
    {
        // The last number on a line wins; 0 or a negative number runs no frame and only reports
        // the status.
        int frames = 1;
        // Keys are held only through the frames of the line that names them; the next line starts
        // empty, so a key it leaves out reads as released on its first frame.
        Input.held.Clear();
        // Words act in order: a click= fires at once, before any of this line's frames, while a
        // mouse= position stays until another line changes it.
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (int.TryParse(word, out int n)) frames = n;
            else if (word.StartsWith("mouse="))
            {
                // mouse=2.5,-1 gives (2.5, -1, 0); fewer than two numbers throws
                // IndexOutOfRangeException and a bad number throws FormatException. An unknown key
                // name below throws ArgumentException from Enum.Parse.
                var xy = word[6..].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1]);
            }
            else if (word.StartsWith("click=")) Click(word[6..]);
            else Input.held.Add(Enum.Parse<KeyCode>(word, true));
        }
        // Stops early once the game calls Application.Quit, which also ends Program's read loop.
        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
        return Status();
    }

    /// <summary>Clicks the first active button whose object name or label is name.</summary>
    public bool Click(string name)
    {
        // Candidates come in this order: every shop's item buttons, skipping empty entries, then
        // the nine body-part buttons, then ShowSelection.
        var buttons = shops.shopItems.SelectMany(s => s).Where(i => i != null && i.itemButton != null).Select(i => i.itemButton)
            .Concat(inventory.bodyParts.Select(b => b.GetComponent<Button>())).Append(showSelection);
        // activeInHierarchy skips hidden buttons, so the buttons of a closed shop or inventory
        // never match.
        var button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && (b.name == name || b.GetComponentInChildren<TMP_Text>()?.text == name));
        // Step ignores this result, so an unmatched click= passes silently.
        if (button is null) return false;
        button.onClick.Invoke();
        return true;
    }

    public string Status()
    {
        var c = CultureInfo.InvariantCulture;
        var p = player;
        // Positions print with two decimals, such as (-3.00, -29.00); the modifiers print up to
        // three decimals, so 1.5 prints as 1.5.
        string status = string.Format(c, "frame {0} pos {1} money {2} hunger {3} deaths {4} kills {5} damage {6:0.###} speed {7:0.###} moneyMod {8:0.###} hits {9} inShop {10} items [{11}]",
            Engine.frame, (Vector2)p.transform.position, p.money, p.hunger, p.deaths, p.enemiesKilled, p.damageMod, p.speedMod, p.moneyMod, p.hits, p.inShop,
            string.Join(", ", inventory.inventory.Where(i => i != null).Select(i => i.itemName)));
        // Added only once the dropdown sample has written something; newlines become spaces so the
        // status stays on one line.
        if (selectionText.text != "") status += " | dropdowns: " + selectionText.text.Replace("\n", " ");
        if (startMenu.activeSelf) status += " | menu: " + p.startText.text.Replace("\n", " ");
        // insideShop counts from 1, and 0 means outside every shop, so shop 1 reads shopItems[0].
        if (shops.insideShop != 0)
            status += " | shop: " + string.Join(", ", shops.shopItems[shops.insideShop - 1].Where(i => i.itemButton != null).Select(i => i.itemTxt + " " + i.priceTxt));
        return status;
    }
}
