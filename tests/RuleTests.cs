/*
 * Checks single rules by setting state directly, then calling a script or running short waits. The
 * rules covered are which polaroid criterion fails and which ghost shows, how the block moves,
 * when a pickup is cancelled or dropped, when a label is remade, a switch that starts on, and a
 * one-time unlock.
 */
using System;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules that the player's actions rest on.</summary>
public class RuleTests
{
    [Fact]
    public void CompletionFailsOnEachCriterionShowsItsGhostForTwentySecondsAndStaysOnceSet()
    {
        Level();
        Play("wait 0.1");
        var polaroid = Get<PolaroidLevelScript>("Polaroid0");
        var player = Find("Player").transform;
        var playerScript = player.GetComponent<PlayerScript>();
        var box = Find("Box").transform;
        var lever = Get<SwitchScript>("Lever");
        GameObject cameraGhost = polaroid.ghostCamera, boxGhost = polaroid.moveableObjectGhosts[0], leverGhost = polaroid.switchObjectGhosts[0];
        // Resets a passing pose: the player at (0, 1, 1) facing +z, the box at (0, 1.6, 5), the
        // lever on and Polaroid0 held. It then applies one change and returns the completion
        // check, releasing the polaroid afterwards.
        bool Check(Action spoil)
        {
            player.position = new Vector3(0, 1, 1);
            player.rotation = Quaternion.identity;
            box.position = new Vector3(0, 1.6f, 5);
            lever.isOn = true;
            playerScript.pickUpTarget = polaroid.transform;
            spoil();
            bool success = polaroid.CheckForCompletion();
            playerScript.pickUpTarget = null;
            return success;
        }

        // Standing six units off fails and shows the camera ghost, which is still active at 19.9
        // seconds and gone at 20.1.
        Assert.False(Check(() => player.position = new Vector3(6, 1, 1)));
        Assert.True(cameraGhost.activeInHierarchy);
        Play("wait 19.9");
        Assert.True(cameraGhost.activeInHierarchy);
        Play("wait 0.2");
        Assert.False(cameraGhost.activeInHierarchy);
        // Only the failed criterion's ghost shows: a 30 degree turn shows the camera ghost but not
        // the box ghost. A box 0.6 units off and a lever turned off each show their own ghost.
        Assert.False(Check(() => player.rotation = Quaternion.Euler(0, 30, 0)));
        Assert.True(cameraGhost.activeInHierarchy);
        Assert.False(boxGhost.activeInHierarchy);
        Assert.False(Check(() => box.position = new Vector3(0, 1.6f, 5.6f)));
        Assert.True(boxGhost.activeInHierarchy);
        Assert.False(leverGhost.activeInHierarchy);
        Assert.False(Check(() => lever.isOn = false));
        Assert.True(leverGhost.activeInHierarchy);
        // Not holding the polaroid also fails, and no failure sets completed.
        Assert.False(Check(() => playerScript.pickUpTarget = null));
        Assert.False(polaroid.completed);

        Assert.True(Check(() => { }));
        // A 3 degree tilt on two axes still passes, and once the polaroid is completed the flag
        // stays set when a later check fails.
        Assert.True(Check(() => player.rotation = Quaternion.Euler(-3, -3, 0)));
        Assert.False(Check(() => lever.isOn = false));
        Assert.True(polaroid.completed);

        var second = Get<GameModeScript>("GameMode").polaroids[1];
        // The second polaroid's object becomes active when that polaroid is completed from (6, 1,
        // 0) facing +x.
        Assert.False(second.objectToCreate.activeInHierarchy);
        player.position = new Vector3(6, 1, 0);
        player.rotation = Quaternion.Euler(0, 90, 0);
        playerScript.pickUpTarget = second.transform;
        Assert.True(second.CheckForCompletion());
        Assert.True(second.objectToCreate.activeInHierarchy);
    }

