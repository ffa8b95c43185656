/*
 * Checks the Easy level's bloon rules: how a popped layer splits into children, how leftover
 * damage carries into them, and what each pop pays. It also checks the pop sound and look of the
 * children, the Ring of Fire on bloons that stand still, income after round ten, the upgrade panel
 * after leaving and re-entering a level, and game speed in a level entered from a pause or a loss.
 * The Pop helper spawns one bloon and hits it directly, so those checks need no tower.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EasyRuleTests
{
    /// <summary>Sends a bloon of the layer, hits it, and gives the layers (sorted) left on the field and the money earned.</summary>
    static (string layers, float money) Pop(bloon.Layer layer, params int[] hits)
    {
        // Old bloons are destroyed first, and the wait lets those destroys run, so the layers
        // returned belong only to this bloon and its children.
        foreach (bloon old in Easy.Bloons) Object.Destroy(old.gameObject);
        Game.Do("wait 0.02");
        float money = Easy.Resources.moneyAmount;
        bloon b = Easy.Spawn(layer, new Vector2(-7, 3), 1);
        foreach (int damage in hits) b.Hit(damage, null);
        // Sorting makes the string independent of the order in which the children were made.
        string layers = string.Join(" ", Easy.Bloons.Select(x => x.currentLayer.ToString()).OrderBy(x => x));
        return (layers, Easy.Resources.moneyAmount - money);
    }

    [Fact]
    public void PopsSplitIntoTheirChildrenAndOverflowDamageCarriesIntoThem()
    {
        Easy.Start();
        // One damage pops one layer for $1: black and white each give two pinks, zebra gives a
        // black and a white, and rainbow gives two zebras.
        Assert.Equal(("pink pink", 1f), Pop(bloon.Layer.black, 1));
        Assert.Equal(("pink pink", 1f), Pop(bloon.Layer.white, 1));
        Assert.Equal(("black white", 1f), Pop(bloon.Layer.zebra, 1));
        Assert.Equal(("zebra zebra", 1f), Pop(bloon.Layer.rainbow, 1));
        // A ceramic takes ten damage: nine hits of 1 leave it whole and pay nothing, and the tenth
        // pops it into two rainbows for $1.
        Assert.Equal(("ceramic", 0f), Pop(bloon.Layer.ceramic, 1, 1, 1, 1, 1, 1, 1, 1, 1));
        Assert.Equal(("rainbow rainbow", 1f), Pop(bloon.Layer.ceramic, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1));
        // 20 damage pops a MOAB into four ceramics, each at its full 10 layer health.
        Assert.Equal(("ceramic ceramic ceramic ceramic", 1f), Pop(bloon.Layer.moab, 20));
        Assert.All(Easy.Bloons, b => Assert.Equal(10, b.layerHealth));
        Assert.Equal(("blue", 3f), Pop(bloon.Layer.pink, 3));

        // Overflow damage carries into the children: black takes 2, pops for $1, and the 1 left
        // pops each pink to yellow for $1 each, $3 in all.
        Assert.Equal(("yellow yellow", 3f), Pop(bloon.Layer.black, 2));
        Assert.Equal(("pink pink pink pink", 3f), Pop(bloon.Layer.zebra, 2));
        // The tenth hit of 2 pops the ceramic with 1 to spare. That 1 pops each rainbow into two
        // zebras, so there are four zebras for $1 + $2 = $3.
        Assert.Equal(("zebra zebra zebra zebra", 3f), Pop(bloon.Layer.ceramic, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2));
        // The 1 damage beyond the MOAB's 20 carries into each of the four ceramics, leaving each
        // at 9, as checked next.
        Assert.Equal(("ceramic ceramic ceramic ceramic", 1f), Pop(bloon.Layer.moab, 21));
        Assert.All(Easy.Bloons, b => Assert.Equal(9, b.layerHealth));
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void APoppedBlackLeavesTwoPinksThatLookAndMoveLikePinks()
    {
        Easy.Start();
        AudioSource pop = Game.Named("GameManager").GetComponent<AudioSource>();
        int plays = pop.plays;
        Pop(bloon.Layer.black, 1);
        // One split pop of a black is expected to play the shared pop sound exactly once.
        Assert.Equal(plays + 1, pop.plays);
        Assert.All(Easy.Bloons, b => Assert.Equal((Color.magenta, 7f), (b.GetComponent<SpriteRenderer>().color, b.speed)));
        Pop(bloon.Layer.zebra, 1);
        Assert.Equal(new[] { "Bloon", "Bloon" }, Easy.Bloons.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void RingOfFireHitsOncePerAttackAndPopsSplittingBloonsWithoutAnExceptionOrRunawayPinks()
    {
        Easy.Start();
        Game.Find<TowerDamage>().gameObject.SetActive(false);
        Easy.Place<TackShooter>("TackShooterShop", -1, -2.15f);
        Easy.Resources.moneyAmount = 20000;
        Game.Do("click -1 -2.15", "press Path1Buy", "press Path1Buy", "press Path1Buy", "press Path1Buy", "click -8 0");
        float money = Easy.Resources.moneyAmount;
        // Standing bloons (their children stand too) stay in the ring's range until popped.
        bloon Standing(bloon.Layer layer)
        {
            bloon b = Easy.Spawn(layer, new Vector2(-1.5f, -3), 3);
            b.bloonSpeeds = new float[11];
            b.speed = 0;
            return b;
        }
        Standing(bloon.Layer.ceramic);
        // A quarter second is not enough for the ring to deal a ceramic's ten damage, so it should
        // still be a single ceramic.
        Game.Do("wait 0.25");
        Assert.Equal(bloon.Layer.ceramic, Assert.Single(Easy.Bloons).currentLayer);
        Standing(bloon.Layer.black);
        Standing(bloon.Layer.zebra);
        Game.Do("wait 10");
        Assert.Equal(0, Game.Exceptions);
        Assert.Empty(Easy.Bloons);
        // At $1 per pop, as in the checks above, a pink and its descendants pay 5 (pink, yellow,
        // green, blue, red). So black pays 1 + 2 × 5 = 11, zebra pays 1 + 2 × 11 = 23, and ceramic
        // pays 1 + 2 × (1 + 2 × 23) = 95.
        Assert.Equal(money + 11 + 23 + 95, Easy.Resources.moneyAmount);
    }

    [Fact]
    public void IncomeAfterTheTenthRoundStaysAtTheLastEntry()
    {
        Easy.Start();
        ResourceManagement rm = Easy.Resources;
        for (int i = 0; i < 10; i++) rm.IncomeGained();
        float money = rm.moneyAmount;
        rm.IncomeGained();
        rm.IncomeGained();
        // Each call after the tenth is expected to add 314, the last income entry.
        Assert.Equal(money + 2 * 314, rm.moneyAmount);
    }

    [Fact]
    public void AfterRestartOrAReturnTheLevelsUpgradePanelWorks()
    {
        Easy.Start();
        Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0", "key Escape", "press Restart", "wait 0.1");
        DartMonkey dart = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0", "press Path1Buy");
        Assert.Equal(("Dart Monkey", "Razor Sharp Shots", "Sell: $259"), (Game.Text("TowerName"), Game.Text("Path1Name"), Game.Text("SellLabel")));
        Assert.Equal(1, dart.path1Level);

        // Going Home and back into Easy checks that the panel also works in a level loaded a
        // second time, not only after Restart.
        Game.Do("key Escape", "press Home", "wait 0.1", "press Easy", "press Play", "wait 0.1");
        dart = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0", "press Path2Buy");
        Assert.Equal(("Dart Monkey", "Enhanced Eyesight"), (Game.Text("TowerName"), Game.Text("Path2Name")));
        Assert.Equal(1, dart.path2Level);
    }

    [Fact]
    public void ALevelEnteredFromAPausedOrLostLevelRunsAtNormalSpeed()
    {
        Easy.Start();
        Game.Do("key Escape", "press MainMenu", "wait 0.1", "press Medium", "press Play", "wait 0.1", "key Space", "wait 2");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        // Player's scene load does not reset Time.timeScale, so a bloon that has moved shows that
        // the pause's timeScale of 0 did not carry into the Medium level.
        Assert.Contains(Game.All<BloonsMedium>(), b => b.transform.position.x > -9);

        Easy.Start();
        Easy.Resources.livesValue = 0;
        // With no lives left the level is lost; Home from the end screen is the path under test
        // here.
        Game.Do("wait 0.05", "press Home", "wait 0.1", "press Medium", "press Play", "wait 0.1", "key Space", "wait 2");
        Assert.Contains(Game.All<BloonsMedium>(), b => b.transform.position.x > -9);
    }
}
