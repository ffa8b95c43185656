/*
 * Drives the easy shop's TowerDragging handlers, both directly and through drag commands. It
 * checks preview colours, placement cost and refusal, the shop hover panel, and how the Dart
 * Monkey and Tack Shooter aim at and hit bloons. At builds pointer events whose positions are the
 * world spots the tests drag to.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EasyTowerTests
{
    static PointerEventData At(float x, float y) => new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };

    [Fact]
    public void DraggingAShopTowerPreviewsAndPlacesOnlyOnAValidAffordableSpot()
    {
        Easy.Start();
        TowerDragging shop = Game.Named("DartMonkeyShop").GetComponent<TowerDragging>();
        shop.OnBeginDrag(At(6.5f, 2.8f));
        // The short wait lets a frame run before the preview clone in towerClones[0] is read.
        Game.Do("wait 0.05");
        SpriteRenderer clone = shop.towerClones[0].GetComponent<SpriteRenderer>();
        // The clone is green at (-4, 0) and red at (-5, 0) and (5.5, 0); ending the drag on a red
        // spot places nothing and leaves money at 650.
        shop.OnDrag(At(-4, 0));
        Assert.Equal(Color.green, clone.color);
        shop.OnDrag(At(-5, 0));
        Assert.Equal(Color.red, clone.color);
        shop.OnDrag(At(5.5f, 0));
        Assert.Equal(Color.red, clone.color);
        shop.OnEndDrag(At(5.5f, 0));
        Game.Do("wait 0.05");
        Assert.Empty(Game.All<Tower>());
        Assert.Equal(650, Easy.Resources.moneyAmount);

        // A valid drop costs 200 (650 to 450); a Tack Shooter dropped just beside it at (-4, -0.5)
        // yields no tower, so Place returns null.
        DartMonkey placed = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        Assert.True(placed.isPlaced);
        Assert.Equal(450, Easy.Resources.moneyAmount);
        Assert.Null(Easy.Place<TackShooter>("TackShooterShop", -4, -0.5f));

        // With only 100, the $280 Tack Shooter cannot be bought even at (-1, -2.15), a spot where
        // other tests place one, so money stays unchanged.
        Easy.Resources.moneyAmount = 100;
        Assert.Null(Easy.Place<TackShooter>("TackShooterShop", -1, -2.15f));
        Game.Do("wait 0.05");
        Assert.Single(Game.All<Tower>());
        Assert.Equal(100, Easy.Resources.moneyAmount);
    }

    [Fact]
    public void HoveringAShopButtonShowsItsInfo()
    {
        Easy.Start();
        Game.Do("hover TackShooterShop");
        Assert.Equal("Tack Shooter\nPrice: $280\n\nShoots tacks in eight directions.", Game.Text("ShopInfoText"));
        Game.Do("leave TackShooterShop");
        Assert.Null(Game.Named("ShopInfoPanel"));
    }

    [Fact]
    public void DartMonkeyTurnsToAndShootsTheNearestBloonItCanSee()
    {
        Easy.Start();
        DartMonkey dart = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        // A camo red next to the unupgraded dart survives 0.3 s with no pops; after two Path2
        // levels, a camo at almost the same spot is turned toward and popped.
        bloon camo = Easy.Spawn(bloon.Layer.red, new Vector2(-5, 1), 2, camo: true);
        Game.Do("wait 0.3");
        Assert.True(camo);
        Assert.Equal(0, dart.pops);

        Easy.Resources.moneyAmount = 1000;
        Game.Do("click -4 0", "press Path2Buy", "press Path2Buy");
        Game.Do("wait 1");
        bloon seen = Easy.Spawn(bloon.Layer.red, new Vector2(-5, 1.2f), 2, camo: true);
        Game.Do("wait 0.02");
        Vector2 toBloon = (seen.transform.position - dart.transform.position).normalized;
        // transform.up must be within 0.1 of the unit vector toward the bloon after a single short
        // wait.
        Assert.True(Vector2.Distance(dart.transform.up, toBloon) < 0.1f);
        Game.Do("wait 0.3");
        Assert.False(seen);
        // The first camo may also be popped once the tower can see camo, so one or two pops are
        // allowed.
        Assert.InRange(dart.pops, 1, 2);
    }

    [Fact]
    public void TackShooterFiresFromEveryShootPointWhileABloonIsInRangeAndTacksVanishPastIt()
    {
        Easy.Start();
        TackShooter tack = Easy.Place<TackShooter>("TackShooterShop", -1, -2.15f);
        Easy.Spawn(bloon.Layer.ceramic, new Vector2(-1.5f, -3), 3);
        Game.Do("wait 0.07");   // tacks fired in a frame's Update first move in the next frame's physics step
        bloon ceramic = Easy.Bloons.Single();
        Projectile[] tacks = Game.All<Projectile>();
        // With layerHealth at 2 (asserted below), this means 56 tacks are still in flight; the
        // ten-minus-health term adds back the tacks spent on the ceramic.
        Assert.Equal(64, tacks.Length + 10 - ceramic.layerHealth);
        // Directions are compared by their ToString form, so directions that print the same count
        // as one.
        Assert.Equal(7, tacks.Select(t => t.transform.right.ToString()).Distinct().Count());
        Assert.Equal(2, ceramic.layerHealth);   // each of the eight tacks facing it took one of its ten hits
        Game.Do("wait 0.2");
        // After 0.2 s more, every tack has gone.
        Assert.Empty(Game.All<Projectile>());
    }
}
