// The start: boots the build list at scene 0, then plays the typed commands, one a line, until
// standard input ends.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Engine.Boot(Scenes.BuildList);
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    /// <summary>wait SECONDS, click PATH, hover PATH, leave, look.</summary>
    public static void Command(string line)
    {
        // Splits on the first space only, so a path argument keeps any later spaces; a blank line
        // gives the empty word and does nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        // Looked up before the switch so the click and hover guards can test it; for wait, leave
        // and look the result goes unused.
        GameObject target = GameObject.Find(argument);
        switch (words[0])
        {
            case "": break;
            // A number that fails to parse leaves the guard false, and the line falls to the
            // unknown-command message; wait 1.5 runs 75 steps of 0.02 seconds.
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            case "click" when target != null:
                Engine.PointAt(target);
                // Release is followed by one Step, so GetMouseButtonUp(0) is true during exactly
                // that step, before the pointer leaves the object.
                Engine.Release();
                Engine.Step();
                Engine.PointAt(null);
                break;
            case "hover" when target != null:
                Engine.PointAt(target);
                break;
            case "leave":
                Engine.PointAt(null);
                break;
            case "look":
                Look();
                break;
            // Reached only when the guarded cases above failed, that is, when no active object
            // matched the argument.
            case "click":
            case "hover":
                Console.WriteLine("no object " + argument);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>Prints the scene and each active object that shows a sprite or a text.</summary>
    static void Look()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            var sprite = g.GetComponent<SpriteRenderer>();
            // A TextMesh's text wins over a TMP_Text's; an object with neither is skipped below
            // unless it has a sprite.
            string text = g.GetComponent<TextMesh>()?.text ?? g.GetComponent<TMP_Text>()?.text;
            if (sprite == null && text == null) continue;
            string line = Path(g.transform) + " " + g.transform.position;
            if (sprite != null)
            {
                line += string.Format(CultureInfo.InvariantCulture, " sprite {0} alpha {1:F2}", sprite.sprite?.name ?? "none", sprite.material.color.a);
                if (sprite.material.HasProperty("_CutoffX"))
                    line += string.Format(CultureInfo.InvariantCulture, " _CutoffX {0:F2}", sprite.material.GetFloat("_CutoffX"));
            }
            Console.WriteLine(text == null ? line : line + " text \"" + text + "\"");
        }
    }

    /// <summary>
    /// Builds the path from the root down, e.g. NewsManager/Noticia1/texto, the form that Find
    /// accepts for click and hover.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
