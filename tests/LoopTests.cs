/*
 * Covers the run loop. The start menu freezes time until Space. A death, by the hole or by hunger,
 * counts itself, restores enemies, chest, shop buttons, inventory and modifiers, and shows the
 * menu again. Escape saves progress, and a new Game on the same prefs file loads it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoopTests
{
    [Fact]
    public void StartWaitsFrozenBehindTheMenuUntilSpace()
    {
        var g = new Game();
        // With timeScale at 0, thirty frames of D leave x at its start of -3.
        g.Step("30 D");
        Assert.Equal(0, Time.timeScale);
        Assert.True(g.level.startMenu.activeSelf);
        Assert.Equal(-3, g.player.transform.position.x);

        // One bar is hidden by hand to show that Space makes every hunger bar active again.
        g.player.hungerBars[0].SetActive(false);
        g.Step("Space");
        Assert.Equal(1, Time.timeScale);
        Assert.False(g.level.startMenu.activeSelf);
        Assert.False(g.player.inShop);
        Assert.True(g.player.hungerBars.All(b => b.activeSelf));
    }

    [Fact]
    public void DeathByTheHolePutsTheWorldBack()
    {
        var g = new Game().Started();
        var level = g.level;
        // The run first changes what the reset must undo: a killed enemy, an opened chest, a
        // bought Item2 and a higher damageMod.
        level.enemies[0].TakeDamage(100);
        float damage = g.player.damageMod, speed = g.player.speedMod;
        g.player.money = 100;
        g.Step("30 W");
        Assert.False(level.chest.GetComponent<BoxCollider2D>().enabled);
        g.player.transform.position = new Vector3(8, -23.56f);
        g.Step("");
        g.Step("E");
        Assert.True(level.Click("Item2"));
        g.Step("");
        g.Step("E");
        Assert.Equal(new[] { "Item0", "Item2" }, level.inventory.inventory.Where(i => i != null).Select(i => i.itemName));
        Assert.Equal(damage + 0.5f, g.player.damageMod);

        g.player.transform.position = new Vector3(-3, -33);
        g.Step("30 S");

        Assert.Equal(1, g.player.deaths);
        Assert.Equal(g.player.startingPos, g.player.transform.position);
        Assert.True(level.enemies[0].gameObject.activeSelf);
        Assert.Equal(10, level.enemies[0].hP);
        // The chest is closed and clickable again, and shopItems[0][0] has a button once more.
        Assert.Equal(level.reset.closedChest, level.chest.GetComponent<SpriteRenderer>().sprite);
        Assert.True(level.chest.GetComponent<BoxCollider2D>().enabled);
        Assert.All(level.inventory.inventory, Assert.Null);
        Assert.Equal((damage, speed), (g.player.damageMod, g.player.speedMod));
        Assert.True(level.shops.shopItems[0][0].itemButton != null);
        Assert.Equal(0, Time.timeScale);
        Assert.True(level.startMenu.activeSelf);
        g.Step("Space");
        Assert.False(level.startMenu.activeSelf);
    }

    [Fact]
    public void HungerRunsOutAndThePlayerDies()
    {
        var g = new Game().Started();
        // Frames(36) brings hunger from 100 to 90 and hides the first bar. The further 320 seconds
        // end in a death that sets hunger back to 100.
        g.Step(Game.Frames(36) + "");
        Assert.Equal(90, g.player.hunger);
        Assert.False(g.player.hungerBars[0].activeSelf);
        Assert.True(g.player.hungerBars[1].activeSelf);
        g.Step(Game.Frames(320) + "");
        Assert.Equal(1, g.player.deaths);
        Assert.Equal(100, g.player.hunger);
        Assert.True(g.level.startMenu.activeSelf);
    }

    [Fact]
    public void EscapeSavesAndTheNextStartLoads()
    {
        var g = new Game().Started();
        g.player.money = 42;
        g.player.speedMod = 1.25f;
        g.player.enemiesKilled = 3;
        // Escape saves and sets Engine.quit. The second Game gets the same prefs path, so the file
        // is not deleted, and one empty frame loads money, speedMod and enemiesKilled.
        g.Step("Escape");
        Assert.True(Engine.quit);

        var next = new Game(g.prefs);
        next.Step("");
        Assert.Equal(42, next.player.money);
        Assert.Equal(1.25f, next.player.speedMod);
        Assert.Equal(3, next.player.enemiesKilled);
    }
}
