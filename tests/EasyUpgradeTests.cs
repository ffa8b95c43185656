/*
 * Checks the easy upgrade panel through clicks, presses and hovers. It covers the labels and pip
 * colours shown, what each Dart Monkey and Tack Shooter path level does to the tower's stats and
 * to money, the refund on selling, and the range circle's size. Pip reads an Image colour by
 * object name. Most tests set moneyAmount directly, so affordability only gates the presses where
 * it is itself being checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EasyUpgradeTests
{
    static Color Pip(string name) => Game.Named(name).GetComponent<Image>().color;

    [Fact]
    public void ClickingATowerShowsItsPanelAndAClickElsewhereOrARightClickClosesIt()
    {
        Easy.Start();
        Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0");
        // Selecting a tower swaps the round panel for the upgrade panel.
        Assert.Null(Game.Named("RoundPanel"));
        Assert.Equal("Dart Monkey", Game.Text("TowerName"));
        Assert.Equal("Sharp Shots", Game.Text("Path1Name"));
        Assert.Equal("170", Game.Text("Path1Price"));
        Assert.Equal("Buy", Game.Text("Path1BuyText"));
        Assert.Equal("Long Range Darts", Game.Text("Path2Name"));
        // A sell value of 140 is 70% of the 200 the tower cost.
        Assert.Equal("Sell: $140", Game.Text("SellLabel"));
        Assert.Equal(Color.gray, Pip("Path1Level1"));
        // After money drops to 100 and a frame passes, the $170 Path1 upgrade reads Can't Afford
        // while Path2 still reads Buy.
        Easy.Resources.moneyAmount = 100;
        Game.Do("wait 0.05");
        Assert.Equal("Can't Afford", Game.Text("Path1BuyText"));
        Assert.Equal("Buy", Game.Text("Path2BuyText"));

        // A left click on empty ground at (-8, 0) closes the panel and brings back the round
        // panel; the right click below closes it the same way.
        Game.Do("click -8 0");
        Assert.Null(Game.Named("UpgradePanel"));
        Assert.NotNull(Game.Named("RoundPanel"));
        Game.Do("click -4 0", "rclick -8 0");
        Assert.Null(Game.Named("UpgradePanel"));
        // pops is read when the panel opens, so setting it before the click makes the panel show
        // 7.
        Game.Find<DartMonkey>().pops = 7;
        Game.Do("click -4 0");
        Assert.Equal(("Sell: $140", "7"), (Game.Text("SellLabel"), Game.Text("Pops")));
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void DartMonkeyUpgradesTakeTheirPriceApplyTheirEffectAndFollowThePathRules()
    {
        Easy.Start();
        DartMonkey dart = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Easy.Resources.moneyAmount = 100;
        Game.Do("click -4 0", "press Path1Buy");
        // Pressing with only 100 changes neither the level, the pierce nor the money.
        Assert.Equal((0, 1, 100f), (dart.path1Level, dart.pierce, Easy.Resources.moneyAmount));
        Easy.Resources.moneyAmount = 20000;
        Game.Do("press Path1Buy");
        Assert.Equal(3, dart.pierce);
        // One Path1 level costs 170 and raises pierce from 1 to 3.
        Assert.Equal(20000 - 170, Easy.Resources.moneyAmount);
        Game.Do("press Path1Buy", "press Path2Buy", "press Path2Buy");
        Assert.Equal(5, dart.pierce);
        Assert.Equal(2.5f, dart.attackRange);
        Assert.Equal(new Color(0, 0.8f, 1), Pip("Path1Level2"));
        Assert.Equal("Bought", Game.Text("CurrentUpgradeTextPath1"));
        Game.Do("press Path2Buy", "press Path2Buy");
        // With Path2 at 4 and Path1 at 2, Path2 reads as maxed and Path1 cannot go further; the
        // presses below then change neither level nor money.
        Assert.Equal(4, dart.path2Level);
        Assert.Equal("Max Upgrade Reached", Game.Text("Path2Name"));
        Assert.Equal("Cannot Upgrade", Game.Text("Path1BuyText"));
        float money = Easy.Resources.moneyAmount;
        Game.Do("press Path1Buy", "press Path2Buy");
        Assert.Equal((2, 4, money), (dart.path1Level, dart.path2Level, Easy.Resources.moneyAmount));

        // In the other order, a second dart takes Path1 to 4 (pierce 100, damage 2), after which
        // Path2 stops at level 2.
        DartMonkey other = Easy.Place<DartMonkey>("DartMonkeyShop", -4, -1.5f);
        Game.Do("click -4 -1.5", "press Path1Buy", "press Path1Buy", "press Path1Buy");
        Assert.Equal(18, other.pierce);
        Assert.Equal("Another Path Maxed", Game.Text("Path1Name"));
        Game.Do("press Path1Buy");
        Assert.Equal((100, 2f), (other.pierce, other.damage));
        Game.Do("press Path2Buy", "press Path2Buy", "press Path2Buy");
        Assert.Equal(2, other.path2Level);
    }

    [Fact]
    public void TackShooterUpgradesChangeItsShootingOnBothPaths()
    {
        Easy.Start();
        TackShooter fire = Easy.Place<TackShooter>("TackShooterShop", -1, -2.15f);
        Easy.Resources.moneyAmount = 20000;
        Game.Do("click -1 -2.15", "press Path1Buy");
        // Path1 sets attackSpeed to 0.5 at level 1, to 0.3 with 16 tacks per shot by level 3, and
        // to range 1.2 with damage 2 at level 4.
        Assert.Equal(0.5f, fire.attackSpeed);
        Game.Do("press Path1Buy", "press Path1Buy");
        Assert.Equal((0.3f, 16), (fire.attackSpeed, fire.tacksPerShot));
        Game.Do("press Path1Buy");
        Assert.Equal((1.2f, 2f), (fire.attackRange, fire.damage));
        Easy.Spawn(bloon.Layer.red, new Vector2(-1.5f, -3), 3);
        Game.Do("wait 0.05");
        // The fully upgraded Path1 shooter pops a red at (-1.5, -3) within 0.05 s, for one pop.
        Assert.Empty(Easy.Bloons);
        Assert.Equal(1, fire.pops);

        TackShooter blades = Easy.Place<TackShooter>("TackShooterShop", -3.5f, -2.15f);
        Game.Do("click -3.5 -2.15", "press Path2Buy", "press Path2Buy");
        // Precision 3 tolerates float rounding in the range after two Path2 levels.
        Assert.Equal(1.3f, blades.attackRange, 3);
        Game.Do("press Path2Buy");
        Assert.Equal(2f, blades.damage);
        Easy.Spawn(bloon.Layer.ceramic, new Vector2(-3.5f, -3), 3);
        Game.Do("wait 0.05");
        // After three Path2 levels, damage is 2 and the shots in flight include Blade clones.
        Assert.Contains(Game.All<Projectile>(), p => p.name == "Blade(Clone)");
    }

    [Fact]
    public void HoveringShowsTheNextAndTheBoughtUpgradesDescriptions()
    {
        Easy.Start();
        Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0", "hover Path1Buy");
        // Hovering the buy button shows the next upgrade's description.
        Assert.Equal("Increases pierce to 3 (can pop three bloons per dart).", Game.Text("UpgradeTextPath1"));
        Game.Do("leave Path1Buy");
        Assert.Null(Game.Named("UpgradePanelPath1"));
        // After buying, the same description moves to the bought panel shown on hovering the
        // current upgrade image.
        Game.Do("press Path1Buy", "hover CurrentUpgradeImagePath1");
        Assert.Equal("Increases pierce to 3 (can pop three bloons per dart).", Game.Text("BoughtPanelPath1"));
        Game.Do("leave CurrentUpgradeImagePath1");
        Assert.Null(Game.Named("BoughtPanelPath1"));
    }

    [Fact]
    public void SellingRefundsSeventyPercentOfAllSpentAndClosesThePanel()
    {
        Easy.Start();
        Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Game.Do("click -4 0", "press Path1Buy");
        // 650 - 200 for the tower - 170 for the upgrade leaves 280.
        Assert.Equal(280, Easy.Resources.moneyAmount);
        Game.Do("press Sell", "wait 0.05");
        // The refund of 259 is 70% of the 370 spent.
        Assert.Equal(280 + 259, Easy.Resources.moneyAmount);
        Assert.Empty(Game.All<Tower>());
        Assert.Null(Game.Named("UpgradePanel"));
        Assert.NotNull(Game.Named("RoundPanel"));
        // A new tower can still be selected after a sale, so selling leaves the selection state
        // usable.
        Easy.Place<DartMonkey>("DartMonkeyShop", -4, -1.5f);
        Game.Do("click -4 -1.5");
        Assert.NotNull(Game.Named("UpgradePanel"));
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void RangeCircleShowsWhileDraggingAndSelectedAndGrowsWithRange()
    {
        Easy.Start();
        TowerDragging shop = Game.Named("DartMonkeyShop").GetComponent<TowerDragging>();
        shop.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(6.5f, 2.8f) });
        Game.Do("wait 0.05");
        RangeIndicator circle = shop.towerClones[0].GetComponent<Tower>().rangeIndicator;
        Assert.True(circle.gameObject.activeSelf);
        // The dart's circle has scale 3 while dragging and grows to 4 after one Path2 level; it
        // hides when the drag ends and on a click on empty ground.
        Assert.Equal(3f, circle.transform.localScale.x);
        shop.OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(-4, 0) });
        // Ending with a null event still places the tower at the last dragged spot, since the
        // click at (-4, 0) below then selects it.
        shop.OnEndDrag(null);
        Assert.False(circle.gameObject.activeSelf);
        Easy.Resources.moneyAmount = 1000;
        Game.Do("click -4 0");
        Assert.True(circle.gameObject.activeSelf);
        Game.Do("press Path2Buy");
        Assert.Equal(4f, circle.transform.localScale.x);
        Game.Do("click -8 0");
        Assert.False(circle.gameObject.activeSelf);
    }
}
