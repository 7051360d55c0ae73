/*
 * Builds the menu and level hierarchies in code. Engine.Load runs a builder on an empty scene and
 * only afterwards sends Awake to the active roots. A builder therefore only creates objects and
 * fills public fields, and settings made after AddComponent, such as playOnAwake, still take
 * effect. Small helpers give positioned objects, named materials, box colliders, hidden meshes and
 * texts. The level ties the player, the movable and switchable objects, and four polaroid puzzles
 * to one GameModeScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The menu (scene 0) and the level (scene 1), built in code as the engine would build them on
/// loading a scene, and wired through the scripts' public fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Read only while Level runs, so a change takes effect at the next load of scene 1.
    /// </summary>
    public static bool levelCreation;

    /// <summary>
    /// The layer is what Physics.Raycast masks test; the level puts the box, block, lever and
    /// polaroids on layers 8 to 11.
    /// </summary>
    static GameObject Make(string name, Vector3 localPosition, GameObject parent = null, int layer = 0)
    {
        var obj = new GameObject(name) { layer = layer };
        if (parent != null)
        {
            // The parent is set first, so the position below is local to it and the child starts
            // unrotated within it; without a parent the object stays a root.
            obj.transform.parent = parent.transform;
            obj.transform.localRotation = Quaternion.identity;
        }
        obj.transform.localPosition = localPosition;
        return obj;
    }

    /// <summary>
    /// Each material is named after the object and its index, so Photo gets Photo0 and Photo1.
    /// </summary>
    static MeshRenderer Mesh(GameObject obj, int materials = 1)
    {
        var mesh = obj.AddComponent<MeshRenderer>();
        mesh.materials = new Material[materials];
        for (int i = 0; i < materials; i++)
        {
            mesh.materials[i] = new Material { name = obj.name + i };
        }
        return mesh;
    }

    // A visible object with a collider of the given size.
    static GameObject Solid(string name, Vector3 position, Vector3 size, int layer = 0)
    {
        var obj = Make(name, position, null, layer);
        Mesh(obj);
        obj.AddComponent<Collider>().size = size;
        return obj;
    }

    /// <summary>
    /// Hidden objects carry no collider and start inactive, so Load does not awaken them, rays and
    /// triggers miss them, and show leaves them out.
    /// </summary>
    static GameObject Hidden(string name, Vector3 position)
    {
        var obj = Make(name, position);
        Mesh(obj);
        obj.SetActive(false);
        return obj;
    }

    static Text Words(string name, string text, GameObject parent, Color color)
    {
        var words = Make(name, Vector3.zero, parent).AddComponent<Text>();
        words.text = text;
        words.color = color;
        return words;
    }

    public static void Menu()
    {
        // Program's click command finds the menu by this name and its MenuButtonClick.
        var menu = Make("Menu", Vector3.zero);
        menu.AddComponent<Canvas>();
        menu.AddComponent<MenuButtonClick>();
        menu.AddComponent<SaveLoadManager>();
        Words("StartButton", "Start", menu, Color.white);
        Words("ExitButton", "Exit", menu, Color.white);
    }

    public static void Level()
    {
        // White with zero alpha, so the end text starts invisible.
        var clear = new Color(1, 1, 1, 0);
        var speech = Make("Canvas_Speech&Pointer", Vector3.zero);
        speech.AddComponent<Canvas>();
        Make("Fade", Vector3.zero, speech).AddComponent<Image>();
        Words("EndText", "The end", Make("End", Vector3.zero, speech), clear);
        Make("Pointer", Vector3.zero, speech).AddComponent<Image>();
        Words("SpeechText", "", Make("Speech", Vector3.zero, speech), Color.white);

        var interact = Make("Canvas_InteractWithPhysicsObject", Vector3.zero);
        interact.AddComponent<Canvas>();
        Words("InteractText", "Q and E turn it, Fire1 drops it", interact, Color.white);

        var photoCanvas = Make("Canvas_PolaroidPhoto", Vector3.zero);
        photoCanvas.AddComponent<Canvas>();
        Words("CaptionText", "", Make("Caption", Vector3.zero, photoCanvas), Color.white);
        Make("Frame", Vector3.zero, photoCanvas).AddComponent<Image>();
        Words("DismissText", "Fire1 puts the photo away", photoCanvas, Color.white);
        Words("LineText", "", Make("Line", Vector3.zero, photoCanvas), Color.white);

        // The start height 1 matches the fixed height of Program's go command; this 0.8 by 2 by
        // 0.8 box is what trigger overlaps are measured against.
        var player = Make("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<Collider>().size = new Vector3(0.8f, 2, 0.8f);
        player.AddComponent<FirstPersonController>();
        // This must stay the player's first child, since Program reaches the view through
        // GetChild(0) to set pitch and aim.
        var view = Make("FirstPersonCharacter", new Vector3(0, 0.6f, 0), player);
        view.AddComponent<Camera>();
        var popup = view.AddComponent<ObjectTextPopup>();
        var photoCamera = Make("PhotoCamera", Vector3.zero, view);
        // The photo and aim cameras start disabled, so show reports them off.
        photoCamera.AddComponent<Camera>().enabled = false;
        photoCamera.AddComponent<ColorCorrectionCurves>();
        photoCamera.AddComponent<VignetteAndChromaticAberration>();
        photoCamera.AddComponent<NoiseAndGrain>();
        Make("AimCamera", Vector3.zero, view).AddComponent<Camera>().enabled = false;
        // Held 0.3 below and 0.6 ahead of the view, turned 65 degrees about its x axis.
        var polaroidCamera = Make("PolaroidCamera", new Vector3(0, -0.3f, 0.6f), view);
        polaroidCamera.transform.localRotation = Quaternion.Euler(65, 0, 0);
        var body = Make("Body", Vector3.zero, polaroidCamera);
        for (int i = 0; i < 3; i++)
        {
            Mesh(Make("Part" + i, new Vector3(0, 0, 0.05f * i), body));
        }
        Mesh(Make("Photo", new Vector3(0, -0.055f, 1.5f), view), 2).enabled = false;
        var playerScript = player.AddComponent<PlayerScript>();
        playerScript.levelCreation = levelCreation;
        playerScript.successStrings = new[] { "Just like the picture." };
        playerScript.failureStrings = new[] { "Something is not quite right." };
        playerScript.cameraSound = new AudioClip("camera", 1);

        // Assets, not in the scene: the label and the thought that ObjectTextPopup copies.
        var label = Make("Label", Vector3.zero);
        label.AddComponent<TextMesh>();
        label.AddComponent<TextFacingCamera>();
        Make("Icon", new Vector3(0, 0.3f, 0), label).AddComponent<SpriteRenderer>();
        var thought = Make("Thought", Vector3.zero);
        thought.AddComponent<TextMesh>();
        thought.AddComponent<TextFacingCamera1>();
        // Removing them from roots keeps them out of play: Load does not awaken them, Frame does
        // not update them and show does not list them.
        Engine.roots.Remove(label);
        Engine.roots.Remove(thought);
        popup.PopUpTextPrefab = label;
        popup.thoughtTextPrefab = thought;

        var box = Solid("Box", new Vector3(2, 1, 3), new Vector3(0.5f, 0.5f, 0.5f), 8);
        box.AddComponent<Rigidbody>().isKinematic = true;
        var pickUp = box.AddComponent<PickUpAbleScript>();
        pickUp.nameOfObject = "Box";
        pickUp.image1 = new Sprite { name = "box" };
        box.AddComponent<ThoughtTextTriggerScript>().text = "I have seen this box before.";

        var block = Solid("Block", new Vector3(-3, 0.5f, 6.5f), new Vector3(1, 1, 1), 9);
        var push = block.AddComponent<PushAbleScript>();
        push.nameOfObject = "Block";
        push.nameOfObject2 = "Fire1 pushes, Fire2 pulls";
        push.image1 = new Sprite { name = "block" };
        push.image2 = new Sprite { name = "hand" };

        var lamp = Make("Lamp", new Vector3(4, 2.5f, 6));
        var lampLight = lamp.AddComponent<Light>();
        lampLight.intensity = 1;
        lampLight.range = 5;
        // The lamp and its light start inactive; the lever's SwitchScript holds the lamp as its
        // target.
        lamp.SetActive(false);
        var lever = Solid("Lever", new Vector3(4, 1, 6), new Vector3(0.3f, 1, 0.3f), 10);
        var leverSwitch = lever.AddComponent<SwitchScript>();
        leverSwitch.target = lamp;
        leverSwitch.nameOfObject = "Lever";
        leverSwitch.textpopup1 = "Lever: on";
        leverSwitch.textpopup2 = "Lever: off";
        leverSwitch.image1 = new Sprite { name = "lever" };
        var tilt = lever.AddComponent<TiltSwitchScript>();
        tilt.switchReference = leverSwitch;
        tilt.finalRotation = new Vector3(0, 0, 45);

        // The wall's face is at z 7.8, so the polaroids hung at z 7.5 sit just before it.
        Solid("Wall", new Vector3(0, 1.5f, 8), new Vector3(20, 3, 0.4f));

        var polaroids = new PolaroidLevelScript[4];
        // Spots and yaws pair by index. Polaroid 1 asks for the player at (6,0,0) facing yaw 90,
        // and its ghost camera sits 1.6 higher at (6,1.6,0).
        var spots = new[] { new Vector3(0, 0, 1), new Vector3(6, 0, 0), new Vector3(-6, 0, 0), new Vector3(0, 0, -4) };
        var yaws = new[] { 0f, 90f, 270f, 180f };
        for (int i = 0; i < 4; i++)
        {
            // The four polaroids hang in a row at x 0, 1.5, 3 and 4.5 on layer 11.
            var polaroid = Solid("Polaroid" + i, new Vector3(1.5f * i, 1.6f, 7.5f), new Vector3(0.4f, 0.4f, 0.05f), 11);
            var p = polaroids[i] = polaroid.AddComponent<PolaroidLevelScript>();
            p.nameOfObject = "Polaroid " + i;
            p.player = player;
            p.playerLocation = spots[i];
            p.playerRotation = new Vector3(0, yaws[i], 0);
            // The photo sits 0.03 toward negative z, the side facing the player's start.
            p.completedPolaroidPhoto = Make("CompletedPhoto", new Vector3(0, 0, -0.03f), polaroid).transform;
            Mesh(p.completedPolaroidPhoto.gameObject, 2);
            p.ghostCamera = Hidden("GhostCamera" + i, spots[i] + new Vector3(0, 1.6f, 0));
            // Every criteria array starts empty rather than null. Arrays in one group (movable
            // objects, locations, rotations and ghosts; switches, wanted states and ghosts) share
            // an index and are kept the same length, as polaroid 0 shows below.
            p.moveableObjectCriteria = new GameObject[0];
            p.moveObjLocations = new Vector3[0];
            p.moveObjRotations = new Vector3[0];
            p.moveableObjectGhosts = new GameObject[0];
            p.switchObjectCriteria = new SwitchScript[0];
            p.switchObjBooleans = new bool[0];
            p.switchObjectGhosts = new GameObject[0];
            // ObjectTextPopup reads a polaroid's label from a SwitchScript that follows it.
            var s = polaroid.AddComponent<SwitchScript>();
            s.pullFromPolaroid = true;
            s.polaroidScriptRef = p;
            s.textpopup1 = "Photo " + i + ": done";
            s.textpopup2 = "Photo " + i + ": to take";
            s.image1 = new Sprite { name = "polaroid" };
        }
        // Polaroid 0 asks for the box at (0,1.6,5) unrotated and the lever set to true; its two
        // hidden ghosts mark those places.
        polaroids[0].moveableObjectCriteria = new[] { box };
        polaroids[0].moveObjLocations = new[] { new Vector3(0, 1.6f, 5) };
        polaroids[0].moveObjRotations = new[] { Vector3.zero };
        polaroids[0].moveableObjectGhosts = new[] { Hidden("BoxGhost", new Vector3(0, 1.6f, 5)) };
        polaroids[0].switchObjectCriteria = new[] { leverSwitch };
        polaroids[0].switchObjBooleans = new[] { true };
        polaroids[0].switchObjectGhosts = new[] { Hidden("LeverGhost", new Vector3(4, 1, 6)) };
        // Polaroid 1 has no criteria of its own; it names the ladder as the object to create.
        polaroids[1].createObject = true;
        polaroids[1].objectToCreate = Solid("Ladder", new Vector3(6, 1.5f, 4), new Vector3(1, 3, 0.2f));

        var door = Solid("Door", new Vector3(0, 1.5f, -6), new Vector3(2, 3, 0.2f));
        var doorSwitch = door.AddComponent<SwitchScript>();
        doorSwitch.pullFromPolaroid = true;
        // The door's switch takes its state from polaroid 3, the one that asks for the player at
        // (0,0,-4) facing yaw 180.
        doorSwitch.polaroidScriptRef = polaroids[3];
        // The ending plane stands 0.2 before the door with a light child and starts inactive.
        var ending = Make("EndingPlane", new Vector3(0, 1.5f, -5.8f));
        Mesh(ending);
        Make("EndLight", Vector3.zero, ending).AddComponent<Light>();
        ending.SetActive(false);

        var mode = Make("GameMode", Vector3.zero).AddComponent<GameModeScript>();
        var tutorial = new[] { "Fire1 picks up a polaroid", "Fire1 carries, pushes and flips things",
            "Key 1 puts the polaroid away and brings it out", "Key 2 raises the camera",
            "Fire1 takes the photo", "Stand, look and set the room as in the polaroid" };
        mode.textMeshes = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Lines alternate between heights 2.2 and 1.9 at z 3, so Tutorial0, 2 and 4 share one
            // place and Tutorial1, 3 and 5 another. The size 6 must match the tutorial strings.
            mode.textMeshes[i] = Make("Tutorial" + i, new Vector3(0, 2.2f - 0.3f * (i % 2), 3));
            mode.textMeshes[i].AddComponent<TextMesh>().text = tutorial[i];
            mode.textMeshes[i].SetActive(false);
        }
        mode.polaroids = polaroids;
        mode.playerReference = playerScript;
        mode.endingPlaneRef = ending.transform;
        mode.doorRef = doorSwitch;

        var music = Make("Music", Vector3.zero);
        var source = music.AddComponent<AudioSource>();
        var manager = music.AddComponent<MusicManagerScript>();
        // The 4-second intro is both the manager's intro and the source's clip; with playOnAwake
        // it plays from load, and isPlaying holds for 4 seconds of Time.time.
        manager.intro = source.clip = new AudioClip("intro", 4);
        manager.loop = new AudioClip("loop", 8);
        source.playOnAwake = true;
    }
}
