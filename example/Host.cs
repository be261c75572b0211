using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host's part: starts the first device on scene 0, runs the frames and turns typed
// commands into input. The command loop and the tests both drive this class.
public class Host
{
    public readonly List<string> Lines = new List<string>();
    readonly Action<string> echo;

    public Device Current { get; private set; }
    public bool Running { get { return Device.All.Exists(d => d.Running); } }

    public Host(Action<string> echo = null)
    {
        this.echo = echo;
        Device.Reset();
        Device.Output = Print;
        Assets.Register();
        Scenes.Register();
        Current = new Device(false);
    }

    void Print(string line)
    {
        Lines.Add(line);
        echo?.Invoke(line);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            foreach (Device d in Device.All.ToArray()) d.Frame();
    }

    public void Wait(float seconds) { Frames((int)Math.Round(seconds * 60)); }

    // Runs one typed command.
    public void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "wait": Wait(Number(rest)); break;
                case "show": Show(); break;
                case "click": Click(Target(rest), 1); break;
                case "dclick": Click(Target(rest), 2); break;
                case "drag": Drag(Number(words[1]), Number(words[2])); break;
                case "scroll": Scroll((int)Number(rest)); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "type": Current.Typed = rest; Frames(1); break;
                case "screen": Current.Width = (int)Number(words[1]); Current.Height = (int)Number(words[2]); Frames(1); break;
                case "device": Current = new Device(rest == "phone"); Print("device " + Current.Number + " started"); break;
                case "use": Current = Device.All[(int)Number(rest) - 1]; break;
                case "quit": Current.Quit(); Frames(1); Current = Device.All.FirstOrDefault(d => d.Running) ?? Current; break;
                default: Print("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Print(words[0] + ": " + e.Message);
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    // What the current device shows, one thing a line, each with its centre in screen pixels.
    public List<Item> Items()
    {
        return Current.Use(() =>
        {
            var items = new List<Item>();
            Camera camera = Camera.main;
            foreach (GameObject go in Current.Objects)
            {
                if (!go.activeInHierarchy) continue;
                GUITexture texture = go.guiTexture;
                GUIText text = go.guiText;
                if (texture != null && texture.enabled)
                {
                    string colour = texture.color == Color.grey ? "" : " " + texture.color;
                    items.Add(new Item("texture", go.name, texture.ScreenRect.center, (texture.texture == null ? "none" : texture.texture.name) + colour));
                }
                if (text != null && text.enabled)
                {
                    Vector2 at = new Vector2(go.transform.position.x * Screen.width, go.transform.position.y * Screen.height) + text.pixelOffset;
                    items.Add(new Item("text", go.name, at, "\"" + text.text + "\"", text.text));
                }
                if (go.tag == "Planet" || go.tag == "BlackHole") items.Add(World(camera, go));
                if (go.tag == "Fleet")
                    items.Add(new Item("fleet", go.GetComponent<MoveTo>().target.name, OnScreen(camera, go), "ships " + Current.Objects.Count(o => o.transform.parent == go.transform)));
            }
            foreach (Control c in Current.Drawn)
                items.Add(new Item(c.Kind, c.Text != "" ? c.Text : c.Style, c.Rect.center, c.Text != "" && c.Style != "" ? c.Style : ""));
            return items;
        });
    }

    // Where the main camera shows the object on the screen, or null when it is behind or beside it.
    static Vector2? OnScreen(Camera camera, GameObject go)
    {
        Vector3 p = camera == null ? Vector3.zero : camera.WorldToScreenPoint(go.transform.position);
        return p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height ? (Vector2?)p : null;
    }

    static Item World(Camera camera, GameObject go)
    {
        Vector2? seen = OnScreen(camera, go);
        string detail = "";
        TextMesh label = go.transform.GetComponentInChildren<TextMesh>();
        GameObject icon = GameObject.Find(go.name + "Icon");
        PlanetIcon colour = go.GetComponent<PlanetIcon>();
        if (label != null) detail += "units " + label.text;
        if (icon != null) detail += " icon " + icon.renderer.material.name;
        if (colour != null) detail += " colour " + colour.playerColor.renderer.material.color;
        if (GameObject.Find(go.name + "_selected") != null) detail += " selected";
        return new Item(go.tag == "Planet" ? "planet" : "blackhole", go.name, seen, detail.Trim(), null, seen.HasValue ? Visible(camera, go, seen.Value) : null);
    }

    // A person clicks the part of a planet they see: its centre, or the nearest point around it that
    // nothing nearer hides; null when something hides all of it.
    static Vector2? Visible(Camera camera, GameObject go, Vector2 centre)
    {
        for (int r = 0; r <= 30; r += 6)
            for (int a = 0; a < (r == 0 ? 1 : 8); a++)
            {
                var at = new Vector2(centre.x + r * (float)Math.Cos(a * Math.PI / 4), centre.y + r * (float)Math.Sin(a * Math.PI / 4));
                if (Physics.Raycast(camera.ScreenPointToRay(at), out RaycastHit hit) && hit.transform.gameObject == go) return at;
            }
        return null;
    }

    public void Show()
    {
        Print("device " + Current.Number + (Current.Phone ? " (phone)" : "") + " level " + Current.Level + " " + Device.Scenes[Current.Level].Key
              + " screen " + Current.Width + "x" + Current.Height);
        foreach (Item item in Items()) Print(item.ToString());
    }

    // A name or text from `show`, optionally followed by N for the Nth match, or X Y pixels.
    Vector2 Target(string target)
    {
        string[] parts = target.Split(' ');
        if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return new Vector2(x, y);
        List<Item> items = Items().Where(i => i.Centre.HasValue).ToList();
        List<Item> found = items.Where(i => i.Is(target)).ToList();
        int nth = 1;
        int space = target.LastIndexOf(' ');
        if (found.Count == 0 && space > 0 && int.TryParse(target.Substring(space + 1), out nth))
        {
            string name = target.Substring(0, space);
            found = items.Where(i => i.Is(name)).ToList();
        }
        if (found.Count < nth || nth < 1) throw new ArgumentException("nothing on screen called " + target);
        return (found[nth - 1].Aim ?? found[nth - 1].Centre).Value;
    }

    // A click (or tap) is a press frame and a release frame; a double one twice. A person's next
    // command comes later, so 0.3 s of frames follow.
    void Click(Vector2 at, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Press(at);
            Lift();
        }
        Wait(0.3f);
    }

