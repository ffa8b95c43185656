/*
 * Checks the medium upgrade panel. Selecting a tower shows the panel and that tower's range
 * circle, and right clicks or clicks on empty ground clear the selection. It also covers path
 * levels changing pierce, range and damage and closing the other path, selling for a seventy
 * percent refund, and the Super Monkey Fan Club ability. The private selectedtowerMedium field of
 * TowerMediumManager is read by reflection to confirm deselection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MediumUpgradeTests
{
    [Fact]
    public void SelectingShowsThePanelAndTheCircleAndAClickElsewhereOrARightClickClosesThem()
    {
        Medium.Start();
        DartMonkeyMedium first = Medium.Place(-4, 0);
        DartMonkeyMedium second = Medium.Place(-4, -1.5f);
        Assert.False(first.rangeIndicator.gameObject.activeSelf);
        Medium.Resources.moneyAmount = 100;
        Game.Do("click -4 0");
        Assert.Equal(("Dart Monkey", "Sharp Shots", "170", "Can't Afford"), (Game.Text("TowerName"), Game.Text("Path1Name"), Game.Text("Path1Price"), Game.Text("Path1BuyText")));
        Assert.Equal(("Long Range Darts", "Buy", "Sell: $140"), (Game.Text("Path2Name"), Game.Text("Path2BuyText"), Game.Text("SellLabel")));
        Assert.Equal(Color.gray, Game.Named("Path1Level1").GetComponent<Image>().color);
        Assert.True(first.rangeIndicator.gameObject.activeSelf);
        // The circle's scale is 2 here and 6 once attackRange is 3, twice the range in both cases.
        Assert.Equal(2f, first.rangeIndicator.transform.localScale.x);

        // Clicking another tower moves the visible circle to that tower.
        Game.Do("click -4 -1.5");
        Assert.False(first.rangeIndicator.gameObject.activeSelf);
        Assert.True(second.rangeIndicator.gameObject.activeSelf);
        Game.Do("rclick -8 -4.5");
        Assert.Null(Game.Named("UpgradePanel"));
        Assert.False(second.rangeIndicator.gameObject.activeSelf);
        Assert.Null(typeof(TowerMediumManager).GetField("selectedtowerMedium", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Find<TowerMediumManager>()));
        Game.Do("click -4 0", "click -8 -4.5");
        Assert.Null(Game.Named("UpgradePanel"));
        Assert.NotNull(Game.Named("RoundPanel"));
        Game.Do("click -4 0");
        Assert.Equal("Sell: $140", Game.Text("SellLabel"));
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void UpgradesApplyShowBoughtAndCloseTheOtherPath()
    {
        Medium.Start();
        DartMonkeyMedium dart = Medium.Place(-4, 0);
        Medium.Resources.moneyAmount = 20000;
        Game.Do("click -4 0", "press Path1Buy", "press Path1Buy");
        // Two Path1 levels give pierce 5 and cost 410, which is 170 plus 240.
        Assert.Equal((5, 20000f - 410), (dart.pierce, Medium.Resources.moneyAmount));
        Assert.Equal(("Bought", "Razor Sharp Shots"), (Game.Text("BoughtPanelPath1"), Game.Text("CurrentUpgradeTextPath1")));
        Game.Do("hover Path1Buy");
        Assert.Equal("Converts the Dart Monkey to shoot a large spiked ball with a pierce of 18.", Game.Text("UpgradeTextPath1"));
        Game.Do("leave Path1Buy", "press Path2Buy", "press Path2Buy");
        Assert.Equal(3f, dart.attackRange);
        Assert.Equal(6f, dart.rangeIndicator.transform.localScale.x);
        // The third Path2 level closes Path1 and makes its button non-interactable; at levels 2
        // and 4, no further press changes either path.
        Game.Do("press Path2Buy");
        Assert.Equal("Upgrade Path Closed", Game.Text("Path1Name"));
        Assert.False(Game.Named("Path1Buy").GetComponent<Button>().interactable);
        Game.Do("press Path1Buy", "press Path2Buy");
        Assert.Equal((2, 4), (dart.path1Level, dart.path2Level));
        Assert.Equal("Upgrade Path Closed", Game.Text("Path2Name"));

        // In the other order, Path1 at 4 gives pierce 100 and damage 2, and Path2 then stops at 2.
        DartMonkeyMedium heavy = Medium.Place(-4, -1.5f);
        Game.Do("click -4 -1.5", "press Path1Buy", "press Path1Buy", "press Path1Buy");
        Assert.Equal(18, heavy.pierce);
        Game.Do("press Path1Buy");
        Assert.Equal((100, 2f), (heavy.pierce, heavy.damage));
        Game.Do("press Path2Buy", "press Path2Buy", "press Path2Buy");
        Assert.Equal(2, heavy.path2Level);
    }

    [Fact]
    public void SellingRefundsSeventyPercentOfAllSpent()
    {
        Medium.Start();
        Medium.Place(-4, 0);
        Game.Do("click -4 0", "press Path1Buy", "press Sell", "wait 0.05");
        // 650 - 200 - 170 = 280, plus a 259 refund (70% of 370), gives 539.
        Assert.Equal(650 - 200 - 170 + 259, Medium.Resources.moneyAmount);
        Assert.Empty(Game.All<TowerMedium>());
        Assert.Null(Game.Named("UpgradePanel"));
        Medium.Place(-4, -1.5f);
        Game.Do("click -4 -1.5");
        Assert.NotNull(Game.Named("UpgradePanel"));
        Assert.Equal(0, Game.Exceptions);
    }

    [Fact]
    public void SuperMonkeyFanClubBoostsNearbyDartMonkeysForFifteenSecondsAndLocksItsButtonForFive()
    {
        Medium.Start();
        DartMonkeyMedium fan = Medium.Place(-4, 0);
        DartMonkeyMedium near = Medium.Place(-4, -1.5f);
        Medium.Resources.moneyAmount = 20000;
        // Four Path2 levels on fan expose SuperMonkeyButton; pressing it sets both darts'
        // attackSpeed to 0.27, while near's pierce stays at 3.
        Game.Do("click -4 0", "press Path2Buy", "press Path2Buy", "press Path2Buy", "press Path2Buy", "press SuperMonkeyButton");
        Assert.Equal((0.27f, 3), (near.attackSpeed, near.pierce));
        Assert.Equal(0.27f, fan.attackSpeed, 3);
        // Buying Path1 on near during the boost shows pierce 9; by 15.1 s the boost has ended, and
        // near is back to attackSpeed 0.9 and pierce 3.
        Game.Do("click -4 -1.5", "press Path1Buy");
        Assert.Equal(9, near.pierce);
        Button button = fan.superMonkeyButton;
        Assert.False(button.interactable);
        Game.Do("wait 1");
        // The cooldown text counts whole seconds: it shows 4s after 1 s of the 5 s lock, and at 5
        // s the button unlocks and the text hides.
        Assert.Equal("Cooldown: 4s", fan.cooldownText.text);
        Game.Do("wait 4");
        Assert.True(button.interactable);
        Assert.False(fan.cooldownText.gameObject.activeSelf);
        Game.Do("wait 10.1");
        Assert.Equal((0.9f, 3), (near.attackSpeed, near.pierce));
    }
}
