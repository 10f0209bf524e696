/*
 * Drives shops, the inventory and the chest through a started Game. Level.Click presses buttons by
 * name, and E enters or leaves a shop after an empty frame at its door. The tests check money, the
 * cash text, which slot an item fills, part icons and the player's modifiers. When an item's slot
 * is already full, the inventory panel opens, and only a click on the matching part, followed by a
 * few frames, makes the swap.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// The empty frame comes before E so the door check sees the new position, as the interact text
    /// being enabled after it shows.
    /// </summary>
    static void EnterShop(Game g, float x, float y)
    {
        g.player.transform.position = new Vector3(x, y);
        g.Step("");
        g.Step("E");
    }

    [Fact]
    public void ShopSellsWhatTheMoneyAffordsAndMovesLaterRowsUp()
    {
        var g = new Game().Started();
        var shops = g.level.shops;
        // With 20 money the status lists Item3 at 8, Item13 at 18 and Item14 at 19, so buying
        // Item13 leaves 2.
        g.player.money = 20;
        g.player.transform.position = new Vector3(14, -23.49f);
        g.Step("");
        Assert.True(g.level.interactText.enabled);
        var status = g.Step("E");
        Assert.Equal(2, shops.insideShop);
        Assert.True(g.player.inShop && shops.coin.activeSelf && shops.cash.activeSelf);
        Assert.Equal("20", shops.cash.GetComponent<TMP_Text>().text);
        Assert.Contains("shop: Item3 8, Item13 18, Item14 19", status);
        var coin = shops.cImg.sprite;
        g.Step("10");
        Assert.NotEqual(coin, shops.cImg.sprite);

        // Taken before the purchase. When Item13's button in row 1 is destroyed, the next button
        // in that row moves up to local y 125.
        var later = shops.shopItems[1][2].itemButton.transform;
        // Click returns true because the button exists, even though no purchase happens and money
        // stays 20.
        Assert.True(g.level.Click("Item20"));
        Assert.Equal(20, g.player.money);
        Assert.True(g.level.Click("Item13"));
        Assert.Equal(2, g.player.money);
        Assert.Equal("2", shops.cash.GetComponent<TMP_Text>().text);
        Assert.Equal("Item13", g.level.inventory.inventory[(int)Part.Arms].itemName);
        Assert.True(shops.shopItems[1][1].itemButton == null);
        Assert.Equal(125, later.localPosition.y);

        g.Step("");
        g.Step("E");
        Assert.Equal(0, shops.insideShop);
        Assert.False(g.player.inShop || shops.coin.activeSelf || shops.bg.activeSelf);
        Assert.True(g.level.interactText.enabled);
    }

    [Fact]
    public void InventoryTakesTwoHatsThenSwapsOnTheMatchingPartOnly()
    {
        var g = new Game().Started();
        var inventory = g.level.inventory;
        var items = g.level.shops.allItems;
        g.Step("I");
        Assert.True(inventory.inventoryUI.activeSelf);
        g.Step("");
        g.Step("I");
        Assert.False(inventory.inventoryUI.activeSelf);

        // items[9] fills slot 0 and items[18] fills slot 1, and slot 1's part icon shows
        // items[18]. Together they put moneyMod and speedMod at 1.5.
        inventory.BoughtItem(items[9]);
        inventory.BoughtItem(items[18]);
        Assert.Equal((items[9], items[18]), (inventory.inventory[0], inventory.inventory[1]));
        Assert.Equal(items[18].icon, inventory.bodyParts[1].GetComponent<Image>().sprite);
        Assert.Equal((1.5f, 1.5f), (g.player.moneyMod, g.player.speedMod));

        g.player.money = 100;
        EnterShop(g, 8, -33.4f);
        Assert.True(g.level.Click("Item36"));
        Assert.Equal(0, g.level.shops.insideShop);
        Assert.True(inventory.inventoryUI.activeSelf);
        // Clicking Eyes, a non-matching part, leaves slot 1 unchanged. Backpack swaps in
        // items[36], drops items[18]'s speed bonus, adds damage and closes the panel.
        g.level.Click("Eyes");
        g.Step("3");
        Assert.Equal(items[18], inventory.inventory[1]);
        g.level.Click("Backpack");
        g.Step("3");
        Assert.Equal(items[36], inventory.inventory[1]);
        Assert.Equal((1f, 1.5f), (g.player.speedMod, g.player.damageMod));
        Assert.False(inventory.inventoryUI.activeSelf);
    }

    [Fact]
    public void ACancelledSwapLeavesTheNextSwapWaitingForItsOwnClick()
    {
        var g = new Game().Started();
        var inventory = g.level.inventory;
        var items = g.level.shops.allItems;
        inventory.BoughtItem(items[0]);
        inventory.BoughtItem(items[9]);
        inventory.BoughtItem(items[2]);
        g.player.money = 100;
        EnterShop(g, 8, -23.56f);
        g.level.Click("Item11");
        g.level.Click("Hat");
        g.Step("");
        g.Step("I");
        Assert.False(inventory.inventoryUI.activeSelf);
        Assert.Equal(items[2], inventory.inventory[2]);

        // The next purchase does not reuse the cancelled swap. Three frames alone change nothing,
        // and only its own Hat click puts items[18] in slot 0.
        EnterShop(g, 14, -23.49f);
        g.level.Click("Item18");
        g.Step("3");
        Assert.Equal(items[0], inventory.inventory[0]);
        g.level.Click("Hat");
        g.Step("3");
        Assert.Equal(items[18], inventory.inventory[0]);
    }

    [Fact]
    public void ChestGivesItsItemOnce()
    {
        var g = new Game().Started();
        var chest = g.level.chest;
        // Thirty frames of W reach the chest. Item0 fills slot 0, the sprite turns to the open one
        // and the collider switches off.
        g.Step("30 W");
        Assert.Equal("Item0", g.level.inventory.inventory[0].itemName);
        Assert.Equal(g.player.openChest, chest.GetComponent<SpriteRenderer>().sprite);
        Assert.False(chest.GetComponent<BoxCollider2D>().enabled);
        // Walking away and back gives nothing more: slot 1 stays empty and damageMod stays 1.5.
        g.Step("30 S");
        g.Step("30 W");
        Assert.Null(g.level.inventory.inventory[1]);
        Assert.Equal(1.5f, g.player.damageMod);
    }

    [Fact]
    public void AChestItemForAFullSlotStartsTheSwap()
    {
        var g = new Game().Started();
        var inventory = g.level.inventory;
        // Slots 0 and 1 are full, so the chest's Item0 opens the panel like a full-slot purchase,
        // and a Hat click places it.
        inventory.BoughtItem(g.level.shops.allItems[9]);
        inventory.BoughtItem(g.level.shops.allItems[18]);
        g.Step("30 W");
        Assert.True(inventory.inventoryUI.activeSelf);
        g.level.Click("Hat");
        g.Step("3");
        Assert.Equal("Item0", inventory.inventory[0].itemName);
    }
}
