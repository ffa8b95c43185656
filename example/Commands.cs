// The start: turns typed commands into what the user does (keys, clicks, hovers, drags) and
// prints the screen.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each public entry turns one typed line into simulated player input, or into a printout of what
/// the screen holds; the private helpers below do the work.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Words are split on single spaces with empty entries dropped, so extra spacing between words
    /// is harmless. The first word picks the action. A missing argument (IndexOutOfRangeException),
    /// a bad number (FormatException) or an unknown key name (ArgumentException) is caught and
    /// reported, so one bad line does not end the input loop. Any other exception leaves Run.
    /// Debug.Flush runs after every handled line, including ones that failed to parse.
    /// </summary>
    public static void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with "#" return before anything is echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                case "wait": Player.Run(Number(w[1])); break;
                case "key":
                    // The key name is matched without regard to case, so "key space" and "key
                    // Space" give the same KeyCode.
                    KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                    Frame(() => Input.PressKey(key));
                    break;
                case "click": Click(Number(w[1]), Number(w[2]), 0); break;
                case "rclick": Click(Number(w[1]), Number(w[2]), 1); break;
                case "move": Frame(() => Input.mousePosition = new Vector2(Number(w[1]), Number(w[2]))); break;
                // The click goes straight to the named object's hierarchy with no raycast, so it
                // reaches the object even where another element would be hit first at that point.
                case "press": Ui(w[1], (g, data) =>
                    {
                        Input.PressMouseButton(0);
                        ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(g, data, (h, d) => h.OnPointerClick(d));
                    });
                    break;
                case "hover": Ui(w[1], (g, data) => ExecuteEvents.ExecuteHierarchy<IPointerEnterHandler>(g, data, (h, d) => h.OnPointerEnter(d))); break;
                case "leave": Ui(w[1], (g, data) =>
                    {
                        ExecuteEvents.ExecuteHierarchy<IPointerExitHandler>(g, data, (h, d) => h.OnPointerExit(d));
                        // After the exit event the mouse is moved to (0, 100), so it no longer
                        // rests on the object's centre.
                        Input.mousePosition = new Vector2(0, 100);
                    });
                    break;
                case "drag": Drag(w[1], new Vector2(Number(w[2]), Number(w[3]))); break;
                case "show": Show(); break;
                case "quit": Player.quit = true; break;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("cannot read '" + line.Trim() + "': " + e.Message);
        }
        Debug.Flush();
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same on every machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// The input is queued first and one frame is then run, so the input is available to that
    /// frame.
    /// </summary>
    static void Frame(Action input)
    {
        Player.Enqueue(input);
        Player.Frame();
    }

    /// <summary>
    /// Left and right clicks both move the mouse and press the button, but only button 0 with at
    /// least one raycast hit sends OnPointerClick, to the first result's hierarchy. A right click,
    /// or a left click on empty space, dispatches no click event.
    /// </summary>
    static void Click(float x, float y, int button) => Frame(() =>
    {
        Input.mousePosition = new Vector2(x, y);
        Input.PressMouseButton(button);
        var hits = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, hits);
        if (button == 0 && hits.Count > 0)
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(hits[0].gameObject, new PointerEventData(EventSystem.current) { position = Input.mousePosition }, (h, d) => h.OnPointerClick(d));
    });

    /// <summary>Points at the named object (the centre of its rect) and sends it an event.</summary>
    static void Ui(string name, Action<GameObject, PointerEventData> send)
    {
        // An unknown name is reported by Target and no frame is spent.
        GameObject g = Target(name);
        if (g == null) return;
        Frame(() =>
        {
            // The object's world position becomes the mouse position. Scenes.Ui places elements by
            // world position, so this is the same (x, y) the element was built at.
            Input.mousePosition = g.transform.position;
            send(g, new PointerEventData(EventSystem.current) { position = Input.mousePosition });
        });
    }

    static GameObject Target(string name)
    {
        GameObject g = Player.Find(name);
        if (g == null) Console.WriteLine("no active object named '" + name + "'");
        return g;
    }

    /// <summary>
    /// A drag takes three frames: begin at the object, drag to the target, end at the target. The
    /// start is read before any frame runs, so it is where the object stood when the command was
    /// read.
    /// </summary>
    static void Drag(string name, Vector2 to)
    {
        GameObject g = Target(name);
        if (g == null) return;
        Vector2 from = g.transform.position;
        Frame(() =>
        {
            Input.mousePosition = from;
            ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(g, new PointerEventData(EventSystem.current) { position = from }, (h, d) => h.OnBeginDrag(d));
        });
        Frame(() =>
        {
            Input.mousePosition = to;
            ExecuteEvents.ExecuteHierarchy<IDragHandler>(g, new PointerEventData(EventSystem.current) { position = to }, (h, d) => h.OnDrag(d));
        });
        // The last frame leaves the mouse where the previous frame put it, at the target.
        Frame(() => ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(g, new PointerEventData(EventSystem.current) { position = to }, (h, d) => h.OnEndDrag(d)));
    }

    /// <summary>Prints the screen: the scene, the active UI tree with its texts, then every sprite in the world.</summary>
    public static void Show()
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        Console.WriteLine($"== scene {scene.buildIndex} {scene.name}, time {Time.time:0.0} s, timeScale {Time.timeScale}");
        // The roots printed are RectTransforms whose parent is not a RectTransform, such as the
        // canvas, and each is walked down from there.
        foreach (RectTransform ui in UnityEngine.Object.FindObjectsOfType<RectTransform>().Where(t => !(t.parent is RectTransform))) ShowUi(ui.gameObject, 0);
        foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            Vector3 s = r.transform.localScale;
            // Scale is printed only when its x differs from 1.
            Console.WriteLine($"sprite {r.gameObject.name} [{r.sprite?.name}] at {r.transform.position} {r.color}" + (s.x != 1 ? $" scale {s.x:0.##}" : ""));
        }
    }

    /// <summary>
    /// A node is classified in a fixed order: button, TextMeshPro text, legacy Text, childless
    /// Image, otherwise panel. A Panel with children therefore prints as "panel", while a childless
    /// one prints as an image. A button's label is its first child named after it plus "Label", as
    /// Scenes.Button makes it. For example, the Pause button prints `Pause: button "Pause"`.
    /// </summary>
    static void ShowUi(GameObject g, int depth)
    {
        TMP_Text label = g.transform.childCount > 0 ? g.transform.GetChild(0).GetComponent<TMP_Text>() : null;
        // When the object has no Image, the lifted comparison `null < 1` is false, so no fill is
        // printed.
        string what = g.GetComponent<Button>() is Button b ? "button" + (label != null && label.name == g.name + "Label" ? $" \"{label.text}\"" : "") + (b.interactable ? "" : " (disabled)") + (g.GetComponent<Image>()?.fillAmount < 1 ? $" fill {g.GetComponent<Image>().fillAmount:0.00}" : "")
            : g.GetComponent<TMP_Text>() is TMP_Text t ? $"text \"{t.text.Replace("\n", " / ")}\" {t.color}"
            : g.GetComponent<Text>() is Text x ? $"text \"{x.text.Replace("\n", " / ")}\" {x.color}"
            : g.GetComponent<Image>() is Image i && g.transform.childCount == 0 ? $"image {i.color}" + (i.sprite != null ? $" [{i.sprite.name}]" : "") + (i.fillAmount < 1 ? $" fill {i.fillAmount:0.00}" : "")
            : "panel";
        Console.WriteLine(new string(' ', depth * 2) + g.name + ": " + what);
        for (int k = 0; k < g.transform.childCount; k++)
        {
            GameObject child = g.transform.GetChild(k).gameObject;
            // Inactive children and the button's own label are skipped, the label because its text
            // already appears on the button's line.
            if (child.activeSelf && child.name != g.name + "Label") ShowUi(child, depth + 1);
        }
    }
}
