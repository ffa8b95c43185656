// The start: builds each scene in code as its Unity scene file would hold it, with plain
// inspector values, and registers it by build index. Scene 1 is in EasyLevel.cs, scene 3 in
// MediumLevel.cs.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Bloon prefabs are put on layer 8, and damage towers build their LayerMask from it.
    /// </summary>
    public const int BloonLayer = 8;

    /// <summary>
    /// Indices 0 to 3 are registered. Program boots scene 0, the home screen.
    /// </summary>
    public static void Register()
    {
        Player.RegisterScene(0, "Home", Home);
        Player.RegisterScene(1, "Easy", Easy);
        Player.RegisterScene(2, "Rules", Rules);
        Player.RegisterScene(3, "Medium", Medium);
    }

    static void Home()
    {
        Camera();
        Transform canvas = Canvas();
        Text(canvas, "Title", "Home", 0, 4);
        // The three level panels share one rect and start inactive. PanelActivation gets all
        // three, and each Play button uses its own SceneChanger with sceneId 1 or 3.
        GameObject easy = Panel(canvas, "EasyLevel", 0, 0, 6, 4, false);
        GameObject medium = Panel(canvas, "MediumLvl", 0, 0, 6, 4, false);
        GameObject hard = Panel(canvas, "HardLvl", 0, 0, 6, 4, false);
        PanelActivation panels = canvas.gameObject.AddComponent<PanelActivation>();
        panels.EasyLevel = easy;
        panels.MediumLvl = medium;
        panels.HardLvl = hard;
        SceneChanger playEasy = easy.AddComponent<SceneChanger>();
        playEasy.sceneId = 1;
        Button(easy.transform, "Play", 0, -1, playEasy.ChangeScene);
        SceneChanger playMedium = medium.AddComponent<SceneChanger>();
        playMedium.sceneId = 3;
        Button(medium.transform, "Play", 0, -1, playMedium.ChangeScene);
        SceneChanger menu = canvas.gameObject.AddComponent<SceneChanger>();
        Button(canvas, "Easy", -3, 3, panels.ActivateEasyLevel);
        Button(canvas, "Medium", 3, 3, panels.ActivateMediumLevel);
        Button(canvas, "Rules", -3, -4, menu.RulesScene);
        Button(canvas, "Quit", 3, -4, menu.QuitGame);
    }

    static void Rules()
    {
        Camera();
        Transform canvas = Canvas();
        Text(canvas, "RulesText", "Drag towers from the shop next to the path. Space starts a round. Bloons that reach the end cost lives.", 0, 2, 12, 3);
        SceneChanger back = canvas.gameObject.AddComponent<SceneChanger>();
        Button(canvas, "Back", 0, -4, back.BacktoHomeScreen);
    }

    // ---- helpers: what the editor does when an object, a UI element or a prefab is made ----

    static void Camera()
    {
        // MainCamera is the tag Camera.main looks up.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
    }

    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>A world object at (x, y), parented before any component is added (so prefab children stay assets).</summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        // Passing false to SetParent keeps the local values, so the position set next is relative
        // to the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    /// <summary>
    /// Unlike Obj, this sets the world position, so x and y are scene coordinates whatever the
    /// parent. That is why children repeat their parent's coordinates, as a panel's text does.
    /// Activation comes last, after the size is set.
    /// </summary>
    static GameObject Ui(Transform parent, string name, float x, float y, float w, float h, bool active = true)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        g.transform.position = new Vector3(x, y);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        g.SetActive(active);
        return g;
    }

    static GameObject Panel(Transform parent, string name, float x, float y, float w, float h, bool active = true)
    {
        GameObject g = Ui(parent, name, x, y, w, h, active);
        g.AddComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 0.8f);
        return g;
    }

    /// <summary>
    /// Texts default to 2 by 0.4 and ignore raycasts, so clicks reach the element beneath them.
    /// </summary>
    static TextMeshProUGUI Text(Transform parent, string name, string text, float x, float y, float w = 2, float h = 0.4f)
    {
        TextMeshProUGUI t = Ui(parent, name, x, y, w, h).AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    static Image Image(Transform parent, string name, float x, float y, float size = 0.4f)
    {
        return Ui(parent, name, x, y, size, size).AddComponent<Image>();
    }

    /// <summary>A button with its label, its OnClick list holding the given handler (if any).</summary>
    static Button Button(Transform parent, string name, float x, float y, UnityAction onClick = null, float w = 1.6f, float h = 0.5f)
    {
        // The label child is named name + "Label", shares the button's rect and shows the name.
        // That naming is what Commands.ShowUi relies on to print the label on the button's line
        // and skip it as a child.
        GameObject g = Ui(parent, name, x, y, w, h);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        Text(g.transform, name + "Label", name, x, y, w, h).raycastTarget = false;
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static HoverEvents Hover(GameObject g, UnityAction enter, UnityAction exit)
    {
        HoverEvents h = g.AddComponent<HoverEvents>();
        h.onEnter.AddListener(enter);
        h.onExit.AddListener(exit);
        return h;
    }

    static GameObject Sprite(string name, Transform parent, float x, float y, Color color, string sprite = null)
    {
        GameObject g = Obj(name, parent, x, y);
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        // The sprite is named after the sprite argument, or after the object when that argument is
        // null.
        r.sprite = new Sprite { name = sprite ?? name };
        r.color = color;
        return g;
    }

    /// <summary>
    /// Circles are solid by default, while Box colliders default to triggers.
    /// </summary>
    static void Circle(GameObject g, float radius, bool trigger = false)
    {
        CircleCollider2D c = g.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    static void Box(GameObject g, float w, float h, bool trigger = true)
    {
        BoxCollider2D b = g.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>A path of points and the InvalidPlacement strips that cover it.</summary>
    static Transform[] Path(Transform parent, Vector2[] points)
    {
        // Points become children of the path object. The strips are scene roots.
        Transform[] t = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++) t[i] = Obj("Point" + i, parent, points[i].x, points[i].y).transform;
        for (int i = 1; i < points.Length; i++)
        {
            Vector2 a = points[i - 1], b = points[i];
            GameObject strip = Obj("InvalidPlacement", null, (a.x + b.x) / 2, (a.y + b.y) / 2);
            strip.tag = "InvalidPlacement";
            // Each strip is centred on its stretch, 0.6 wider than the stretch in both directions.
            // For example, (-9, 3) to (-5, 3) gives a 4.6 by 0.6 box centred at (-7, 3).
            Box(strip, Mathf.Abs(a.x - b.x) + 0.6f, Mathf.Abs(a.y - b.y) + 0.6f);
        }
        return t;
    }

    static GameObject MapBounds(Transform canvas)
    {
        // The bounds span x -9 to 5 and y -5 to 5, which keeps them left of the shop column at x
        // 6.5 and beyond.
        GameObject bounds = Ui(canvas, "MapBounds", -2, 0, 14, 10);
        bounds.tag = "MapBounds";
        return bounds;
    }
}

/// <summary>What the scene's EventTrigger entries hold: handlers for the pointer entering and leaving.</summary>
public class HoverEvents : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Both events are created with the component, so Hover can add listeners right after
    /// AddComponent.
    /// </summary>
    public UnityEvent onEnter = new UnityEvent();
    public UnityEvent onExit = new UnityEvent();
    public void OnPointerEnter(PointerEventData eventData) => onEnter.Invoke();
    public void OnPointerExit(PointerEventData eventData) => onExit.Invoke();
}
