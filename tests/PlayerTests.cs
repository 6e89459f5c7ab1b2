/*
 * Drives the player with scripted touches and fixed runs of simulated time, then checks status,
 * rigidbody, rig poses and the logged sound, particle and vibration lines in Output. Each test
 * loads a level, drags from a screen point by an offset and releases. The wall tests share a
 * helper that leaves the player on the left wall.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void JumpFlingsOppositeTheDragAndLandsBackInDefaultWithFeedback()
    {
        var player = Load("Level 1");
        float startX = player.transform.position.x;
        // The drag offset of (-100, -100) must send the player right and up, against the drag.
        EngineHost.Run(1);
        Drag(540, 900, -100, -100);
        Release(0.3f);

        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.True(player.characterRB.velocity.x > 0 && player.transform.position.y > 1.5f);
        Assert.Contains("[sound] JumpSfx", Output);

        // Landing must restore Default and produce the hold sound, hold particles and a 20 ms
        // vibration.
        EngineHost.Run(3);
        Assert.Equal(Status.Default, player.playerStatus);
        Assert.True(player.transform.position.x > startX + 1);
        Assert.Contains("[sound] HoldSfx", Output);
        Assert.Contains("[particles] HoldParticles(Clone)", Output);
        Assert.Contains("[vibrate] 20 ms", Output);
    }

    [Fact]
    public void ReleaseWithoutDragIsLoggedAndTheGameGoesOn()
    {
        var player = Load("Level 1");
        // A press released with no move in between must only log the exception: status stays
        // Default and a later drag still jumps.
        EngineHost.Press(540, 900);
        Release(0.2f);

        Assert.Contains("[exception] NullReferenceException", Output);
        Assert.Equal(Status.Default, player.playerStatus);
        Drag(540, 900, 100, -100);
        Release(0.2f);
        Assert.True(player.characterRB.velocity.x < 0);
    }

    [Fact]
    public void TrajectoryLineShowsThePredictedPathWhileDragging()
    {
        var player = Load("Level 1");
        var line = player.trajectoryDrawer.GetComponent<LineRenderer>();
        EngineHost.Run(0.5f);
        EngineHost.Press(540, 900);
        EngineHost.Run(0.1f);
        // Just after the press the drag has zero length, so the predicted path ends on the player.
        Assert.True(line.enabled);
        Assert.Equal(player.transform.position, line.GetPosition(line.positionCount - 1));

        // After moving 100 px left and up, the path must end more than 2 units right of the player
        // and peak more than 0.5 above them, while the player stays in Default.
        EngineHost.Move(440, 800);
        EngineHost.Run(0.3f);
        Vector3 top = line.GetPosition(0), last = line.GetPosition(line.positionCount - 1);
        for (int i = 0; i < line.positionCount; i++)
            top = line.GetPosition(i).y > top.y ? line.GetPosition(i) : top;
        Assert.True(last.x > player.transform.position.x + 2);
        Assert.True(top.y > player.transform.position.y + 0.5f);
        Assert.Equal(Status.Default, player.playerStatus);

        ReleaseAlongTheLine(player, 0.4f);
        Assert.False(line.enabled);
    }

    /// <summary>Drags, releases and returns the time from touchdown to Default.</summary>
    static float LandingDelay(PlayerController player, float dx)
    {
        Drag(540, 900, dx, -100);
        EngineHost.Release();
        float t = 0, landed = -1;
        bool falling = false;
        // A touchdown counts only after the body has fallen faster than 1 unit/s, so the zero
        // vertical speed before launch or at the apex is ignored; touchdown at 1.20 s and Default
        // at 1.70 s returns 0.50.
        while (landed < 0 || player.playerStatus != Status.Default)
        {
            EngineHost.Frame();
            t += EngineHost.FrameTime;
            falling |= player.characterRB.velocity.y < -1;
            if (falling && landed < 0 && player.characterRB.velocity.y == 0)
                landed = t;
        }
        return t - landed;
    }

    [Fact]
    public void LandingSwitchesToDefaultHalfASecondAfterTouchdownWhateverTheStandingTime()
    {
        var player = Load("Level 1");
        EngineHost.Run(1);
        // Both jumps, made after different standing times, must reach Default 0.45 to 0.55 s after
        // touchdown.
        Assert.InRange(LandingDelay(player, -100), 0.45f, 0.55f);
        EngineHost.Run(1.25f);
        Assert.InRange(LandingDelay(player, 100), 0.45f, 0.55f);
    }
}

public class WallAndPoseTests : GameTest
{
    PlayerController FlyToWall()
    {
        var player = Load("Level 1");
        EngineHost.Run(1);
        // A positive x offset flings the player left onto the left wall.
        Drag(540, 900, 100, -100);
        Release(1.5f);
        return player;
    }

    [Fact]
    public void FlyingIntoTheWallSticksAndADragAndReleaseJumpsOff()
    {
        var player = FlyToWall();
        Assert.Equal(Status.OnWall, player.playerStatus);
        Assert.Equal(Side.Left, player.side);
        Assert.True(player.characterRB.isKinematic);
        Assert.Equal(-4f, player.leftForeArm.position.x, 2);
        Assert.Contains("[sound] HoldSfx", Output);
        var hanging = player.transform.position;
        EngineHost.Run(1);
        // The kinematic body must not move during a full second on the wall.
        Assert.Equal(hanging, player.transform.position);

        Drag(540, 900, -100, -100, 0.1f);
        Release(0.2f);
        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.False(player.characterRB.isKinematic);
        Assert.True(player.characterRB.velocity.x > 0);
    }

    [Fact]
    public void PosesFollowStatusAndSideAndAJumpLetsTheRigGo()
    {
        var player = FlyToWall();
        // Index 1 is checked as the hips and index 2 as the left forearm; on the wall only the
        // forearm has its rotation frozen.
        var hips = player.ragdollRBs[1];
        var leftForeArm = player.ragdollRBs[2];
        Assert.Equal(new Vector3(0.2f, -0.2f, 0), hips.transform.localPosition);
        Assert.InRange(leftForeArm.transform.localPosition.y, 0.7f, 1f);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, leftForeArm.constraints);
        Assert.Equal(RigidbodyConstraints.None, player.ragdollRBs[3].constraints);

        Drag(540, 900, -100, -100, 0.1f);
        EngineHost.Release();
        // A tenth of a second after jumping off, the forearm is freed and the body is limited to
        // the XY plane, yet the hips still keep the wall offset.
        EngineHost.Run(0.1f);
        Assert.Equal(RigidbodyConstraints.None, leftForeArm.constraints);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, player.characterRB.constraints);
        Assert.Equal(new Vector3(0.2f, -0.2f, 0), hips.transform.localPosition);

        EngineHost.Run(3);
        Assert.Equal(Status.Default, player.playerStatus);
        Assert.Equal(Vector3.zero, hips.transform.localPosition);
        Assert.Equal(new Vector3(-0.6f, 0.3f, 0), leftForeArm.transform.localPosition);
    }
}
