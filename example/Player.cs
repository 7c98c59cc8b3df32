// The player's side of the host: runs frames at 60 a second and turns typed commands into input, clicks
// and a printed screen. A Button takes a click while it is enabled and active, no CanvasGroup above it
// blocks raycasts or is not interactable, and no Animator above it holds a "...Hidden" state (off screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class Player
{
    /// <summary>
    /// Each Frame advances the host by exactly one sixtieth of a second, so waits and swipes are
    /// counted in whole frames and a typed run replays the same way every time.
    /// </summary>
    const float FrameTime = 1f / 60f;

    // Random is seeded the same way each start, so that typed runs repeat.
    public static void Start(string scene, int seed = 3)
    {
        // Layers and scene builders are registered before Host.Start, which is given the scene
        // only by its name.
        Scenes.Register();
        Host.Start(scene, seed);
    }

    static void Frame(bool pressed, Vector2 position)
    {
        // The pointer is set before the step, so the frame that runs sees this press or release at
        // this position.
        Host.Pointer(pressed, position);
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine; text that is not a number
    /// throws FormatException, which Execute reports.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Execute(string line)
    {
        // A null separator splits on any whitespace, and dropping empty entries makes doubled
        // spaces harmless; a blank line gives no words and does nothing.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds are turned into idle frames with the pointer up: "wait 1.5" gives
                    // round(90) = 90 frames, and zero or a negative time gives none.
                    for (int i = (int)Math.Round(F(words[1]) * 60f); i > 0; i--) Frame(false, Vector2.zero);
                    break;
                case "tap":
                    Vector2 at = new Vector2(F(words[1]), F(words[2]));
                    Frame(true, at);
                    Frame(false, at);
                    break;
                case "swipe":
                    Vector2 from = new Vector2(F(words[1]), F(words[2])), to = new Vector2(F(words[3]), F(words[4]));
                    // At least one step, so a zero duration still moves. "swipe 0 0 100 0 0.5"
                    // gives 30 steps of 100/30 each, with the pointer held down; the last pressed
                    // frame lands on `to`, and the pointer is released there.
                    int steps = Math.Max(1, (int)Math.Round(F(words[5]) * 60f));
                    Frame(true, from);
                    for (int i = 1; i <= steps; i++) Frame(true, from + (to - from) * ((float)i / steps));
                    Frame(false, to);
                    break;
                case "click":
                    // The first active match that is enabled and reachable takes the click. Its
                    // onClick runs directly, with no frame stepped and no pointer event.
                    Button button = Find<Button>(words[1]).FirstOrDefault(b => b.enabled && Reachable(b));
                    if (button == null) Console.WriteLine("click " + words[1] + ": nothing took the click");
                    else button.onClick.Invoke();
                    break;
                case "toggle":
                    Toggle toggle = Find<Toggle>(words[1]).FirstOrDefault(Reachable);
                    if (toggle == null) Console.WriteLine("toggle " + words[1] + ": nothing took it");
                    else toggle.isOn = !toggle.isOn;
                    break;
                case "slide":
                    Slider slider = Find<Slider>(words[1]).FirstOrDefault(Reachable);
                    if (slider == null) Console.WriteLine("slide " + words[1] + ": nothing took it");
                    else slider.value = F(words[2]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            // A command given too few values fails when it reads words[n] past the end.
            Console.WriteLine("missing value: " + line);
        }
        catch (FormatException)
        {
            Console.WriteLine("not a number: " + line);
        }
        catch (Exception e)
        {
            // Any other exception thrown while the command runs is printed, so one bad command
            // does not end a typed run.
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static string PathOf(GameObject g)
    {
        // The path is the names from the root down, joined by "/", for example
        // "MenuUI/Header/StageName".
        return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
    }

    static IEnumerable<T> Find<T>(string name) where T : Component
    {
        // A name matches an active object by its own name or by the tail of its path.
        // "Header/Level" matches "MenuUI/Header/Level", and the leading "/" keeps "Level" from
        // matching "XLevel". Only the first component of type T on each object is taken, in
        // Host.Objects order.
        return Host.Objects.Where(g => g.activeInHierarchy && (g.name == name || PathOf(g).EndsWith("/" + name)))
            .Select(g => g.GetComponent<T>()).Where(c => c != null);
    }

    static bool OnScreen(GameObject g)
    {
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            Animator animator = t.GetComponent<Animator>();
            // An Animator anywhere from the object up to the root whose state ends in "Hidden"
            // puts the whole subtree off screen.
            if (animator != null && animator.stateName != null && animator.stateName.EndsWith("Hidden")) return false;
        }
        return true;
    }

    static bool Reachable(Component c)
    {
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            // One CanvasGroup on the chain that stops raycasts or is not interactable blocks
            // everything below it. For example, SystemUI is built with blocksRaycasts off, so its
            // buttons report no clicks.
            if (group != null && (!group.blocksRaycasts || !group.interactable)) return false;
        }
        return OnScreen(c.gameObject);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Host.Scene);
        Camera camera = Camera.main;
        foreach (GameObject g in Host.Objects.Where(o => o.activeInHierarchy && OnScreen(o)))
        {
            string path = PathOf(g);
            Image image = g.GetComponent<Image>();
            // An image is listed only when it is enabled, has a sprite to show and is not fully
            // transparent.
            if (image != null && image.enabled && image.overrideSprite != null && image.color.a > 0f)
                Console.WriteLine("image " + path + ": " + image.overrideSprite.name);
            Text text = g.GetComponent<Text>();
            if (text != null && text.text.Length > 0) Console.WriteLine("text " + path + ": " + text.text);
            Button button = g.GetComponent<Button>();
            if (button != null) Console.WriteLine("button " + path + (button.enabled && Reachable(button) ? ": takes clicks" : ": no clicks"));
            Toggle toggle = g.GetComponent<Toggle>();
            if (toggle != null) Console.WriteLine("toggle " + path + (toggle.isOn ? ": on" : ": off"));
            Slider slider = g.GetComponent<Slider>();
            if (slider != null) Console.WriteLine("slider " + path + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
            Animator animator = g.GetComponent<Animator>();
            if (animator != null && animator.stateName != null) Console.WriteLine("animator " + path + ": " + animator.stateName);
            MonoBehaviour animal = (MonoBehaviour)g.GetComponent<AnimalController>() ?? g.GetComponent<OldAnimalController>();
            // Root objects named "...(Clone)" that carry no animal controller and no Animator are
            // listed as effects.
            if (animal == null && animator == null && g.transform.parent == null && g.name.EndsWith("(Clone)")) Console.WriteLine("effect " + g.name);
            if (animal != null && camera != null)
            {
                // The controller's private "state" field is read by reflection; if the type has no
                // such field, GetField gives null and the exception is reported by Execute's
                // catch.
                object state = animal.GetType().GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(animal);
                // The screen position comes from the first Collider in the object or its children,
                // which is the Body sphere for the game's animals.
                Vector3 p = camera.WorldToScreenPoint(g.GetComponentInChildren<Collider>().transform.position);
                Console.WriteLine("animal " + g.name + " " + state + " at " + (int)p.x + " " + (int)p.y);
            }
        }
        if (camera != null)
        {
            Vector3 f = camera.transform.forward;
            // The heading is atan2(x, z) of the forward vector in degrees: forward (0,0,1) prints
            // 0, and (1,0,0) prints 90.
            Console.WriteLine("camera at " + camera.transform.position + " turned " + Math.Round(Math.Atan2(f.x, f.z) * 180 / Math.PI) + " degrees");
        }
        if (AudioManager.Instance != null)
        {
            AudioSource bgm = AudioManager.Instance.bgmAudioSource;
            Console.WriteLine("bgm " + (bgm.isPlaying ? "playing" : "stopped") + ", bgm muted: " + (bgm.mute ? "yes" : "no")
                + ", se muted: " + (AudioManager.Instance.seAudioSource.mute ? "yes" : "no"));
        }
        if (Host.Heard.Count > 0) Console.WriteLine("heard: " + string.Join(", ", Host.Heard));
        // Heard is emptied after each listing, so the next show prints only what was heard since
        // this one.
        Host.Heard.Clear();
    }
}
