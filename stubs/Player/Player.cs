// Stand-in for the engine's player (not the engine): builds the scene objects the scripts find by
// name, puts Main and the ad stand-in on one object, runs frames and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DraleNor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    private const string Help = "commands: wait S | tap PATH | press PATH | release | move X Y | over PATH | leave | " +
                                "drag PATH TARGET | mousedown X Y | mouseup | screen [PATH] | quit";

    /// <summary>Options: --no-ads starts without the ad object (Main.mc_yManager unset).</summary>
    public static void Main(string[] args)
    {
        Start(!args.Contains("--no-ads"));
        string line;
        while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null) Do(line);
        if (!Engine.QuitRequested) Do("quit");
    }

    /// <summary>The scene: the canvases at the screen's centre, the camera, the cursor, then Main.</summary>
    public static void Start(bool withAds)
    {
        new GameObject("UICamera").AddComponent<Camera>();
        foreach (var name in new[] { "Canvas", "CanvasPopup", "CanvasGame" })
        {
            var canvas = new GameObject(name);
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            canvas.AddComponent<Canvas>();
            if (name == "CanvasGame") canvas.AddComponent<CanvasScaler>();
        }
        new GameObject("Cursor");
        var holder = new GameObject("Main");
        holder.SetActive(false);
        var main = holder.AddComponent<Main>();
        if (withAds) main.mc_yManager = holder.AddComponent<YManager>();
        holder.SetActive(true);
        Frame();
    }

    public static void Do(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        Engine.Print("> " + line.Trim());
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait":
                // Each waited second is 60 frames, and each frame stands for a fixed 1/60 s
                // whatever the time scale is; in Unity a frame takes as long as the device needs,
                // so the number of frames per second varies.
                for (int i = (int)Math.Round(Number(1) * 60); i > 0 && !Engine.QuitRequested; i--) Frame();
                break;
            case "tap":
                Pointer.Down(At(Find(words[1])));
                Frame();
                Pointer.Up();
                Frame();
                break;
            case "press":
                Pointer.Down(At(Find(words[1])));
                Frame();
                break;
            case "release":
                Pointer.Up();
                Frame();
                break;
            case "move":
                Pointer.Move(new Vector2(Number(1), Number(2)));
                Frame();
                break;
            case "over":
                var over = Find(words[1]);
                if (over != null) Pointer.Move(over.transform.position);
                Pointer.Over(over);
                Frame();
                break;
            case "leave":
                Pointer.Over(null);
                Frame();
                break;
            case "drag":
                var target = Find(words[2]);
                Pointer.Down(At(Find(words[1])));
                Frame();
                Pointer.Move(target == null ? Input.mousePosition : target.transform.position);
                Pointer.Over(target);
                Frame();
                Pointer.Up();
                Frame();
                break;
            case "mousedown":
                Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                Input.ButtonHeld = Input.ButtonDown = true;
                Frame();
                break;
            case "mouseup":
                Input.ButtonHeld = false;
                Input.ButtonUp = true;
                Frame();
                break;
            case "screen":
                PrintScreen(words.Length > 1 ? Find(words[1]) : null);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Engine.Print(Help);
                break;
        }
        if (Engine.QuitRequested)
        {
            Engine.Print("quit");
            PrintScreen(null);
        }
    }

    private static void Frame()
    {
        Engine.RunFrame();
        Input.ButtonDown = Input.ButtonUp = false;
    }

    /// <summary>The pointer put on the object: with no shapes, at its position.</summary>
    private static GameObject At(GameObject go)
    {
        if (go != null) Input.mousePosition = go.transform.position;
        return go;
    }

    /// <summary>An object by its path from a root, inactive ones too.</summary>
    private static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        var found = Engine.Roots.Where(r => r.name == parts[0])
            .Select(r => parts.Length == 1 ? r.transform : r.transform.Find(parts[1])).FirstOrDefault(t => t != null);
        if (found == null) Engine.Print("no object " + path);
        return found?.gameObject;
    }

    /// <summary>The open page and popups, then the active objects with the state that matters.</summary>
    private static void PrintScreen(GameObject root)
    {
        string Open(string canvas) => string.Join(", ", Engine.Roots.Where(r => r.name == canvas)
            .SelectMany(r => r.transform.GetComponentsInChildren<Transform>().Where(t => t.parent == r.transform))
            .Select(t => t.name).DefaultIfEmpty("-"));
        Engine.Print("page: " + Open("Canvas"));
        Engine.Print("popups: " + Open("CanvasPopup"));
        Engine.Print("time scale: " + F(Time.timeScale));
        foreach (var r in root == null ? Engine.Roots.ToList() : new[] { root }.ToList())
            foreach (var go in Engine.Walk(r))
            {
                int depth = 0;
                for (var t = go.transform; t != r.transform; t = t.parent) depth++;
                Engine.Print(new string(' ', 2 * depth) + go.name + Describe(go));
            }
    }

    private static string Describe(GameObject go)
    {
        var t = go.transform;
        var text = "";
        if (t.localPosition != Vector3.zero) text += $" pos={F(t.localPosition.x)},{F(t.localPosition.y)}";
        if (t.localEulerAngles != Vector3.zero) text += $" rot={F(t.localEulerAngles.z)}";
        if (t.localScale != Vector3.one) text += $" scale={F(t.localScale.x)},{F(t.localScale.y)}";
        foreach (var c in go.GetComponents<Component>())
        {
            string state = c switch
            {
                Image i => (i.enabled ? "" : " off") + (i.color.a != 1 ? " a=" + F(i.color.a) : "") +
                           (i.raycastTarget ? "" : " noray") + Art(i.sprite),
                Button b => b.interactable ? "" : " locked",
                SpriteRenderer s => Art(s.sprite),
                AudioSource a => (a.isPlaying ? " playing" : " stopped") + (a.loop ? " loop" : "") + " volume=" + F(a.volume),
                ParticleSystem p => p.isPlaying ? " playing" : p.isPaused ? " paused" : "",
                Animator a => (a.speed != 1 ? " speed=" + F(a.speed) : "") + string.Concat(a.Bools.Where(b => b.Value).Select(b => " " + b.Key)),
                ScrollRect s => " " + F(s.horizontalNormalizedPosition),
                Behaviour b => b.enabled ? "" : " off",
                _ => null
            };
            if (state != null) text += $" [{c.GetType().Name}{state}]";
        }
        return text;
    }

    /// <summary>The sprite's name, and the colours of its texture when it holds more than one.</summary>
    private static string Art(Sprite sprite)
    {
        if (sprite == null) return "";
        var tex = sprite.texture;
        var counts = tex.GetPixels(0, 0, tex.width, tex.height).Select(c => (Color32)c)
            .GroupBy(c => $"#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}").OrderByDescending(g => g.Count()).ToList();
        var text = " sprite=" + (sprite.name != "" ? sprite.name : tex.name);
        return counts.Count < 2 ? text : text + " px=" + string.Join(",", counts.Take(4).Select(g => g.Key + "*" + g.Count()));
    }

    private static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
}
