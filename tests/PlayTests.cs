/*
 * Covers play on a started Game: walking and shift walking, cursor zones, shooting, dashing,
 * invisibility, teleport, traps, enemy contact, kill rewards, ranged enemies and the boss. In a
 * Step line a leading number is the frame count, as Game.Frames builds it; keys are named, and
 * mouse=x,y sets the cursor. The cursor values used here match the targets' offsets from the
 * player's start at (-3,-29). Private fields are reached by reflection: SetType writes an enemy's
 * enemyType, and the bounce test reads Boss's Bbullet prefab.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static Vector3 At(float x, float y) => new Vector3(x, y);

    static void SetType(object enemy, int type) =>
        enemy.GetType().GetField("enemyType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(enemy, type);

    [Fact]
    public void MoveWalksAnimatesShiftWalksAndTheCameraFollows()
    {
        var g = new Game().Started();
        var sprite = g.player.GetComponent<SpriteRenderer>();
        // One frame of D shows walkingSprite1. Thirty more take x from -3 to 2 and show
        // walkingSprite2.
        g.Step("D");
        Assert.Equal(g.player.walkingSprite1, sprite.sprite);
        g.Step("30 D");
        Assert.Equal(2, g.player.transform.position.x, 2);
        Assert.Equal(g.player.walkingSprite2, sprite.sprite);
        var camera = Camera.main.transform.position;
        Assert.Equal((g.player.transform.position.x, g.player.transform.position.y, -10f), (camera.x, camera.y, camera.z));

        // With LeftShift the same 31 frames add only 2.67 to x, ending at 4.67. On release the
        // sprite turns idle and _speed is 10.
        g.Step("D LeftShift");
        g.Step("30 D LeftShift");
        Assert.Equal(4.67, g.player.transform.position.x, 2);
        g.Step("");
        Assert.Equal(g.player.idleSprite, sprite.sprite);
        Assert.Equal(10, g.player._speed);
    }

    [Fact]
    public void CursorZonesAllowOrForbidTeleportAndTraps()
    {
        var g = new Game().Started();
        // Each cursor is held two frames before the flags are read. (-12,-13) forbids both, (0,0)
        // allows both and (-12,11) forbids teleport. In the boss area, (30,0) forbids teleport.
        g.Step("2 mouse=-12,-13");
        Assert.False(g.player.canTeleport || g.player.canTrap);
        g.Step("2 mouse=0,0");
        Assert.True(g.player.canTeleport && g.player.canTrap);
        g.Step("2 mouse=-12,11");
        Assert.False(g.player.canTeleport);

        g.player.transform.position = At(-112, -29);
        g.Step("2 mouse=30,0");
        Assert.True(g.player.bossActive);
        Assert.False(g.player.canTeleport);
        g.Step("2 mouse=-5,0");
        Assert.True(g.player.canTeleport && g.player.canTrap);
    }

    [Fact]
    public void ShotsFireEveryQuarterSecondHitForDamageModAndStopAtWalls()
    {
        var g = new Game().Started();
        // X turns invisibility on, which stops enemies firing or chasing, so the targets hold
        // still. At damageMod 2, one Mouse0 frame takes the melee enemy from 10 to 8.
        g.level.ranged.transform.position = At(3, -29);
        g.level.enemies[0].transform.position = At(-3, -25);
        g.player.damageMod = 2;
        g.Step("X mouse=6,0");
        g.Step("30 Mouse0");
        g.Step("20");
        Assert.Equal(3, g.level.ranged.hP);
        g.Step("mouse=0,4");
        g.Step("Mouse0");
        g.Step("20");
        Assert.Equal(8, g.level.enemies[0].hP);

        // Aiming down at (-3,-57) towards a wall, the bullet clone exists after two frames and is
        // gone thirty frames later.
        g.player.transform.position = At(-3, -57);
        g.Step("mouse=0,-3");
        g.Step("2 Mouse0");
        Assert.True(GameObject.Find("Bullet(Clone)") != null);
        g.Step("30");
        Assert.True(GameObject.Find("Bullet(Clone)") == null);
    }

    [Fact]
    public void DashLastsAQuarterSecondAndWaitsForItsCooldown()
    {
        // Space sets _speed to 50. After Frames(0.25) it is back to 10, and a second Space is
        // ignored until Frames(3.25) more have passed.
        var g = new Game().Started();
        g.Step("Space");
        Assert.Equal(50, g.player._speed);
        g.Step(Game.Frames(0.25f) + "");
        Assert.Equal(10, g.player._speed);
        g.Step("Space");
        Assert.Equal(10, g.player._speed);
        g.Step(Game.Frames(3.25f) + "");
        g.Step("Space");
        Assert.Equal(50, g.player._speed);
    }

    [Fact]
    public void InvisibilityStopsChasingAndFiringForThreeSeconds()
    {
        // For two seconds the enemy stays at y -19 and no EBullet clone appears. After 1.1 seconds
        // more, alpha returns to 1. X held for ten more frames does not start invisibility again,
        // and the enemy moves down towards the player.
        var g = new Game().Started();
        var enemy = g.level.enemies[0];
        enemy.transform.position = At(-3, -19);
        g.level.ranged.transform.position = At(7, -29);
        g.Step("X");
        Assert.True(g.player.isinvisible);
        Assert.Equal(0.5f, g.player.GetComponent<SpriteRenderer>().color.a);
        g.Step(Game.Frames(2) + "");
        Assert.Equal(-19, enemy.transform.position.y);
        Assert.True(GameObject.Find("EBullet(Clone)") == null);

        g.Step(Game.Frames(1.1f) + "");
        Assert.False(g.player.isinvisible);
        Assert.Equal(1f, g.player.GetComponent<SpriteRenderer>().color.a);
        g.Step("X 10");
        Assert.False(g.player.isinvisible);
        Assert.True(enemy.transform.position.y < -19);
    }

    [Fact]
    public void TeleportLandsOnTheCursorWhereAllowedOnceATenSeconds()
    {
        var g = new Game().Started();
        // (-12,-13) is a forbidden zone, so F leaves x at -3. At (3,0) F lands on (0,-29). Two
        // frames later F does nothing, because its ten-second wait is still running.
        g.Step("2 mouse=-12,-13");
        g.Step("F");
        Assert.Equal(-3, g.player.transform.position.x);
        g.Step("2 mouse=3,0");
        g.Step("F");
        Assert.Equal((0f, -29f), (g.player.transform.position.x, g.player.transform.position.y));
        g.Step("2");
        g.Step("F");
        Assert.Equal(0, g.player.transform.position.x);
    }

    [Fact]
    public void TrapsGoNearTheCursorUpToMaxTrapsAndHurtEnemies()
    {
        var g = new Game().Started();
        // A second C two frames after the first adds no trap, leaving one Trap-tagged object.
        // Setting trapsPlaced to maxTraps blocks the next placement. An enemy moved to (3,-29)
        // loses 5 hP within Frames(0.7).
        g.Step("2 mouse=2,0");
        g.Step("C");
        g.Step("2 mouse=5,0");
        g.Step("C");
        Assert.Single(GameObject.FindGameObjectsWithTag("Trap"));
        Assert.Equal(1, g.player.trapsPlaced);

        g.player.trapsPlaced = g.player.maxTraps;
        g.Step("2 mouse=1,0");
        g.Step("C");
        Assert.Single(GameObject.FindGameObjectsWithTag("Trap"));

        var enemy = g.level.enemies[0];
        enemy.transform.position = At(3, -29);
        g.Step(Game.Frames(0.7f) + "");
        Assert.Equal(5, enemy.hP);
    }

    [Fact]
    public void EnemiesChaseAndATouchUsesAHitOrStealsAndKills()
    {
        // Type 3 is set by reflection, and items[3] in slot 3 raises hits to 2. The first touch
        // costs a hit. The second costs the last hit and the slot 3 item, whose icon falls back to
        // level.reset's part icon. The third kills, leaving money 8 of 10 and moneyMod 0.95.
        var g = new Game().Started();
        var enemy = g.level.enemies[0];
        SetType(enemy, 3);
        enemy.transform.position = At(7, -29);
        g.player.money = 10;
        g.level.inventory.BoughtItem(g.level.shops.allItems[3]);
        Assert.Equal(2, g.player.hits);

        g.Step(Game.Frames(2) + "");
        Assert.Equal(1, g.player.hits);
        enemy.transform.position = At(0, -29);
        g.Step(Game.Frames(1) + "");
        Assert.Equal(0, g.player.hits);
        Assert.Null(g.level.inventory.inventory[3]);
        Assert.Equal(g.level.reset.partIcons[3], g.level.inventory.bodyParts[3].GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal(0, g.player.deaths);

        enemy.transform.position = At(0, -29);
        g.Step(Game.Frames(1) + "");
        Assert.Equal(1, g.player.deaths);
        Assert.Equal(8, g.player.money);
        Assert.Equal(0.95f, g.player.moneyMod, 4);

        // Eighteen direct Steal calls take moneyMod from 0.95 to 0.05, that is 0.05 each. After
        // the next death, money set to 100 ends at 60 and moneyMod reads 0.05.
        for (int i = 0; i < 18; i++) enemy.Steal();
        g.player.money = 100;
        g.Started();
        enemy.transform.position = At(0, -29);
        g.Step(Game.Frames(1) + "");
        Assert.Equal(2, g.player.deaths);
        Assert.Equal((60f, 0.05f), (g.player.money, g.player.moneyMod));
    }

    [Theory]
    [InlineData(false, 1, 1.015f, 1f, 1f, 1)]
    [InlineData(false, 2, 1f, 1.015f, 1f, 1)]
    [InlineData(false, 3, 1f, 1f, 1.015f, 3)]
    [InlineData(true, 1, 1.015f, 1f, 1f, 4)]
    [InlineData(true, 3, 1f, 1f, 1.015f, 11)]
    public void KillsRewardByType(bool isRanged, int type, float damage, float speed, float moneyMod, int money)
    {
        // Damage of 10 on a melee enemy or 7 on the ranged one disables it. Type 1 adds 0.015 to
        // damageMod, type 2 to speedMod and type 3 to moneyMod. Money equals moneyGained: 1, 1 or
        // 3 for melee, 4 or 11 for ranged.
        var g = new Game().Started();
        MonoBehaviour enemy = isRanged ? g.level.ranged : g.level.enemies[0];
        SetType(enemy, type);
        if (isRanged) g.level.ranged.TakeDamage(7);
        else g.level.enemies[0].TakeDamage(10);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal((damage, speed, moneyMod), (g.player.damageMod, g.player.speedMod, g.player.moneyMod));
        Assert.Equal((money, money, 1), ((int)g.player.money, g.player.moneyGained, g.player.enemiesKilled));
    }

    [Fact]
    public void RangedEnemiesFaceTheShooterAndTheirBulletsUseAHitThenKill()
    {
        // The ranged enemy at (7,-29), to the player's right, turns so its right vector points to
        // -1 and fires within 1.2 seconds. Its next bullets take the single hit, then kill.
        var g = new Game().Started();
        g.level.ranged.transform.position = At(7, -29);
        g.player.hits = 1;
        g.Step(Game.Frames(1.2f) + "");
        Assert.Equal(-1, (g.level.ranged.transform.rotation * Vector2.right).x, 3);
        Assert.True(GameObject.Find("EBullet(Clone)") != null);
        g.Step(Game.Frames(1.2f) + "");
        Assert.Equal((0, 0), (g.player.hits, g.player.deaths));
        g.Step(Game.Frames(1) + "");
        Assert.Equal(1, g.player.deaths);
    }

    [Fact]
    public void BossPhaseChaseAndWinScreen()
    {
        // One frame at (-112,-29) activates the boss, the walls and the trees, and hides tpWall.
        // hits 100 lets the player take boss bullets without dying.
        var g = new Game().Started();
        var level = g.level;
        var appear = level.gate.GetComponent<OneWayAppear>();
        Assert.False(level.boss.gameObject.activeSelf);
        g.player.transform.position = At(-112, -29);
        g.player.hits = 100;
        g.Step("");
        Assert.True(level.boss.gameObject.activeSelf && appear.sWall.activeSelf && appear.bossWall.activeSelf && appear.trees.activeSelf);
        Assert.False(appear.tpWall.activeSelf);
        g.Step(Game.Frames(1.1f) + "");
        Assert.True(level.boss.transform.position.y < 37);
        Assert.True(GameObject.Find("BBullet(Clone)") != null);

        level.boss.transform.position = At(-120, -29);
        level.boss.hP = 1;
        // Console output is captured to find the "Boss Dead" line and is restored in finally, even
        // if a step throws.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            // The boss is eight units left of the player, so mouse=-8,0 aims at it, and a hit at
            // hP 1 wins. The menu shows the death count, prefs hold MoneyGained=0, and Space
            // quits.
            g.Step("mouse=-8,0");
            g.Step("20 Mouse0");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Boss Dead", log.ToString());
        Assert.False(level.boss.gameObject.activeSelf);
        Assert.True(level.startMenu.activeSelf);
        Assert.Contains("Died 0 times", g.player.startText.text);
        Assert.Contains("MoneyGained=0", File.ReadAllText(g.prefs));
        g.Step("Space");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BossBulletsTurnBackOffWallsFiveTimes()
    {
        // The bullet starts between walls at x 20 and 24. A turn is counted each time velocity x
        // changes sign against the last value seen. Because last starts at 1, a first move to the
        // left also counts. Unity's null comparison for destroyed objects ends the loop, which the
        // 600 frames cap.
        var g = new Game().Started();
        foreach (var x in new[] { 20f, 24f })
        {
            var wall = new GameObject("Wall") { tag = "Walls" };
            wall.transform.position = At(x, 40);
            wall.AddComponent<BoxCollider2D>();
        }
        var prefab = (GameObject)typeof(Boss).GetField("Bbullet", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(g.level.boss);
        var bullet = UnityEngine.Object.Instantiate(prefab, At(22, 40), Quaternion.identity);
        var body = bullet.GetComponent<Rigidbody2D>();
        int turns = 0;
        float last = 1;
        for (int i = 0; i < 600 && bullet != null; i++)
        {
            g.Step("");
            if (body.velocity.x * last < 0)
            {
                turns++;
                last = body.velocity.x;
            }
        }
        Assert.True(bullet == null);
        Assert.Equal(5, turns);
    }
}
