/*
 * Builds the text snapshot printed after each command. Show walks each active child of UIManager's
 * transform with Node, which prints buttons, bars, sliders, texts and rows of cells under
 * slash-separated paths. When a GameManager has both fighters, it then prints their positions and
 * hp, the non-empty texts under the UI pool and the camera position. Last come a stopped-time mark
 * and the entries added to Recorder's sound, ad and error lists since the previous call. The three
 * counters are the only state kept between calls.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a player would see: the open dialogs with their texts, buttons and sliders, the fighters
/// and the camera, and what was heard, shown or opened since the last look.
/// </summary>
public static class ScreenPrinter
{
    /// <summary>
    /// How many entries of each Recorder list were already printed; they only grow, so each entry
    /// is printed once.
    /// </summary>
    private static int sounds, ads, errors;

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        UIManager ui = UIManager.Instance;
        if (ui != null)
        {
            for (int i = 0; i < ui.transform.childCount; i++)
            {
                GameObject dialog = ui.transform.GetChild(i).gameObject;
                // A dialog's name starts its path; inactive dialogs are skipped.
                if (dialog.activeInHierarchy) Node(sb, dialog, dialog.name, 0);
            }
        }
        GameManager game = Object.FindObjectOfType<GameManager>();
        // Fighters, hit texts and camera are printed only when both fighters exist, so the menu
        // screens show dialogs alone.
        if (game != null && game.GetPlayer() != null && game.GetEnemy() != null)
        {
            Fighter(sb, "player", game.GetPlayer());
            Fighter(sb, "enemy", game.GetEnemy());
            if (game.GetUIPool() != null)
            {
                foreach (string hit in game.GetUIPool().gameObject.GetComponentsInChildrenText().Where(t => !string.IsNullOrEmpty(t))) sb.AppendLine("hit text: " + hit);
            }
            Camera camera = Camera.main;
            if (camera != null) sb.AppendLine("camera " + Point(camera.transform.position));
        }
        // Only a time scale of exactly 0 counts as stopped.
        if (Time.timeScale == 0) sb.AppendLine("(time stopped)");
        New(sb, "sound", Recorder.Sounds, ref sounds);
        New(sb, "ad", Recorder.Ads, ref ads);
        New(sb, "error", Recorder.Errors, ref errors);
        return sb.ToString();
    }

    private static void New(StringBuilder sb, string label, List<string> list, ref int seen)
    {
        // Only the first line of each entry is printed; an error holding a full exception text
        // with a stack trace shows just its message line.
        for (; seen < list.Count; seen++) sb.AppendLine(label + ": " + list[seen].Split('\n')[0]);
    }

    /// <summary>
    /// One decimal and x, y only: (-12, -6, 0) prints as "(-12.0, -6.0)".
    /// </summary>
    private static string Point(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.y);

    private static void Fighter(StringBuilder sb, string label, GameObject go)
    {
        Unit unit = go.GetComponent<Unit>();
        // The hp part is left out when the object has no Unit.
        string hp = unit == null ? "" : " hp " + unit.GetHp();
        sb.AppendLine(label + " " + Point(go.transform.position) + hp);
    }

    /// <summary>
    /// Children come in transform order, and inactive ones are skipped; every walk in this class
    /// goes through here.
    /// </summary>
    private static IEnumerable<Transform> Children(GameObject go) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i)).Where(t => t.gameObject.activeInHierarchy);

    /// <summary>
    /// Joins the object's own text and its active descendants' texts, depth first, dropping null
    /// and empty ones.
    /// </summary>
    private static string Texts(GameObject go) =>
        string.Join(" ", go.GetComponentsInChildrenText().Where(t => !string.IsNullOrEmpty(t)));

    /// <summary>The marker icons shown on a button, by name.</summary>
    private static string Marks(GameObject go) =>
        string.Join(" ", Children(go).Where(c => c.gameObject.name.StartsWith("ico") && c.GetComponent<Image>() != null)
            .Select(c => "(" + c.gameObject.name + ")"));

    /// <summary>
    /// Checks run in a fixed order and the first match ends the node, with no descent: a button
    /// prints its label, marks and state, then an img-named Image with no active children prints
    /// its fill, then a slider prints its value. Otherwise the node's own text is printed and its
    /// children are shown as one row or walked one by one.
    /// </summary>
    private static void Node(StringBuilder sb, GameObject go, string path, int depth)
    {
        Button button = go.GetComponent<Button>();
        Slider slider = go.GetComponent<Slider>();
        Text text = go.GetComponent<Text>();
        List<Transform> children = Children(go).ToList();
        if (button != null)
        {
            string label = string.Join(" ", new[] { Texts(go), Marks(go) }.Where(t => t != ""));
            // The "(no frame)" note appears only when the button has an image and that image is
            // disabled.
            bool frame = button.image == null || button.image.enabled;
            sb.AppendLine("[" + path + "]" + (label == "" ? "" : " " + label) + (frame ? "" : " (no frame)") + (button.interactable ? "" : " (disabled)"));
            return;
        }
        Image bar = go.GetComponent<Image>();
        // A fill of 0.456 prints as "fill 0.46".
        if (bar != null && go.name.StartsWith("img") && children.Count == 0)
        {
            sb.AppendLine(path + " fill " + bar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            return;
        }
        if (slider != null)
        {
            sb.AppendLine(path + " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            return;
        }
        // Newlines become spaces so each node stays on one output line.
        if (text != null && !string.IsNullOrEmpty(text.text)) sb.AppendLine(path + ": " + text.text.Replace("\n", " "));
        // A row needs more than one active child, none with children of their own, and at least
        // one Text among them. childCount counts inactive grandchildren too, so one of those is
        // enough to turn the row off.
        bool row = children.Count > 1 && children.All(c => c.childCount == 0) && children.Any(c => c.GetComponent<Text>() != null);
        if (row)
        {
            // A Text cell shows its text; a cell with no Image is empty; an Image filled below 1
            // shows its name and fill; a full Image shows "(name)". Empty cells, including empty
            // texts, are dropped before joining with " | ".
            IEnumerable<string> cells = children.Select(c => c.GetComponent<Text>() != null ? c.GetComponent<Text>().text
                : c.GetComponent<Image>() == null ? ""
                : c.GetComponent<Image>().fillAmount < 1 ? c.gameObject.name + " " + c.GetComponent<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                : "(" + c.gameObject.name + ")").Where(s => !string.IsNullOrEmpty(s));
            sb.AppendLine(path + ": " + string.Join(" | ", cells));
            return;
        }
        foreach (Transform child in children)
        {
            string name = child.gameObject.name;
            // A name shared by several active siblings is replaced by the child's index. That
            // index counts inactive children too, so it matches GetChild: two "item" children at 0
            // and 2 print as "/0" and "/2".
            bool unique = Children(go).Count(c => c.gameObject.name == name) == 1;
            int index = Enumerable.Range(0, go.transform.childCount).First(i => go.transform.GetChild(i) == child);
            Node(sb, child.gameObject, path + "/" + (unique ? name : index.ToString()), depth + 1);
        }
    }

    /// <summary>
    /// Own text first, then each active child's texts in order; this is the walk Texts and the
    /// hit-text listing both rely on.
    /// </summary>
    private static IEnumerable<string> GetComponentsInChildrenText(this GameObject go)
    {
        Text own = go.GetComponent<Text>();
        if (own != null) yield return own.text;
        foreach (Transform child in Children(go))
        {
            foreach (string t in child.gameObject.GetComponentsInChildrenText()) yield return t;
        }
    }
}
