/*
 * Plays the easy scene through the Easy and Game helpers. It checks that Space starts rounds and
 * then toggles game speed, that leaked bloons cost lives until the death panel appears, and that a
 * dart pop pays the player and credits the tower. Each block calls Easy.Start for a fresh scene
 * before it sets resources directly, so a block never inherits bloons or towers from an earlier
 * one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EasyTests
{
    static readonly Vector2 ByDart = new Vector2(-5, 1);   // on the path, in a Dart Monkey at (-4, 0)'s range, heading to point 2

    [Fact]
    public void SpaceStartsRoundsFromTheirAssetsAndTogglesSpeedDuringOne()
    {
        Easy.Start();
        // The 1.05 s wait gives round one time to send its first bloon, and Single then checks
        // that exactly one red is alive.
        Game.Do("key Space", "wait 1.05");
        Assert.Single(Easy.Bloons);
        Assert.Equal(bloon.Layer.red, Easy.Bloons[0].currentLayer);
        // Once a round is running, each Space press flips Time.timeScale between 2 and 1 instead
        // of starting another round.
        Game.Do("key Space");
        Assert.Equal(2, Time.timeScale);
        Game.Do("key Space");
        Assert.Equal(1, Time.timeScale);

        Easy.Start();
        // Setting roundsNumber before pressing Space picks which round starts: at 4, no camo
        // appears within 8 s, but one does by 9.5 s.
        Easy.Resources.roundsNumber = 4;
        Game.Do("key Space", "wait 8");
        Assert.DoesNotContain(Easy.Bloons, b => b.isCamo);
        Game.Do("wait 1.5");
        Assert.Contains(Easy.Bloons, b => b.isCamo);

        Easy.Start();
        Easy.Resources.roundsNumber = 26;
        Easy.Resources.livesValue = 100000;
        Game.Do("key Space");
        // Polls in 0.1 s steps for up to 80 s of game time, with lives raised so that leaks cannot
        // end the game first; Single fails if no MOAB, or more than one, has arrived.
        for (int i = 0; i < 800 && !Easy.Bloons.Any(b => b.currentLayer == bloon.Layer.moab); i++) Game.Do("wait 0.1");
        Assert.NotNull(Easy.Bloons.Single(b => b.currentLayer == bloon.Layer.moab).GetComponent<BigBloonBehaviour>());
    }

    [Fact]
    public void LeakedBloonsCostTheLivesTheyHoldAndZeroLivesEndsTheGame()
    {
        Easy.Start();
        // Turning off the TowerDamage object lets every spawned bloon leak whole, which the lives
        // checks below depend on.
        Game.Find<TowerDamage>().gameObject.SetActive(false);
        // Spawned at path point 5 and heading for 6, a red leaks within 5 s and takes lives from
        // 60 to 59.
        Easy.Spawn(bloon.Layer.red, Scenes.EasyPath[5], 6);
        Game.Do("wait 5");
        Assert.Equal(59, Easy.Resources.livesValue);
        Easy.Spawn(bloon.Layer.black, Scenes.EasyPath[5], 6);
        Game.Do("wait 3");
        Assert.Equal(48, Easy.Resources.livesValue);
        Assert.Null(Game.Named("DeathPanel"));
        Easy.Spawn(bloon.Layer.ceramic, Scenes.EasyPath[5], 6);
        Game.Do("wait 3");
        // A leaked ceramic costs 104 lives, so 48 becomes -56 rather than stopping at zero, and
        // the death panel appears with time frozen.
        Assert.Equal(48 - 104, Easy.Resources.livesValue);
        Assert.NotNull(Game.Named("DeathPanel"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void DartsPopLayerByLayerForADollarEachAndCreditTheTower()
    {
        Easy.Start();
        DartMonkey dart = Easy.Place<DartMonkey>("DartMonkeyShop", -4, 0);
        float money = Easy.Resources.moneyAmount;
        Easy.Spawn(bloon.Layer.black, ByDart, 2);
        Game.Do("wait 0.5");
        // One dart hit on a black leaves two pinks, counted as one pop that pays exactly one
        // dollar.
        Assert.Equal(2, Easy.Bloons.Count(b => b.currentLayer == bloon.Layer.pink));
        Assert.Equal(1, dart.pops);
        Assert.Equal(money + 1, Easy.Resources.moneyAmount);
        Assert.Equal(0, Game.Exceptions);
    }
}

public class EasyRoundTests
{
    [Fact]
    public void ARoundEndsOnceAllAreGonePaysIncomeAndAutoStartsTheNext()
    {
        Easy.Start();
        Game.Do("key Space", "wait 1");
        Assert.False(Easy.Resources.isRoundEnded);
        Game.Do("wait 24");
        ResourceManagement rm = Easy.Resources;
        Assert.Equal(2, rm.roundsNumber);
        Assert.Equal("2 / 50", Game.Text("RoundsText"));
        // The sum is the dollars earned above the 650 start and the 121 payout, plus the lives
        // lost, so it holds whichever way round one's bloons split between pops and leaks.
        Assert.Equal(6, (rm.moneyAmount - 650 - 121) + (60 - rm.livesValue));
        Assert.Equal("$" + rm.moneyAmount, Game.Text("MoneyText"));

        // Space starts round 2 by hand; with auto-start on, round 3 must begin without another
        // press, and isRoundEnded being false shows it is underway.
        Game.Do("press AutoStartOn", "key Space");
        for (int i = 0; i < 400 && rm.roundsNumber < 3; i++) Game.Do("wait 0.1");
        Assert.Equal(3, rm.roundsNumber);
        Assert.False(rm.isRoundEnded);
    }

    [Fact]
    public void ReleaseBloonsSendsPinksFromThePathStartThreeAndAHalfSecondsApart()
    {
        Easy.Start();
        Game.Do("press ReleaseBloons");
        Assert.Single(Easy.Bloons);
        Assert.Equal(bloon.Layer.pink, Easy.Bloons[0].currentLayer);
        // The second pink must appear between 3.4 s and 3.6 s after the first, and within 1.5 of
        // path point 0.
        Game.Do("wait 3.4");
        Assert.Single(Easy.Bloons);
        Game.Do("wait 0.2");
        Assert.Equal(2, Easy.Bloons.Length);
        Assert.Contains(Easy.Bloons, b => Vector2.Distance(b.transform.position, Scenes.EasyPath[0]) < 1.5f);
    }
}