    void Press(Vector2 at)
    {
        Current.Mouse = at;
        Current.Held[0] = true;
        if (Current.Phone) Current.Touches.Add(new Touch { position = at, phase = TouchPhase.Began });
        Frames(1);
    }

    void Lift()
    {
        Current.Held[0] = false;
        Current.Released[0] = true;
        Current.Touches.Clear();
        Frames(1);
    }

    // Desktop: a right-button flick from the centre, the pointer reaching the end in one frame.
    // Phone: one finger from the centre, a short move held while the game takes it as a swipe, then the rest.
    void Drag(float dx, float dy)
    {
        var centre = new Vector2(Current.Width / 2f, Current.Height / 2f);
        var delta = new Vector2(dx, dy);
        if (!Current.Phone)
        {
            Current.Mouse = centre;
            Current.Held[1] = true;
            Frames(1);
            Current.Mouse = centre + delta;
            Frames(1);
            Current.Held[1] = false;
            Frames(1);
            return;
        }
        Press(centre);
        foreach (Vector2 at in new[] { centre + delta * 0.1f, centre + delta * 0.1f, centre + delta * 0.1f, centre + delta })
        {
            Current.Mouse = at;
            Current.Touches[0] = new Touch { position = at, deltaPosition = at - Current.Touches[0].position, phase = TouchPhase.Moved };
            Frames(1);
        }
        Lift();
    }

    // Wheel turned for N frames (negative: out); on a phone, two fingers spreading by N pixels.
    void Scroll(int amount)
    {
        if (!Current.Phone)
        {
            for (int i = 0; i < Math.Abs(amount); i++)
            {
                Current.Wheel = Math.Sign(amount) * 0.1f;
                Frames(1);
            }
            return;
        }
        var centre = new Vector2(Current.Width / 2f, Current.Height / 2f);
        var start = new Vector2(50, 0);
        var end = start + new Vector2(amount / 2f, 0);
        Current.Touches.Add(new Touch { position = centre + start, phase = TouchPhase.Began });
        Current.Touches.Add(new Touch { position = centre - start, phase = TouchPhase.Began });
        Current.Mouse = centre + start;
        Current.Held[0] = true;
        Frames(1);
        Current.Touches[0] = new Touch { position = centre + end, deltaPosition = end - start, phase = TouchPhase.Moved };
        Current.Touches[1] = new Touch { position = centre - end, deltaPosition = start - end, phase = TouchPhase.Moved };
        Frames(1);
        Lift();
    }

    void Key(KeyCode key)
    {
        Current.KeysUp.Add(key);
        Frames(1);
    }

    public GameObject Find(string name) { return Current.Use(() => GameObject.Find(name)); }

    public class Item
    {
        public readonly string Kind, Name, Detail, Text;
        public readonly Vector2? Centre;
        // For a planet or the black hole: where a click reaches it, or null when something hides it.
        public readonly Vector2? Aim;

        public Item(string kind, string name, Vector2? centre, string detail, string text = null, Vector2? aim = null)
        {
            Kind = kind;
            Name = name;
            Centre = centre;
            Aim = aim;
            Detail = detail;
            Text = text;
        }

        // Found by its name, its text or its style; a fleet, listed under its target's name, is not.
        public bool Is(string target) { return Kind != "fleet" && (Name == target || Text == target || Kind != "planet" && Detail == target); }

        public override string ToString()
        {
            string at = Centre.HasValue ? "(" + Math.Round(Centre.Value.x) + ", " + Math.Round(Centre.Value.y) + ")" : "off screen";
            return Kind + " " + Name + " " + at + (Detail == "" ? "" : " " + Detail);
        }
    }
}
