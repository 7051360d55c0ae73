/*
 * Turns text lines into engine input. Main builds and starts the menu, then each line becomes a
 * command that changes the input sets, moves or turns the player, or prints objects, and then runs
 * frames through Engine.Frame. A pressed name stays in Input.down for one frame, because Frame
 * clears that set after the updates. A held name stays in Input.held until hold removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The host's part: loads the menu, runs frames of a fixed step and takes typed commands as the
/// player's input, one a line, until Application.Quit or the end of input.
/// </summary>
public static class Program
{
    static void Main(string[] args)
    {
        // The flag may appear anywhere among the arguments.
        Start(args.Contains("--level-creation"));
        string line;
        // Quit is checked before each read, so a frame that calls Application.Quit ends the
        // program without waiting for another line.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start(bool levelCreation)
    {
        // With the invariant culture, numbers such as 0.5 parse and print with a dot on any
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.levelCreation = levelCreation;
        Engine.AddScene(0, Scenes.Menu);
        Engine.AddScene(1, Scenes.Level);
        Engine.quit = false;
        Engine.Load(0);
        // Load has built the menu and sent Awake; this frame sends Start and the first Update, so
        // the buttons respond to the first command.
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // A blank line gives no words, so FirstOrDefault yields null and nothing runs, not even a
        // frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word throws IndexOutOfRangeException and non-numeric text throws
        // FormatException; neither is caught here.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                var menu = GameObject.Find("Menu")?.GetComponent<MenuButtonClick>();
                if (menu != null && words[1] == "start") menu.clickStart();
                if (menu != null && words[1] == "exit") menu.clickExit();
                Engine.Frame();
                break;
            case "wait":
                Frames(Number(1));
                break;
            case "press":
                Input.down.Add(words[1]);
                Engine.Frame();
                break;
            case "hold":
                // Hold counts as a press on its first frame and then stays held for the rounded
                // number of frames. For example, hold Q 0.5 keeps Q held for 25 frames at the 0.02
                // step.
                Input.down.Add(words[1]);
                Input.held.Add(words[1]);
                Frames(Number(2));
                Input.held.Remove(words[1]);
                break;
            case "go":
                // Height is fixed at 1, the player's standing height in the level. At 5 units a
                // second each frame moves 0.1, so walking from (0,1,0) to (3,1,4), a distance of
                // 5, takes 50 frames. MoveTowards lands exactly on the target, so the loop ends
                // there, or earlier once Controller returns null.
                var target = new Vector3(Number(1), 1, Number(2));
                for (var player = Controller(); player != null && Vector3.Distance(player.transform.position, target) > 0; player = Controller())
                {
                    player.transform.position = Vector3.MoveTowards(player.transform.position, target, 5 * Time.deltaTime);
                    Engine.Frame();
                }
                break;
            case "face":
                Face(Number(1), Number(2));
                break;
            case "lookat":
                var look = GameObject.Find(words[1]);
                // Child 0 of the player is the view camera that Scenes.Level adds first.
                var view = Controller()?.transform.GetChild(0);
                if (look != null && view != null)
                {
                    view.LookAt(look.transform.position);
                    // The yaw from LookAt goes to the body and the pitch goes back to the view, so
                    // the view keeps no yaw of its own.
                    Face(view.rotation.eulerAngles.y, view.rotation.eulerAngles.x);
                }
                break;
            case "show":
                foreach (GameObject root in Engine.roots.ToList())
                {
                    Show(root, "");
                }
                break;
            default:
                Engine.log.WriteLine("unknown command: " + line);
                break;
        }
    }

    static void Frames(float seconds)
    {
        // The frame count is the seconds over the step, rounded: wait 1 gives 50 frames, while
        // wait 0.005 or a negative time gives none.
        for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !Engine.quit; i--)
        {
            Engine.Frame();
        }
    }

    // The first-person controller walks and turns the player while it is enabled.
    static Transform Controller()
    {
        var controller = GameObject.Find("Player")?.GetComponent<FirstPersonController>();
        return controller != null && controller.enabled ? controller.transform : null;
    }

    static void Face(float yaw, float pitch)
    {
        var player = Controller();
        if (player != null)
        {
            player.rotation = Quaternion.Euler(0, yaw, 0);
            player.GetChild(0).localRotation = Quaternion.Euler(pitch, 0, 0);
        }
    }

    static void Show(GameObject obj, string path)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!obj.activeInHierarchy) return;
        path += "/" + obj.name;
        var seen = new List<string>();
        string OnOff(bool on) => on ? "on" : "off";
        if (obj.GetComponent<TextMesh>() is TextMesh mesh) seen.Add($"text \"{mesh.text}\" alpha {mesh.color.a:F2}");
        if (obj.GetComponent<Text>() is Text text) seen.Add($"text \"{text.text}\" alpha {text.color.a:F2}");
        if (obj.GetComponent<Image>() is Image image) seen.Add($"image alpha {image.color.a:F2}");
        if (obj.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) seen.Add($"sprite {sprite.sprite?.name} {OnOff(sprite.enabled)}");
        if (obj.GetComponent<MeshRenderer>() is MeshRenderer renderer) seen.Add("mesh " + OnOff(renderer.enabled));
        if (obj.GetComponent<Camera>() is Camera camera) seen.Add($"camera {OnOff(camera.enabled)} fov {camera.fieldOfView}");
        if (obj.GetComponent<Canvas>() is Canvas canvas) seen.Add("canvas " + OnOff(canvas.enabled));
        if (obj.GetComponent<Light>() is Light light) seen.Add($"light {light.intensity:F2} range {light.range:F1}");
        if (obj.GetComponent<AudioSource>() is AudioSource source && source.isPlaying) seen.Add("playing " + source.clip.name);
        // Objects with none of these parts print nothing, but their children are still visited.
        if (seen.Count > 0)
        {
            Engine.log.WriteLine($"{path} {obj.transform.position} {obj.transform.rotation.eulerAngles} {string.Join(", ", seen)}");
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Show(obj.transform.GetChild(i).gameObject, path);
        }
    }
}
