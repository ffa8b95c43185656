// The start: scene 1, the easy level, as its Unity scene file would hold it.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The points run from (-9, 3) to (3, -5) in straight horizontal or vertical steps, so each
    /// stretch's InvalidPlacement strip made by Path is a plain box. The first point becomes the
    /// send manager's startTransform.
    /// </summary>
    public static readonly Vector2[] EasyPath =
    {
        new Vector2(-9, 3), new Vector2(-5, 3), new Vector2(-5, -3), new Vector2(0, -3),
        new Vector2(0, 3), new Vector2(3, 3), new Vector2(3, -5),
    };

    /// <summary>
    /// Scene 1 is built in dependency order. Prefabs exist before manager fields point at them, and
    /// Stats assigns resources.moneyText before the Shop calls copy it into each TowerDragging.
    /// Moving Stats below the Shop calls would hand the drag scripts an unset money text.
    /// </summary>
    static void Easy()
    {
        Camera();
        Transform canvas = Canvas();
        GameObject bounds = MapBounds(canvas);

        // The path, its InvalidPlacement strips, and the prefabs of bloons, projectiles and towers.
        GameObject pathObject = Obj("Path");
        PathContainer path = pathObject.AddComponent<PathContainer>();
        path.allPoints = Path(pathObject.transform, EasyPath);
        GameObject bloonPrefab = BloonPrefab<bloon>("Bloon", 0.25f);
        GameObject moabPrefab = Moab(bloonPrefab);
        GameObject dartMonkey = DartMonkeyPrefab();
        GameObject tackShooter = TackShooterPrefab();

        // The game manager.
        GameObject manager = Obj("GameManager");
        manager.tag = "GameManager";
        ResourceManagement resources = manager.AddComponent<ResourceManagement>();
        SendManager send = manager.AddComponent<SendManager>();
        manager.AddComponent<AudioSource>();
        PauseHandeler pause = manager.AddComponent<PauseHandeler>();
        manager.AddComponent<TowerManager>();
        SceneChanger sceneChanger = manager.AddComponent<SceneChanger>();
        // Set writes fields by reflection, so these strings must match SendManager's field names
        // exactly. If GetField finds no such field, SetValue is called on null and throws.
        Set(send, "allRounds", EasyRounds());
        Set(send, "bloonPrefab", bloonPrefab);
        Set(send, "moabPrefab", moabPrefab);
        // The bloons' start is the first path point, (-9, 3).
        Set(send, "startTransform", path.allPoints[0]);

        // Stats, shop and round panel.
        Stats(canvas, resources, bloonPrefab, bloonPrefab.GetComponent<bloon>());
        // The upgrade panel and the round panel cover the same rect, (7.75, -1.5) sized 4.5 by 6.
        // The upgrade panel starts inactive and the round panel active, and ClickOutsideToHide is
        // later handed both.
        GameObject upgradePanel = Panel(canvas, "UpgradePanel", 7.75f, -1.5f, 4.5f, 6, false);
        GameObject shopInfo = Panel(canvas, "ShopInfoPanel", 7.75f, 1.5f, 4.5f, 1.2f);
        // The info text fills its whole panel.
        TextMeshProUGUI shopInfoText = Text(shopInfo.transform, "ShopInfoText", "", 7.75f, 1.5f, 4.5f, 1.2f);
        // The prices passed here, 200 and 280, match the baseCost values set in DartMonkeyPrefab
        // and TackShooterPrefab.
        Shop(canvas, "DartMonkeyShop", 6.5f, 2.8f, dartMonkey, 200, "Throws a dart at the nearest bloon.", shopInfo, shopInfoText, resources, upgradePanel, bounds);
        Shop(canvas, "TackShooterShop", 7.5f, 2.8f, tackShooter, 280, "Shoots tacks in eight directions.", shopInfo, shopInfoText, resources, upgradePanel, bounds);

        GameObject roundPanel = Panel(canvas, "RoundPanel", 7.75f, -1.5f, 4.5f, 6);
        // The round buttons sit in two columns, x 6.75 and 8.75, on rows y 1, 0 and -1.
        Button(roundPanel.transform, "StartRound", 6.75f, 1, send.StartRound);
        Button(roundPanel.transform, "Pause", 8.75f, 1, pause.Pause);
        Button(roundPanel.transform, "AutoStartOn", 6.75f, 0, () => pause.SetAutoStart(true));
        Button(roundPanel.transform, "AutoStartOff", 8.75f, 0, () => pause.SetAutoStart(false));
        Button(roundPanel.transform, "ReleaseBloons", 6.75f, -1, () => resources.ReleaseBloons(3));

        // Upgrade panel and its manager.
        GameObject upgrades = Obj("UpgradeManager");
        UpgradeManager um = upgrades.AddComponent<UpgradeManager>();
        UpgradePanel(upgradePanel.transform, um);
        // SuperMonkey has no listener and starts inactive. The manager receives the button itself.
        Button superMonkey = Button(canvas, "SuperMonkey", 6.5f, -4.7f);
        superMonkey.gameObject.SetActive(false);
        um.superMonkeyButton = superMonkey;
        // BladeMaelstrom also gets no listener. Its Image is handed over as the fill image, so
        // Show prints its fill whenever fillAmount drops below 1.
        um.bladeMaelstromButton = Button(canvas, "BladeMaelstrom", 8.5f, -4.7f, null);
        um.bladeMaelstromFillImage = um.bladeMaelstromButton.GetComponent<Image>();
        // The cooldown text sits 0.5 above the BladeMaelstrom button.
        um.cooldownText = Text(canvas, "CooldownText", "", 8.5f, -4.2f);
        ClickOutsideToHide outside = Obj("ClickOutsideToHide").AddComponent<ClickOutsideToHide>();
        outside.upgradePanel = upgradePanel;
        outside.roundUIPanel = roundPanel;

        // Pause screen and death panel.
        GameObject pauseScreen = Panel(canvas, "PauseScreen", -2, 0, 6, 5, false);
        Text(pauseScreen.transform, "PausedText", "Paused", -2, 2);
        Button(pauseScreen.transform, "Resume", -2, 1, pause.Pause);
        Button(pauseScreen.transform, "MainMenu", -2, 0.3f, pause.MainMenu);
        Button(pauseScreen.transform, "Restart", -2, -0.4f, sceneChanger.RestartGame);
        Button(pauseScreen.transform, "Home", -2, -1.1f, sceneChanger.BacktoHomeScreen);
        Button(pauseScreen.transform, "Quit", -2, -1.8f, sceneChanger.QuitGame);
        pause.pauseScreen = pauseScreen;
        // Panel is called without the active flag here, so the death panel is active as built.
        // ResourceManagement receives it below.
        GameObject deathPanel = Panel(canvas, "DeathPanel", -2, 0, 6, 5);
        Text(deathPanel.transform, "GameOverText", "Game Over", -2, 2);
        Button(deathPanel.transform, "Restart", -2, 0.5f, sceneChanger.RestartGame);
        Button(deathPanel.transform, "Home", -2, -0.2f, sceneChanger.BacktoHomeScreen);
        Button(deathPanel.transform, "Quit", -2, -0.9f, sceneChanger.QuitGame);
        resources.deathPanel = deathPanel;

        // A plain shooting tower standing by the path's last stretch.
        resources.towerDamageScript = DamageTower<TowerDamage>(new Vector2(4.3f, -1), ProjectilePrefab("TowerDamageShot", 0.1f));

        // A placement area with its hover panel.
        GameObject area = Sprite("PlacementArea", null, -7, -3, new Color(0, 0.5f, 0, 0.3f));
        Box(area, 3, 2);
        TowerPlacement placement = area.AddComponent<TowerPlacement>();
        placement.panelType = Panel(canvas, "PlacementPanel", -7, -1.5f, 3, 0.6f);
        Text(placement.panelType.transform, "PlacementText", "Towers can go here", -7, -1.5f, 3, 0.6f);
    }

    /// <summary>
    /// This builds a 0.8 by 0.8 shop icon that shows the prefab's sprite. A TowerDragging on it
    /// receives the prefab, resources, upgrade panel, money text and map bounds. A TowerHoverInfo
    /// receives the name, price and description. The tower name is read from the prefab's Tower
    /// component, so the prefab needs one or this call throws.
    /// </summary>
    static void Shop(Transform canvas, string name, float x, float y, GameObject prefab, int price, string description,
        GameObject infoPanel, TextMeshProUGUI infoText, ResourceManagement resources, GameObject upgradePanel, GameObject bounds)
    {
        GameObject g = Ui(canvas, name, x, y, 0.8f, 0.8f);
        g.AddComponent<Image>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        TowerDragging drag = g.AddComponent<TowerDragging>();
        drag.towerPrefab = prefab;
        drag.resourceManagementScript = resources;
        drag.upgradePanel = upgradePanel;
        drag.moneyText = resources.moneyText;
        // The ParticleSystem handed over as smokeplacement is added to the shop icon itself.
        drag.smokeplacement = g.AddComponent<ParticleSystem>();
        drag.mapBounds = (RectTransform)bounds.transform;
        TowerHoverInfo info = g.AddComponent<TowerHoverInfo>();
        info.towerName = prefab.GetComponent<Tower>().towerName;
        info.towerPrice = price;
        info.towerDescription = description;
        info.infoPanel = infoPanel;
        info.infoText = infoText;
    }

    /// <summary>The upgrade panel's contents, wired into an UpgradeManager or UpgradesMediumManager (their fields share names).</summary>
    static void UpgradePanel(Transform p, MonoBehaviour um)
    {
        dynamic m = um;
        Set(um, "towerNameText", Text(p, "TowerName", "", 7.75f, 1.2f));
        Set(um, "towerImage", Image(p, "TowerImage", 6.2f, 1.2f));
        Set(um, "popsText", Text(p, "Pops", "", 9.2f, 1.2f, 0.8f));
        Set(um, "moneyText", Text(p, "UpgradeMoneyText", "", 7.75f, 0.8f));
        for (int k = 1; k <= 2; k++)
        {
            float x = k == 1 ? 6.75f : 8.75f;
            // The loop variable k is a single variable shared by every iteration. Without this
            // per-iteration copy, the lambdas would all see k as 3 once the loop ends and would
            // call the Path2 methods.
            int path = k;
            Button buy = Button(p, $"Path{k}Buy", x, 0, () => { if (path == 1) m.UpgradePath1(); else m.UpgradePath2(); }, 1.9f, 1.4f);
            Hover(buy.gameObject, () => { if (path == 1) m.ShowUpgradeDescriptionPath1(); else m.ShowUpgradeDescriptionPath2(); },
                () => { if (path == 1) m.HideUpgradeDescriptionPath1(); else m.HideUpgradeDescriptionPath2(); });
            Set(um, $"path{k}UpgradeName", Text(buy.transform, $"Path{k}Name", "", x, 0.4f, 1.9f));
            Set(um, $"path{k}UpgradePrice", Text(buy.transform, $"Path{k}Price", "", x, 0.1f, 1.9f));
            Set(um, $"path{k}BuyText", Text(buy.transform, $"Path{k}BuyText", "", x, -0.2f, 1.9f));
            Image icon = Image(buy.transform, $"Path{k}Image", x, -0.5f);
            // The icon lies on top of the buy button. Turning off its raycast target lets pointer
            // hits reach the button underneath.
            icon.raycastTarget = false;
            Set(um, $"path{k}UpgradeImage", icon);
            GameObject[] levels = new GameObject[4];
            // The four level markers are 0.3 squares spaced 0.4 apart starting 0.6 left of the
            // column. For path 1 they sit at x 6.15, 6.55, 6.95 and 7.35.
            for (int i = 0; i < 4; i++) levels[i] = Image(p, $"Path{k}Level{i + 1}", x - 0.6f + i * 0.4f, -1, 0.3f).gameObject;
            Set(um, $"path{k}Levels", levels);
            // The upgrade description panel and the bought-description text share the same spot, y
            // -3.5 in the column.
            GameObject descPanel = Panel(p, $"UpgradePanelPath{k}", x, -3.5f, 1.9f, 1);
            Set(um, $"upgradePanelPath{k}", descPanel);
            Set(um, $"upgradeTextPath{k}", Text(descPanel.transform, $"UpgradeTextPath{k}", "", x, -3.5f, 1.9f, 1));
            // The bought description's text sits on its panel, which the managers show and hide.
            TMP_Text bought = Text(p, $"BoughtPanelPath{k}", "", x, -3.5f, 1.9f, 1);
            Set(um, $"boughtPanelPath{k}", bought.gameObject);
            Set(um, $"boughtTextPath{k}", bought);
            // Hovering the current-upgrade image shows the bought description. Its text sits 0.5
            // below, at y -2.1.
            Image current = Image(p, $"CurrentUpgradeImagePath{k}", x, -1.6f);
            Hover(current.gameObject, () => { if (path == 1) m.ShowBoughtDescriptionPath1(); else m.ShowBoughtDescriptionPath2(); },
                () => { if (path == 1) m.HideBoughtDescriptionPath1(); else m.HideBoughtDescriptionPath2(); });
            Set(um, $"currentUpgradeImagePath{k}", current);
            Set(um, $"currentUpgradeTextPath{k}", Text(p, $"CurrentUpgradeTextPath{k}", "", x, -2.1f));
        }
        // The sell button gets no listener here; only the button is handed to the manager.
        Set(um, "sellButton", Button(p, "Sell", 7.75f, -2.7f));
    }

    /// <summary>The money, lives and round texts and the inspector values of a ResourceManagement or ResourcesMediumManagement.</summary>
    static void Stats(Transform canvas, MonoBehaviour manager, GameObject bloonPrefab, MonoBehaviour bloonScript)
    {
        dynamic resources = manager;
        resources.roundsText = Text(canvas, "RoundsText", "", 7.75f, 4.6f);
        resources.moneyText = Text(canvas, "MoneyText", "", 7.75f, 4.2f);
        resources.livesText = Text(canvas, "LivesText", "", 7.75f, 3.8f);
        resources.nomoneyTxt = Text(canvas, "NoMoneyText", "Not enough money!", 7.75f, 3.4f);
        resources.nomoneyTxt.gameObject.SetActive(false);
        resources.waitTime = 2;
        Set(manager, "bloonScript", bloonScript);
        resources.bloonPrefabs = new[] { bloonPrefab };
        resources.roundsNumber = 1;
        resources.isRoundEnded = true;
    }

    /// <summary>A bloon prefab (tag Bloon, on the bloon layer) with its bloon or BloonsMedium script.</summary>
    static GameObject BloonPrefab<T>(string name, float radius) where T : MonoBehaviour
    {
        GameObject g = Player.CreatePrefab(name);
        g.tag = "Bloon";
        // BloonLayer is 8, the bit that DamageTower's mask 1 << 8 = 256 selects.
        g.layer = BloonLayer;
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        // The bloon's circle is solid, not a trigger, so a projectile's trigger circle can overlap
        // it.
        Circle(g, radius);
        dynamic b = g.AddComponent<T>();
        b.bloonSpeeds = new[] { 2f, 2.8f, 3.6f, 6.4f, 7f, 3.6f, 4f, 2f, 3.6f, 4.4f, 5f };
        b.sprites = new[] { new Sprite { name = "Bloon" }, new Sprite { name = "Lead" }, new Sprite { name = "Zebra" }, new Sprite { name = "Rainbow" }, new Sprite { name = "Ceramic" } };
        return g;
    }

    /// <summary>
    /// The MOAB is a bloon prefab with a 0.6 radius plus a BigBloonBehaviour. That behaviour points
    /// at the plain bloon prefab, with layerHealth 20, bloonsInside 4 and speed 1.
    /// </summary>
    static GameObject Moab(GameObject bloonPrefab)
    {
        GameObject g = BloonPrefab<bloon>("MOAB", 0.6f);
        BigBloonBehaviour big = g.AddComponent<BigBloonBehaviour>();
        big.bloonObject = bloonPrefab;
        big.layerHealth = 20;
        big.bloonsInside = 4;
        big.speed = 1;
        return g;
    }

    /// <summary>A projectile prefab: sprite, rigidbody, trigger circle and Projectile.</summary>
    static GameObject ProjectilePrefab(string name, float radius, float speed = 100)
    {
        GameObject g = Player.CreatePrefab(name);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        g.AddComponent<Rigidbody2D>();
        Circle(g, radius, true);
        g.AddComponent<Projectile>().speed = speed;
        return g;
    }

    /// <summary>
    /// Every tower body is tagged Tower and has a solid 0.4 circle, with its sprite named after the
    /// tower.
    /// </summary>
    static GameObject TowerBody(string name, Color color)
    {
        GameObject g = Player.CreatePrefab(name);
        g.tag = "Tower";
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite { name = name };
        r.color = color;
        Circle(g, 0.4f);
        return g;
    }

    static RangeIndicator Range(GameObject tower)
    {
        // The indicator is a child at the tower's centre, a translucent white sprite named
        // "Circle".
        GameObject circle = Sprite("RangeIndicator", tower.transform, 0, 0, new Color(1, 1, 1, 0.25f), "Circle");
        return circle.AddComponent<RangeIndicator>();
    }

    static GameObject DartMonkeyPrefab()
    {
        GameObject g = TowerBody("DartMonkey", Color.white);
        // A 0.4 offset puts the shoot point on the top edge of the 0.4-radius body.
        Transform shootPoint = Obj("ShootPoint", g.transform, 0, 0.4f).transform;
        RangeIndicator range = Range(g);
        DartMonkey d = g.AddComponent<DartMonkey>();
        d.towerName = "Dart Monkey";
        d.towerSprite = g.GetComponent<SpriteRenderer>().sprite;
        d.baseCost = 200;
        d.rangeIndicator = range;
        d.shootPoint = shootPoint;
        d.projectilePrefab = ProjectilePrefab("Dart", 0.1f);
        d.spikeOPultPrefab = ProjectilePrefab("SpikeOPult", 0.2f);
        d.juggernautPrefab = ProjectilePrefab("Juggernaut", 0.3f);
        return g;
    }

    /// <summary>
    /// The eight shoot points lie on a 0.3 circle, 45 degrees apart. Each is rotated by i·45 − 90
    /// so its local up axis points outward. For example, i = 0 sits at (0.3, 0) and, turned by −90
    /// degrees, faces +x. i = 2 sits at (0, 0.3) with no turn and faces +y.
    /// </summary>
    static GameObject TackShooterPrefab()
    {
        GameObject g = TowerBody("TackShooter", Color.white);
        Transform[] points = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            float a = i * 45 * Mathf.Deg2Rad;
            points[i] = Obj("ShootPoint" + i, g.transform, 0.3f * (float)System.Math.Cos(a), 0.3f * (float)System.Math.Sin(a)).transform;
            points[i].localRotation = Quaternion.Euler(0, 0, i * 45 - 90);
        }
        RangeIndicator range = Range(g);
        TackShooter t = g.AddComponent<TackShooter>();
        t.towerName = "Tack Shooter";
        t.towerSprite = g.GetComponent<SpriteRenderer>().sprite;
        t.baseCost = 280;
        t.rangeIndicator = range;
        t.shootPoints = points;
        t.tackPrefab = ProjectilePrefab("Tack", 0.08f, 10);
        t.bladePrefab = ProjectilePrefab("Blade", 0.1f, 10);
        t.fireRingPrefab = ProjectilePrefab("FireRing", 0.15f, 10);
        return g;
    }

    /// <summary>A TowerDamage or TowerDamageMedium tower with its fire point, aiming at the bloon layer.</summary>
    static T DamageTower<T>(Vector2 at, GameObject projectile) where T : MonoBehaviour
    {
        GameObject g = Sprite(typeof(T).Name, null, at.x, at.y, Color.gray);
        Transform firePoint = Obj("FirePoint", g.transform).transform;
        T tower = g.AddComponent<T>();
        dynamic d = tower;
        d.damage = 1;
        d.projectilePrefab = projectile;
        d.firePoint = firePoint;
        d.detectionRadius = 1.5f;
        d.attackSpeed = 1f;
        d.bloonLayer = (LayerMask)(1 << BloonLayer);
        return tower;
    }

    /// <summary>
    /// Groups default to a start delay of 1 and no camo.
    /// </summary>
    static RoundSendObject.BloonSendGrouping G(bloon.Layer layer, int count, float gap, float startDelay = 1, bool camo = false) =>
        new RoundSendObject.BloonSendGrouping { layer = layer, amountOfBloons = count, delayBetweenBloons = gap, startDelay = startDelay, isCamo = camo };

    /// <summary>Fifty rounds, growing: plain bloons first, camo groups every fourth round from round 4,
    /// black and white from round 8, zebra from 14, rainbow from 18, ceramic from 22, MOABs from 26.</summary>
    public static RoundSendObject[] EasyRounds()
    {
        var rounds = new List<RoundSendObject.BloonSendGrouping[]>();
        for (int r = 1; r <= 50; r++)
        {
            // Main-group example: round 1 gives layer value 0 with 6 bloons. Round 4 gives layer 1
            // with 12. From round 13 on the layer stays capped at 4, and round 26 sends 56 bloons.
            var groups = new List<RoundSendObject.BloonSendGrouping> { G((bloon.Layer)System.Math.Min(4, (r - 1) / 3), 4 + 2 * r, 0.6f) };
            // Camo example: round 4 adds 3 camo bloons of layer value 0, and round 48 adds them at
            // layer 4.
            if (r % 4 == 0) groups.Add(G((bloon.Layer)System.Math.Min(4, r / 8), 3, 0.8f, 1, true));
            if (r >= 8) groups.Add(G(r % 2 == 0 ? bloon.Layer.black : bloon.Layer.white, r / 4, 0.8f));
            if (r >= 14) groups.Add(G(bloon.Layer.zebra, r / 7, 1f));
            if (r >= 18) groups.Add(G(bloon.Layer.rainbow, r / 9, 1f));
            if (r >= 22) groups.Add(G(bloon.Layer.ceramic, r / 11, 1.5f));
            // MOAB groups come only on even rounds from 26. Round 26 sends (26 − 22) / 4 = 1 and
            // round 50 sends 7, each 4 apart after a 2 start delay.
            if (r >= 26 && r % 2 == 0) groups.Add(G(bloon.Layer.moab, (r - 22) / 4, 4f, 2));
            rounds.Add(groups.ToArray());
        }
        // Each round's groups are wrapped in a new RoundSendObject, with index 0 holding round 1.
        return rounds.ConvertAll(g =>
        {
            RoundSendObject round = ScriptableObject.CreateInstance<RoundSendObject>();
            round.bloonGroups = g;
            return round;
        }).ToArray();
    }
}
