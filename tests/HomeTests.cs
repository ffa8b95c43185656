/*
 * Boots the home scene (index 0) and checks the menu. The Easy and Medium buttons switch which
 * level panel shows, and Play loads scene 1 or 3 for the chosen level. Rules and Back move between
 * the Rules and Home scenes, and Quit sets Player.quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
    [Fact]
    public void MenuSwitchesPanelsLoadsLevelsAndRulesAndQuits()
    {
        Game.Boot(0);
        Game.Do("press Easy");
        Assert.NotNull(Game.Named("EasyLevel"));
        Assert.Null(Game.Named("MediumLvl"));
        Game.Do("press Medium");
        Assert.Null(Game.Named("EasyLevel"));
        Assert.NotNull(Game.Named("MediumLvl"));
        Game.Do("press Play", "wait 0.1");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

        Game.Boot(0);
        Game.Do("press Easy", "press Play", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Game.Boot(0);
        Game.Do("press Rules", "wait 0.1");
        Assert.Equal("Rules", SceneManager.GetActiveScene().name);
        Game.Do("press Back", "wait 0.1");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Game.Do("press Quit");
        Assert.True(Player.quit);
    }
}
