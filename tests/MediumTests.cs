/*
 * Plays the medium scene (index 3) through the Medium helpers. It checks round sending and income,
 * path walking and leaks, splitting on pops with overflow damage, the release button, placement
 * and hover, and targeting by the Dart Monkey and by the scene's standing tower. Some tests turn
 * off TowerDamageMedium so that bloons leak or stay countable. Others create DartProjectilesMedium
 * directly to control when a hit lands.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MediumTests
{
    static readonly Vector2 ByDart = new Vector2(-6, 0.3f);   // on the path, in range of a Dart Monkey at (-5.15, 0), heading to point 2

    [Fact]
    public void SpaceStartsTheNextRoundOnlyOnceThePreviousEndedAndSendsItsGroupsInOrder()
    {
        Medium.Start();
        Game.Find<TowerDamageMedium>().gameObject.SetActive(false);
        Game.Do("key Space", "wait 1.05");
        Assert.Single(Medium.Bloons);
        // Space during round 1 does not start round 2: roundsNumber is still 1 afterwards.
        Game.Do("key Space", "wait 4.8");
        Assert.Equal(new[] { BloonsMedium.Layer.red }, Medium.Bloons.Select(b => b.currentLayer).Distinct());
        // Five reds are out by about 5.85 s, and a blue follows by 6.05 s.
        Assert.Equal(5, Medium.Bloons.Length);
        Game.Do("wait 0.2");
        Assert.Contains(Medium.Bloons, b => b.currentLayer == BloonsMedium.Layer.blue);
        Assert.Equal(1, Medium.Resources.roundsNumber);
    }

    [Fact]
    public void BloonsWalkTheMediumPathAndLeakingCostsTheLivesTheyHold()
    {
        Medium.Start();
        BloonsMedium red = Medium.Spawn(BloonsMedium.Layer.red, Scenes.MediumPath[0], 1);
        Game.Do("wait 2");
        // In 2 s, a red sent from point 0 reaches within 0.05 of (-6, -2).
        Assert.True(Vector2.Distance(new Vector2(-6, -2), red.transform.position) < 0.05f);
        Medium.Spawn(BloonsMedium.Layer.black, Scenes.MediumPath[6], 7);
        Game.Do("wait 1");
        // A black sent from point 6 to point 7 leaks within 1 s and costs 11 lives, taking 60 to
        // 49.
        Assert.Equal(49, Medium.Resources.livesValue);

        // A dart reaching a splitting bloon in the frame it leaves the last point finds it gone.
        Medium.Start();
        Vector2 end = Scenes.MediumPath[7];
        Medium.Spawn(BloonsMedium.Layer.black, end - new Vector2(0.01f, 0), 7);
        // The dart starts 50/60 below the last point and is fired upward with 50 passed to
        // Initialize.
        Object.Instantiate(Game.Find<TowerDamageMedium>().projectilePrefab, end - new Vector2(0, 50 / 60f), Quaternion.identity)
            .GetComponent<DartProjectilesMedium>().Initialize(Vector3.up, 50, 1, null);
        Game.Do("wait 0.1");
        // Only the black's 11 lives are lost, no exception is logged, and bloonsInRound ends
        // empty.
        Assert.Equal((0, 49), (Game.Exceptions, Medium.Resources.livesValue));
        Assert.Empty(Medium.Resources.bloonsInRound);
    }

    [Fact]
    public void PopsSplitWithOverflowPayADollarALayerAndCreditTheTower()
    {
        Medium.Start();
        (string, float) Pop(BloonsMedium.Layer layer, params int[] hits)
        {
            foreach (BloonsMedium old in Medium.Bloons) Object.Destroy(old.gameObject);
            Game.Do("wait 0.02");
            float money = Medium.Resources.moneyAmount;
            BloonsMedium b = Medium.Spawn(layer, new Vector2(-8, -3), 1);
            foreach (int damage in hits) b.Hit(damage, null);
            Game.Do("wait 0.02");
            return (string.Join(" ", Medium.Bloons.Select(x => x.currentLayer.ToString()).OrderBy(x => x)), Medium.Resources.moneyAmount - money);
        }
        Assert.Equal(("pink pink", 1f), Pop(BloonsMedium.Layer.black, 1));
        // A second 1-damage hit on the same black adds nothing: it still leaves two pinks for $1.
        Assert.Equal(("pink pink", 1f), Pop(BloonsMedium.Layer.black, 1, 1));
        Assert.Equal(("pink pink", 1f), Pop(BloonsMedium.Layer.white, 1));
        Assert.Equal(("black white", 1f), Pop(BloonsMedium.Layer.zebra, 1));
        Assert.Equal(("zebra zebra", 1f), Pop(BloonsMedium.Layer.rainbow, 1));
        // A ceramic needs ten 1-damage hits to split, giving two rainbows for $1.
        Assert.Equal(("rainbow rainbow", 1f), Pop(BloonsMedium.Layer.ceramic, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1));
        // Overflow: 2 damage pops a black and then one more layer in each child, giving two
        // yellows and $3, one dollar per layer popped.
        Assert.Equal(("yellow yellow", 3f), Pop(BloonsMedium.Layer.black, 2));
        // The last 2-damage hit splits the ceramic, and the 1 left over turns each rainbow into
        // two zebras: four zebras, and $1 + $2 = $3.
        Assert.Equal(("zebra zebra zebra zebra", 3f), Pop(BloonsMedium.Layer.ceramic, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2));
        Assert.Equal(0, Game.Exceptions);

        // Popping a red clears the zebras left from the last case before the dart is placed.
        Pop(BloonsMedium.Layer.red, 1);
        DartMonkeyMedium dart = Medium.Place(-5.15f, 0);
        float before = Medium.Resources.moneyAmount;
        Medium.Spawn(BloonsMedium.Layer.red, ByDart, 2);
        Game.Do("wait 0.1");
        Assert.Empty(Medium.Bloons);
        // One pop by the placed dart pays one dollar.
        Assert.Equal((1, before + 1), (dart.pops, Medium.Resources.moneyAmount));
    }

    [Fact]
    public void RoundsEndEvenAfterSplitsAndPayTheTablesIncome()
    {
        Medium.Start();
        ResourcesMediumManagement rm = Medium.Resources;
        Game.Do("key Space");
        for (int i = 0; i < 600 && rm.roundsNumber < 2; i++) Game.Do("wait 0.1");
        // The dollars above 650 and the 137 payout, plus the lives lost, total 11 for round 1.
        Assert.Equal(11, (rm.moneyAmount - 650 - 137) + (60 - rm.livesValue));
        // The medium scene shows 65 rounds.
        Assert.Equal(("2 / 65", "$" + rm.moneyAmount), (Game.Text("RoundsText"), Game.Text("MoneyText")));
        Game.Do("key Space");
        for (int i = 0; i < 600 && rm.roundsNumber < 3; i++) Game.Do("wait 0.1");
        Assert.Equal(3, rm.roundsNumber);

        rm.roundsNumber = 20;
        float money = rm.moneyAmount;
        // Going from round 20 to the next and paying income adds 314.
        rm.RoundsIncrement();
        rm.IncomeGained();
        Assert.Equal(money + 314, rm.moneyAmount);

        // Children that split again as they are made, in a dart's hit, hold no place in the round.
        Medium.Start();
        rm = Medium.Resources;
        // Hit(9) leaves the ceramic one hit from splitting; the 3-damage dart spends 1 on it and 2
        // in overflow, so 2 rainbows become 4 zebras and then 8 bloons.
        Medium.Spawn(BloonsMedium.Layer.ceramic, new Vector2(-8, -3), 1).Hit(9, null);
        DartProjectilesMedium dart = Object.Instantiate(Game.Find<TowerDamageMedium>().projectilePrefab, new Vector2(-7.5f, -3), Quaternion.identity).GetComponent<DartProjectilesMedium>();
        dart.damage = 3;
        dart.Initialize(Vector3.right, 0, 1, null);
        Game.Do("wait 0.5");
        // The second count shows that none of the 8 entries is a destroyed bloon.
        Assert.Equal((8, 8), (rm.bloonsInRound.Count, rm.bloonsInRound.Count(b => b != null)));
    }

    [Fact]
    public void ReleaseBloonsSendsPinksDownTheMediumPath()
    {
        Medium.Start();
        Game.Find<TowerDamageMedium>().gameObject.SetActive(false);
        Game.Do("press ReleaseBloons");
        BloonsMedium first = Medium.Bloons.Single();
        Assert.Equal(BloonsMedium.Layer.pink, first.currentLayer);
        Game.Do("wait 1");
        Assert.Equal(-6, first.transform.position.x);
        Game.Do("wait 2.4");
        Assert.Single(Medium.Bloons);
        Game.Do("wait 0.2");
        Assert.Equal(2, Medium.Bloons.Length);
        Game.Do("wait 12");
        // Three pinks leaking at 5 lives each take 60 to 45.
        Assert.Equal(60 - 3 * 5, Medium.Resources.livesValue);
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void DraggingPreviewsAndPlacesOnlyOnAValidAffordableSpotAndTheShopHoverTells()
    {
        Medium.Start();
        TowerDraggingMedium shop = Game.Named("DartMonkeyShop").GetComponent<TowerDraggingMedium>();
        // These handlers take pointer events with a null EventSystem, and the clone is read right
        // after the first OnDrag, with no frame in between.
        shop.OnBeginDrag(new PointerEventData(null));
        shop.OnDrag(new PointerEventData(null) { position = new Vector2(-4, 0) });
        SpriteRenderer clone = shop.towerClones[0].GetComponent<SpriteRenderer>();
        Assert.Equal(Color.green, clone.color);
        shop.OnDrag(new PointerEventData(null) { position = new Vector2(-6, 0) });
        Assert.Equal(Color.red, clone.color);
        // Ending on the red spot places nothing.
        shop.OnEndDrag(null);
        Game.Do("wait 0.05");
        Assert.Empty(Game.All<TowerMedium>());
        Assert.NotNull(Medium.Place(-4, 0));
        // 650 - 200 leaves 450; at 150, a second dart cannot be bought and money stays unchanged.
        Assert.Equal(450, Medium.Resources.moneyAmount);
        Medium.Resources.moneyAmount = 150;
        Assert.Null(Medium.Place(-4, -1.5f));
        Assert.Equal(150, Medium.Resources.moneyAmount);

        Game.Do("hover DartMonkeyShop");
        Assert.Equal("Dart Monkey\nThrows a dart at the nearest bloon.", Game.Text("ShopInfoText"));
        Game.Do("leave DartMonkeyShop");
        Assert.Null(Game.Named("ShopInfoPanel"));
    }

    [Fact]
    public void DartMonkeyShootsTheNearestBloonItCanSee()
    {
        Medium.Start();
        DartMonkeyMedium dart = Medium.Place(-5.15f, 0);
        BloonsMedium camo = Medium.Spawn(BloonsMedium.Layer.red, new Vector2(-6, -0.3f), 2);
        // isCamo is set after spawning because Medium.Spawn takes no camo flag.
        camo.isCamo = true;
        BloonsMedium plain = Medium.Spawn(BloonsMedium.Layer.red, ByDart, 2);
        Game.Do("wait 0.1");
        // The two reds are exactly as far from the tower at (-5.15, 0), at y = 0.3 and y = -0.3,
        // yet only the plain one is popped.
        Assert.False(plain);
        Assert.True(camo);
        Assert.Equal(1, dart.pops);
    }

    [Fact]
    public void TheStandingTowerFiresAtBloonsOnItsLayer()
    {
        Medium.Start();
        BloonsMedium red = Medium.Spawn(BloonsMedium.Layer.red, new Vector2(-2, 2), 4);
        Game.Do("wait 1");
        Assert.False(red);
        // With no player tower placed, a red at (-2, 2) heading for point 4 is popped within 1 s
        // and pays 1, taking money from 650 to 651.
        Assert.Equal(651, Medium.Resources.moneyAmount);
    }
}
