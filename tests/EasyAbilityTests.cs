/*
 * Drives the Easy level through Game.Do steps (clicks, presses, key presses, pointer moves and
 * waits) and checks what they produce. It covers two tower abilities and their shared cooldown
 * buttons, the standing tower's aim and kill, the placement panel and its bounds check, the pause
 * and end screens' buttons, and a second bloon class's damage. Each test begins with Easy.Start.
 * Results are read from the components it places or finds, from button and image state, from
 * timeScale and the active scene, and from Debug.entries.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EasyAbilityTests
{
    [Fact]
    public void SuperMonkeyFanClubMakesNearbyDartMonkeysSuperForFifteenSecondsThenCoolsDownThirty()
    {
        Easy.Start();
        DartMonkey fan = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        // fan stands at (-4, 0), near is 1.5 units from it, sold about 1.41 and far 5.5. The
        // speeds asserted below therefore put the ability's reach between 1.5 and 5.5 units.
        DartMonkey near = Easy.Place<DartMonkey>("DartMonkeyShop", -4, -1.5f);
        DartMonkey far = Easy.Place<DartMonkey>("DartMonkeyShop", 1.5f, 0);
        Easy.Resources.moneyAmount = 20000;
        DartMonkey sold = Easy.Place<DartMonkey>("DartMonkeyShop", -3, 1);
        Game.Do("click -4 0", "press Path2Buy", "press Path2Buy", "press Path2Buy", "press Path2Buy");
        Game.Do("press SuperMonkey");
        Assert.Equal((0.05f, 0.05f, 0.05f, 0.9f), (fan.attackSpeed, near.attackSpeed, sold.attackSpeed, far.attackSpeed));
        Assert.Equal("DartMonkeyUpgrades/Super_Monkey_Fan_Club", near.GetComponent<SpriteRenderer>().sprite.name);
        Button button = Game.Named("SuperMonkey").GetComponent<Button>();
        Assert.False(button.interactable);
        // sold is sold while the ability runs. 15.1 s after the press, the fifteen seconds are
        // over, so fan and near are expected back at their normal 0.9.
        Game.Do("click -3 1", "press Sell", "wait 15.1");
        Assert.Equal((0.9f, 0.9f), (fan.attackSpeed, near.attackSpeed));
        Game.Do("wait 10");
        // 25.1 s after the press, 10.1 s of the thirty-second cooldown have passed, and the bounds
        // bracket 10.1 / 30 ≈ 0.34.
        Assert.InRange(button.GetComponent<Image>().fillAmount, 0.3f, 0.37f);
        // This takes the total to 45.2 s after the press, past the 15 s of the ability plus the 30
        // s cooldown, so the button should be usable and full again.
        Game.Do("wait 20.1");
        Assert.True(button.interactable);
        Assert.Equal(1f, button.GetComponent<Image>().fillAmount);

        // A sold Dart Monkey with the ability no longer answers the shared button.
        Game.Do("click 1.5 0", "press Path2Buy", "press Path2Buy", "press Path2Buy", "press Path2Buy", "click -4 0", "press Sell", "wait 0.05", "press SuperMonkey");
        Assert.Equal(0.05f, far.attackSpeed);
        Assert.DoesNotContain(Debug.entries, e => e.type == LogType.Error || e.type == LogType.Exception);
    }

    [Fact]
    public void BladeMaelstromFiresBladeWavesForFiveSecondsThenCoolsDownTwenty()
    {
        Easy.Start();
        Easy.Place<TackShooter>("TackShooterShop", -1, -2.15f);
        Easy.Resources.moneyAmount = 20000;
        Game.Do("click -1 -2.15", "press Path2Buy", "press Path2Buy", "press Path2Buy", "press Path2Buy");
        Button button = Game.Named("BladeMaelstrom").GetComponent<Button>();
        Assert.True(button.interactable);
        Game.Do("press BladeMaelstrom", "wait 5");
        Assert.Equal(160, Game.All<Projectile>().Count(p => p.name == "Blade(Clone)"));
        Assert.False(button.interactable);
        // Here the cooldown counts from the press. 5 s in, 15.0 s of 20 remain and the fill is 5 /
        // 20 = 0.25, inside the asserted range.
        Assert.Equal("Cooldown: 15.0s", Game.Text("CooldownText"));
        Assert.InRange(button.GetComponent<Image>().fillAmount, 0.24f, 0.26f);
        // 15.1 more seconds reach 20.1 s after the press, just past the 20 s cooldown.
        Game.Do("wait 15.1");
        Assert.True(button.interactable);
    }

    [Fact]
    public void TheStandingTowerTurnsToABloonOnItsLayerAndItsShotsPopIt()
    {
        Easy.Start();
        TowerDamage tower = Game.Find<TowerDamage>();
        bloon red = Easy.Spawn(bloon.Layer.red, new Vector2(3, 0), 6);
        Game.Do("wait 0.2");
        Vector2 aim = (red.transform.position - tower.firePoint.position).normalized;
        // Both vectors have length 1, so a distance under 0.2 means the firing direction is within
        // about 11.5 degrees of the bloon.
        Assert.True(Vector2.Distance(tower.firePoint.right, aim) < 0.2f);
        Game.Do("wait 1.5");
        Assert.False(red);
        Assert.Equal(651, Easy.Resources.moneyAmount);
    }

    [Fact]
    public void ThePlacementAreaShowsItsPanelWhileHoveredAndRefusesPointsOutsideTheMap()
    {
        Easy.Start();
        Assert.Null(Game.Named("PlacementPanel"));
        Game.Do("move -7 -3");
        Assert.NotNull(Game.Named("PlacementPanel"));
        Game.Do("move 0 0");
        Assert.Null(Game.Named("PlacementPanel"));
        TowerPlacement placement = Game.Find<TowerPlacement>();
        Assert.True(placement.IsInsideMapBounds(new Vector2(-7, -3)));
        // (7, 0) is outside the map bounds, so the only result checked is the logged refusal.
        placement.PlaceTower(new Vector2(7, 0));
        Assert.Contains(Debug.entries, e => e.message == "Cannot place the tower outside of map bounds.");
    }

    [Fact]
    public void PauseStopsTimeAndResumesAtTheRoundsSpeedAndItsButtonsDoAsNamed()
    {
        Easy.Start();
        Game.Do("key Space", "key Space", "key Escape");
        // Escape is expected to stop time outright, whatever speed the two Space presses had set.
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Game.Named("PauseScreen"));
        Game.Do("press Resume");
        Assert.Equal(2, Time.timeScale);
        Assert.Null(Game.Named("PauseScreen"));
        Game.Do("press Pause", "press MainMenu", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Easy.Start();
        Game.Do("key Escape", "press Restart", "wait 0.1");
        // Player's scene load leaves Time.timeScale untouched, so the 1 seen after Restart must
        // come from the game's own code.
        Assert.Equal((1, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));
        Game.Do("key Escape", "press Home", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Easy.Start();
        // With no lives left the level shows its end screen, whose Quit button is pressed next.
        Easy.Resources.livesValue = 0;
        Game.Do("wait 0.05", "press Quit");
        // Application.Quit sets Player.quit, so this shows the Quit button reached it.
        Assert.True(Player.quit);
    }

    [Fact]
    public void TheOtherBloonClassLosesHealthAndIsDestroyedAtZero()
    {
        Easy.Start();
        Bloon b = new GameObject("Bloon").AddComponent<Bloon>();
        b.health = 2;
        b.TakeDamage(1);
        // Player applies destroys only inside a frame, so a short wait is needed before checking
        // whether the bloon still exists.
        Game.Do("wait 0.05");
        Assert.True(b);
        b.TakeDamage(1);
        Game.Do("wait 0.05");
        Assert.False(b);
    }
}