    [Fact]
    public void PushFollowsTheLargerOffsetIgnoresAPressWhileMovingAndGoesBackOnContact()
    {
        Level();
        var block = Find("Block").transform;
        // The block ends one unit nearer the player, at z 5.5. From x -3.5, z 3, the z offset is
        // far larger than the half-unit x offset, so the move is along z, and the second press,
        // made during the move, adds nothing.
        Play("go -3.5 3", "lookat Block", "press Fire2", "press Fire2", "wait 0.5");
        Near(new Vector3(-3, 0.5f, 5.5f), block.position);
        // A second push is past z 6.6 after 0.1 seconds and comes back to 6.5 on contact.
        Play("lookat Block", "press Fire1", "wait 0.5", "lookat Block", "press Fire1", "wait 0.1");
        Assert.True(block.position.z > 6.6f);
        Play("wait 0.5");
        Near(new Vector3(-3, 0.5f, 6.5f), block.position);
    }

    [Fact]
    public void PickUpOverlappingAtOnceIsCancelledAndLaterContactDropsAtTheLastFreeSpot()
    {
        Level();
        var box = Find("Box").transform;
        var player = Get<PlayerScript>("Player");
        box.position = new Vector3(-1.5f, 1.6f, 7.3f);
        // Picking the box up from one unit behind it is cancelled within 0.1 seconds: the box has
        // no parent, there is no target, and the box has not moved.
        Play("go -1.5 6.3", "face 0 0", "press Fire1", "wait 0.1");
        Assert.Null(box.parent);
        Assert.Null(player.pickUpTarget);
        Near(new Vector3(-1.5f, 1.6f, 7.3f), box.position);

        // From z 5.5 the pickup holds; stepping forward to z 6.5 releases the box at z 7.5.
        Play("go -1.5 5.5", "press Fire1", "wait 0.2");
        Assert.NotNull(box.parent);
        Play("go -1.5 6.5");
        Assert.Null(box.parent);
        Assert.False(player.holdingObject);
        Near(new Vector3(-1.5f, 1.6f, 7.5f), box.position);
    }

    [Fact]
    public void ALabelIsMadeOnceKeptWhileLookedAtAndMadeAgainAfterItWent()
    {
        Level();
        Play("go 4 4", "lookat Lever", "wait 0.5");
        var label = Get<TextMesh>("Label(Clone)");
        // One label is made, and the lever press changes its text without making a new one; after
        // looking away, a new instance replaces it.
        Assert.Equal(1, Count("Label(Clone)"));
        Assert.Equal("Lever: off", label.text);
        Play("press Fire1", "wait 0.1");
        Assert.Same(label, Get<TextMesh>("Label(Clone)"));
        Assert.Equal("Lever: on", label.text);
        Play("face 180 0", "wait 0.1");
        Assert.Equal(0, Count("Label(Clone)"));
        Play("lookat Lever", "wait 0.2");
        Assert.NotSame(label, Get<TextMesh>("Label(Clone)"));

        Play("go 0 5", "lookat Polaroid0", "wait 0.2");
        // The polaroid's label follows its completed flag within 0.1 seconds.
        Assert.Equal("Photo 0: to take", Get<TextMesh>("Label(Clone)").text);
        Get<PolaroidLevelScript>("Polaroid0").completed = true;
        Play("wait 0.1");
        Assert.Equal("Photo 0: done", Get<TextMesh>("Label(Clone)").text);
    }

    [Fact]
    public void ASwitchThatStartsOnIsOnWithItsTargetAndLeverAtOnce()
    {
        Level();
        var lever = Get<SwitchScript>("Lever");
        // With startOn set before any frame, the lever is on, Lamp is active and the lever is
        // tilted 45 degrees 0.02 seconds in.
        lever.startOn = true;
        Play("wait 0.02");
        Assert.True(lever.isOn);
        Assert.NotNull(Find("Lamp"));
        Assert.Equal(45, lever.transform.rotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void FurtherPolaroidsAreUnlockedOnlyOnce()
    {
        Level();
        Play("wait 5");
        var mode = Get<GameModeScript>("GameMode");
        mode.polaroids[0].completed = true;
        Play("wait 0.1");
        // Completing the first polaroid activates the third; once switched off by hand, the third
        // is not turned on again.
        Assert.True(mode.polaroids[2].gameObject.activeInHierarchy);
        mode.polaroids[2].gameObject.SetActive(false);
        Play("wait 0.1");
        Assert.False(mode.polaroids[2].gameObject.activeInHierarchy);
    }
}
