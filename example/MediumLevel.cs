// The start: scene 3, the medium level, as its Unity scene file would hold it.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Eight points lead from (-9, -3) to (5, 4), every stretch horizontal or vertical.
    /// </summary>
    public static readonly Vector2[] MediumPath =
    {
        new Vector2(-9, -3), new Vector2(-6, -3), new Vector2(-6, 3), new Vector2(-2, 3),
        new Vector2(-2, -2), new Vector2(2, -2), new Vector2(2, 4), new Vector2(5, 4),
    };

    /// <summary>
    /// Scene 3 follows the same build as Easy but with the Medium classes. It has no MOAB prefab
    /// and one shop tower. Pausing goes through SceneChanger buttons on the round panel rather than
    /// a pause screen. Stats runs before the shop reads resources.moneyText, as in Easy.
    /// </summary>
    static void Medium()
    {
        Camera();
        Transform canvas = Canvas();
        GameObject bounds = MapBounds(canvas);

        GameObject pathObject = Obj("Path");
        PathContainerMedium path = pathObject.AddComponent<PathContainerMedium>();
        path.allPoints = Path(pathObject.transform, MediumPath);
        GameObject bloonPrefab = BloonPrefab<BloonsMedium>("Bloon", 0.25f);
        GameObject dartMonkey = DartMonkeyMediumPrefab();

        GameObject manager = Obj("GameManagerMedium");
        manager.tag = "GameManagerMedium";
        ResourcesMediumManagement resources = manager.AddComponent<ResourcesMediumManagement>();
        SendMediumManager send = manager.AddComponent<SendMediumManager>();
        manager.AddComponent<AudioSource>();
        SceneChanger sceneChanger = manager.AddComponent<SceneChanger>();
        // The field names must match SendMediumManager's fields exactly. No moabPrefab is set
        // here.
        Set(send, "allRounds", MediumRounds());
        Set(send, "bloonPrefab", bloonPrefab);
        Set(send, "startTransform", path.allPoints[0]);
        Stats(canvas, resources, bloonPrefab, bloonPrefab.GetComponent<BloonsMedium>());
        // bloonsInRound starts as an empty list rather than being left unset.
        resources.bloonsInRound = new List<BloonsMedium>();

        GameObject upgradePanel = Panel(canvas, "UpgradePanel", 7.75f, -1.5f, 4.5f, 6, false);
        GameObject shopInfo = Panel(canvas, "ShopInfoPanel", 7.75f, 1.5f, 4.5f, 1.2f);
        TextMeshProUGUI shopInfoText = Text(shopInfo.transform, "ShopInfoText", "", 7.75f, 1.5f, 4.5f, 1.2f);
        // The shop is built inline because it uses TowerDraggingMedium and TowerHoveringMedium.
        // Its hover info gets a name and description but no price, and the name is given here
        // because the prefab does not set one.
        GameObject shop = Ui(canvas, "DartMonkeyShop", 6.5f, 2.8f, 0.8f, 0.8f);
        shop.AddComponent<Image>().sprite = dartMonkey.GetComponent<SpriteRenderer>().sprite;
        TowerDraggingMedium drag = shop.AddComponent<TowerDraggingMedium>();
        drag.towerPrefab = dartMonkey;
        drag.resourceManagementScript = resources;
        drag.upgradePanel = upgradePanel;
        drag.moneyText = resources.moneyText;
        drag.smokeplacement = shop.AddComponent<ParticleSystem>();
        drag.mapBounds = (RectTransform)bounds.transform;
        TowerHoveringMedium info = shop.AddComponent<TowerHoveringMedium>();
        info.towerName = "Dart Monkey";
        info.towerDescription = "Throws a dart at the nearest bloon.";
        info.infoPanel = shopInfo;
        info.infoText = shopInfoText;

        // The round panel's six buttons form three rows of two, at x 6.75 and 8.75.
        GameObject roundPanel = Panel(canvas, "RoundPanel", 7.75f, -1.5f, 4.5f, 6);
        Button(roundPanel.transform, "StartRound", 6.75f, 1, send.StartRound);
        Button(roundPanel.transform, "ReleaseBloons", 8.75f, 1, () => resources.ReleaseBloons(3));
        Button(roundPanel.transform, "Pause", 6.75f, 0, sceneChanger.PauseGame);
        Button(roundPanel.transform, "Resume", 8.75f, 0, sceneChanger.ResumeGame);
        Button(roundPanel.transform, "Restart", 6.75f, -1, sceneChanger.RestartGame);
        Button(roundPanel.transform, "Home", 8.75f, -1, sceneChanger.BacktoHomeScreen);

        UpgradesMediumManager um = Obj("UpgradesMediumManager").AddComponent<UpgradesMediumManager>();
        // UpgradePanel wires this manager by the same field and method names it uses for
        // UpgradeManager.
        UpgradePanel(upgradePanel.transform, um);
        Obj("TowerMediumManager").AddComponent<TowerMediumManager>();
        ClickingOutsideMedium outside = Obj("ClickingOutsideMedium").AddComponent<ClickingOutsideMedium>();
        outside.upgradePanel = upgradePanel;
        outside.roundUIPanel = roundPanel;

        // The tower at (-3, 0.5) lies 1 from the stretch at x -2, inside its 1.5 radius. The
        // returned component is not kept.
        DamageTower<TowerDamageMedium>(new Vector2(-3, 0.5f), MediumProjectile("TowerDamageShot", 0.1f));
    }

    /// <summary>
    /// Unlike ProjectilePrefab, these have no Rigidbody2D and no speed value, only a trigger circle
    /// and DartProjectilesMedium.
    /// </summary>
    static GameObject MediumProjectile(string name, float radius)
    {
        GameObject g = Player.CreatePrefab(name);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        Circle(g, radius, true);
        g.AddComponent<DartProjectilesMedium>();
        return g;
    }

    static GameObject DartMonkeyMediumPrefab()
    {
        GameObject g = TowerBody("DartMonkey", Color.white);
        Transform shootPoint = Obj("ShootPoint", g.transform, 0, 0.4f).transform;
        GameObject circle = Sprite("RangeIndicator", g.transform, 0, 0, new Color(1, 1, 1, 0.25f), "Circle");
        RangeMediumIndicator range = circle.AddComponent<RangeMediumIndicator>();
        // The super monkey button and cooldown text are children of the tower prefab, 0.7 and 1.1
        // below it. In Easy they are on the canvas.
        Button superMonkey = Button(g.transform, "SuperMonkeyButton", 0, -0.7f, null, 1.2f, 0.3f);
        Text cooldown = Ui(g.transform, "CooldownText", 0, -1.1f, 1.2f, 0.3f).AddComponent<Text>();
        // The cooldown text lets pointer raycasts pass through it.
        cooldown.raycastTarget = false;
        DartMonkeyMedium d = g.AddComponent<DartMonkeyMedium>();
        d.towerSprite = g.GetComponent<SpriteRenderer>().sprite;
        d.baseCost = 200;
        d.rangeIndicator = range;
        d.shootPoint = shootPoint;
        d.superMonkeyButton = superMonkey;
        d.cooldownText = cooldown;
        d.projectilePrefab = MediumProjectile("Dart", 0.1f);
        d.spikeOPultPrefab = MediumProjectile("SpikeOPult", 0.2f);
        d.juggernautPrefab = MediumProjectile("Juggernaut", 0.3f);
        return g;
    }

    /// <summary>
    /// This builds a grouping like G, minus the camo flag.
    /// </summary>
    static RoundSendObjectMedium.BloonSendGrouping M(BloonsMedium.Layer layer, int count, float gap, float startDelay = 1) =>
        new RoundSendObjectMedium.BloonSendGrouping { layer = layer, amountOfBloons = count, delayBetweenBloons = gap, startDelay = startDelay };

    /// <summary>Sixty-five rounds: plain bloons, then black and white; later rounds grow, with zebra from
    /// round 16, rainbow from 20 and ceramic from 24.</summary>
    public static RoundSendObjectMedium[] MediumRounds()
    {
        var rounds = new List<RoundSendObjectMedium.BloonSendGrouping[]>
        {
            new[] { M(BloonsMedium.Layer.red, 5, 0.8f), M(BloonsMedium.Layer.blue, 3, 0.8f) },
            new[] { M(BloonsMedium.Layer.black, 2, 1.5f), M(BloonsMedium.Layer.white, 2, 1.5f) },
        };
        for (int r = 3; r <= 65; r++)
        {
            var groups = new List<RoundSendObjectMedium.BloonSendGrouping> { M((BloonsMedium.Layer)System.Math.Min(4, (r - 1) / 3), 3 + r, 0.8f) };
            if (r >= 10) groups.Add(M(r % 2 == 0 ? BloonsMedium.Layer.black : BloonsMedium.Layer.white, r / 5, 1f));
            if (r >= 16) groups.Add(M(BloonsMedium.Layer.zebra, r / 8, 1f));
            if (r >= 20) groups.Add(M(BloonsMedium.Layer.rainbow, r / 10, 1.5f));
            if (r >= 24) groups.Add(M(BloonsMedium.Layer.ceramic, r / 12, 2f));
            rounds.Add(groups.ToArray());
        }
        // The list index is the round number minus one.
        return rounds.ConvertAll(g =>
        {
            RoundSendObjectMedium round = ScriptableObject.CreateInstance<RoundSendObjectMedium>();
            round.bloonGroups = g;
            return round;
        }).ToArray();
    }
}
