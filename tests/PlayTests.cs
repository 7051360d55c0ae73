/*
 * Plays whole scenarios through text commands and checks what a player would see: the menu, the
 * music, the opening thoughts and fade, the box, the block, the lever, a polaroid photo, labels
 * and the level-creation screenshot. Each test starts with Menu or Level, so the log and data
 * folder are fresh. Waits are in seconds.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Game;

/// <summary>One test for each thing the player can do, played as a player would.</summary>
public class PlayTests
{
    [Fact]
    public void MenuStartsTheLevelOnceAndQuitsOnce()
    {
        Menu();
        var menu = Get<MenuButtonClick>("Menu");
        // Each button is pressed twice, but the log holds one line for each, so the second press
        // does nothing.
        menu.clickStart();
        menu.clickStart();
        menu.clickExit();
        menu.clickExit();
        Engine.Frame();
        Assert.Equal("starting\nexiting\n", log.ToString().Replace("\r", ""));
        Assert.NotNull(Find("Player"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheIntroPlaysOnceThenTheLoopLoops()
    {
        Level();
        var music = Get<AudioSource>("Music");
        // At 3.9 seconds the intro clip is still playing; 20 seconds later the loop clip plays and
        // repeats.
        Play("wait 3.9");
        Assert.True(music.isPlaying);
        Assert.Equal("intro", music.clip.name);
        Play("wait 20");
        Assert.True(music.isPlaying);
        Assert.Equal("loop", music.clip.name);
        Assert.True(music.loop);
    }

    [Fact]
    public void FadeThoughtsTutorialAndEnding()
    {
        Level();
        Play("wait 1");
        Assert.Equal("Where am I?", Text("SpeechText"));
        // One second in, the fade is still mostly opaque, with alpha between 0.7 and 0.8.
        // Tutorial1 is shown, but Polaroid1 is not yet active.
        Assert.InRange(Get<Image>("Fade").color.a, 0.7f, 0.8f);
        Assert.NotNull(Find("Tutorial1"));
        Assert.Null(Find("Polaroid1"));
        // At 5.5 seconds the first line is cleared and the fade is nearly gone; the next lines
        // read at 6.5 and 12.5 seconds.
        Play("wait 4.5");
        Assert.Equal("", Text("SpeechText"));
        Assert.True(Get<Image>("Fade").color.a < 0.05f);
        Play("wait 1");
        Assert.Equal("What is this place?", Text("SpeechText"));
        Play("wait 6");
        Assert.Equal("How do I get out of here?", Text("SpeechText"));

        // Picking up Polaroid0 swaps Tutorial0 for Tutorial3, and Alpha2 swaps Tutorial2 for
        // Tutorial5.
        Play("go 0 5", "lookat Polaroid0", "press Fire1");
        Assert.Null(Find("Tutorial0"));
        Assert.NotNull(Find("Tutorial3"));
        Play("press Alpha2", "wait 1.2");
        Assert.Null(Find("Tutorial2"));
        Assert.NotNull(Find("Tutorial5"));

        // Marking polaroids[3] done by hand leads to the ending within ten seconds: the pointer is
        // gone, the end light is at 8, the fade is opaque white, the controller is off and the end
        // text is mostly shown.
        Get<GameModeScript>("GameMode").polaroids[3].completed = true;
        Play("wait 10");
        Assert.Null(Find("Pointer"));
        Assert.Equal(8, Get<Light>("EndLight").intensity);
        Assert.Equal(new Color(1, 1, 1, 1), Get<Image>("Fade").color);
        Assert.False(Get<FirstPersonController>("Player").enabled);
        Assert.True(Get<Text>("EndText").color.a > 0.5f);
    }

    [Fact]
    public void TheBoxIsCarriedTurnedAndDropped()
    {
        Level();
        var box = Find("Box").transform;
        var view = Find("FirstPersonCharacter").transform;
        // Alpha2 while carrying does not enter photo mode. A one-second hold of Q leaves the box
        // at a world yaw of 50 degrees, within half a degree, and 1.5 units ahead of the view.
        Play("go 2 1.5", "lookat Box", "press Fire1", "press Alpha2", "wait 1.2", "hold Q 1");
        Assert.Same(view, box.parent);
        Near(view.position + view.forward * 1.5f, box.position);
        Assert.Equal(50, box.rotation.eulerAngles.y, 0.5);
        Assert.True(Get<Canvas>("Canvas_InteractWithPhysicsObject").enabled);
        Assert.False(Get<PlayerScript>("Player").takingPhotoMode);
        Play("press Fire1");
        // Dropping lets the box fall; 0.2 seconds later it is kinematic again and the canvas is
        // hidden.
        Assert.Null(box.parent);
        Assert.False(box.GetComponent<Rigidbody>().isKinematic);
        Play("wait 0.2");
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Get<Canvas>("Canvas_InteractWithPhysicsObject").enabled);

        // A touch while it rests does not drop it at once on the next pickup.
        Find("Block").transform.position = box.position;
        Play("wait 1", "lookat Box", "press Fire1", "wait 0.1");
        Assert.Same(view, box.parent);
    }

    [Fact]
    public void TheBlockIsPushedAndPulledAStep()
    {
        Level();
        var block = Find("Block").transform;
        // Fire1 leaves the block at x -2, and Fire2 then brings it one unit back toward the
        // player, to x -3.
        Play("go -5 6.5", "lookat Block", "press Fire1", "wait 0.5");
        Near(new Vector3(-2, 0.5f, 6.5f), block.position);
        Play("press Fire2", "wait 0.5");
        Near(new Vector3(-3, 0.5f, 6.5f), block.position);
    }

    [Fact]
    public void TheLeverTogglesItsTargetAndTilts()
    {
        Level();
        var lever = Get<SwitchScript>("Lever");
        // On, Lamp is found and the lever is tilted 45 degrees about z; off, Find no longer
        // returns Lamp and the tilt is back to 0.
        Play("go 4 4", "lookat Lever", "press Fire1", "wait 4");
        Assert.True(lever.isOn);
        Assert.NotNull(Find("Lamp"));
        Assert.Equal(45, lever.transform.rotation.eulerAngles.z, 0.01);
        Play("press Fire1", "wait 4");
        Assert.False(lever.isOn);
        Assert.Null(Find("Lamp"));
        Assert.Equal(0, lever.transform.rotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void APhotoFromTheRightSpotCompletesThePolaroid()
    {
        Level();
        var polaroid = Get<PolaroidLevelScript>("Polaroid0");
        // The first shot, from x -6, fails: the caption says to try again and the camera, box and
        // lever ghosts appear. Twenty seconds after the next Fire1, the box ghost is gone.
        Play("go 0 5", "lookat Polaroid0", "press Fire1", "go -6 1", "face 0 0", "press Alpha2", "wait 1.2");
        Assert.True(Get<Camera>("AimCamera").enabled);
        Play("press Fire1", "wait 1.5");
        Assert.Contains("Sound camera", log.ToString());
        Assert.Equal("Try again", Text("CaptionText"));
        Assert.Equal("Something is not quite right.", Text("LineText"));
        Assert.NotNull(Find("GhostCamera0"));
        Assert.NotNull(Find("BoxGhost"));
        Assert.NotNull(Find("LeverGhost"));
        Play("press Fire1", "wait 20");
        Assert.Null(Find("BoxGhost"));

        // The box is carried to 0, 3.5 and dropped, the lever is turned on, and the shot is
        // retaken from 0, 1 facing ahead, which completes the polaroid.
        Play("go 2 1.5", "lookat Box", "press Fire1", "go 0 3.5", "face 0 0", "wait 0.1", "press Fire1",
            "go 4 4", "lookat Lever", "press Fire1",
            "go 0 1", "face 0 0", "press Alpha1", "press Alpha2", "wait 1.2", "press Fire1", "wait 1.5");
        Assert.Equal("Complete", Text("CaptionText"));
        Assert.Equal("Just like the picture.", Text("LineText"));
        // Dismissing the result puts the polaroid at (0, 1.6, 7.5) with the photo on its second
        // material, and it unlocks Polaroid1.
        Play("press Fire1", "wait 1");
        Assert.False(Get<Canvas>("Canvas_PolaroidPhoto").enabled);
        Assert.Null(polaroid.transform.parent);
        Near(new Vector3(0, 1.6f, 7.5f), polaroid.transform.position);
        var photo = polaroid.completedPolaroidPhoto.GetComponent<MeshRenderer>();
        Assert.True(photo.enabled);
        Assert.NotNull(photo.materials[1].mainTexture);
        Assert.NotNull(Find("Polaroid1"));

        // A finished polaroid can't be picked up again, and outside level creation no screenshot
        // is saved.
        Play("go 0 5", "lookat Polaroid0", "press Fire1");
        Assert.Null(Get<PlayerScript>("Player").selectedPolaroid);
        Assert.Empty(Directory.GetFiles(Application.dataPath + "/SavedScreenshots"));
    }

    [Fact]
    public void LabelsRiseAndGoAndAThoughtShowsOnce()
    {
        Level();
        Play("go 2 1.5", "lookat Box", "wait 0.5");
        // Half a second in, the label is part way faded in; at 1.7 seconds it is opaque and the
        // thought shows.
        var label = Get<TextMesh>("Label(Clone)");
        Assert.Equal("Box", label.text);
        Assert.InRange(label.color.a, 0.1f, 0.9f);
        Assert.Equal("box", label.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Play("wait 1.2");
        Assert.Equal(1, label.color.a);
        Assert.Equal("I have seen this box before.", Get<TextMesh>("Thought(Clone)").text);
        // Looking away removes the label within 0.1 seconds and the thought within 5; looking back
        // makes a new label but no second thought.
        Play("face 180 0", "wait 0.1");
        Assert.Null(Find("Label(Clone)"));
        Play("wait 5");
        Assert.Null(Find("Thought(Clone)"));
        Play("lookat Box", "wait 2");
        Assert.NotNull(Find("Label(Clone)"));
        Assert.Null(Find("Thought(Clone)"));

        // Back on an object whose label went, while another's shows: its own label comes.
        Play("go 0.5 4", "lookat Block", "wait 0.5", "lookat Lever", "wait 0.5", "lookat Block", "wait 0.5");
        Assert.Equal("Block", Get<TextMesh>("Label(Clone)").text);
    }

    [Fact]
    public void LevelCreationFramesLogsAndSavesEachShot()
    {
        Level(levelCreation: true);
        // Because Screenshot0.png already exists, the shot is saved as Screenshot1.png.
        File.WriteAllBytes(Application.dataPath + "/SavedScreenshots/Screenshot0.png", new byte[0]);
        Play("face 30 10", "press Alpha2", "wait 1.2", "press Fire1");
        var camera = Find("PhotoCamera");
        Assert.Equal(45, camera.GetComponent<Camera>().fieldOfView);
        Assert.True(camera.GetComponent<ColorCorrectionCurves>().enabled);
        Assert.True(camera.GetComponent<VignetteAndChromaticAberration>().enabled);
        Assert.True(camera.GetComponent<NoiseAndGrain>().enabled);
        // The logs show the camera 0.6 above the player, with face 30 10 read as yaw 30 and pitch
        // 10.
        Assert.Contains("Player (0.00, 1.00, 0.00) (10.00, 30.00, 0.00)", log.ToString());
        Assert.Contains("Cam (0.00, 1.60, 0.00) (10.00, 30.00, 0.00)", log.ToString());
        byte[] png = File.ReadAllBytes(Application.dataPath + "/SavedScreenshots/Screenshot1.png");
        // The file begins with the PNG signature, and the IHDR width and height, at bytes 16 and
        // 20, are both 512.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Equal(512, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
        Assert.Equal(512, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
    }
}
