/*
 * Checks level props by loading Level 2, jumping into them and reading the cannon, the player's
 * velocity and camera lens, the turbine's fan and the logged effects. Find returns the first
 * component of a given type among the engine's objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests : GameTest
{
    static T Find<T>() => EngineHost.Objects.Select(go => go.GetComponent<T>()).First(c => c != null);

    [Fact]
    public void CannonLoadsTurnsWithTheDragAndFiresAlongItsUpAxis()
    {
        var player = LoadAndJump("Level 2", 100, -100, 3);
        var cannon = player.cannon;
        // Inside the cannon the mesh is hidden and the player sits on the muzzle.
        Assert.Equal(Status.InCannon, player.playerStatus);
        Assert.False(player.mesh.enabled);
        Assert.Equal(cannon.muzzlePos.position, player.transform.position);
        Assert.Equal(0.01f, player.trajectoryDrawer.updateTime);
        Assert.InRange(player.vrCam.m_Lens.FieldOfView, 13f, 60f);

        EngineHost.Press(540, 900);
        EngineHost.Frame();
        // Dragging 100 px right turns the cannon to 90 degrees about z, and the predicted path
        // then ends left of the muzzle, against the drag.
        EngineHost.Move(640, 900);
        EngineHost.Run(0.3f);
        Assert.Equal(90f, cannon.transform.localEulerAngles.z, 2);
        var line = player.trajectoryDrawer.GetComponent<LineRenderer>();
        Assert.True(line.GetPosition(line.positionCount - 1).x < cannon.muzzlePos.position.x - 2);

        Release(0.1f);
        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.True(player.mesh.enabled);
        Assert.True(player.characterRB.velocity.x < -5);
        Assert.Contains("[sound] CannonSfx", Output);
        Assert.Contains("[particles] CannonParticles(Clone) at (-5.50, 4.00)", Output);
        Assert.Contains("[vibrate] default", Output);
        EngineHost.Run(1.5f);
        Assert.Equal(80f, player.vrCam.m_Lens.FieldOfView);
    }

    [Fact]
    public void CannonPreviewLiesOnTheRealFlight()
    {
        var player = LoadAndJump("Level 2", 100, -100, 1);
        Assert.Equal(Status.InCannon, player.playerStatus);
        EngineHost.Press(540, 900);
        EngineHost.Frame();
        EngineHost.Move(440, 800);
        EngineHost.Run(0.3f);
        ReleaseAlongTheLine(player, 0.4f);
        Assert.Equal(Status.InAir, player.playerStatus);
    }

    [Fact]
    public void MovingCannonLoopsThroughItsPoints()
    {
        Load("Level 2");
        // Last takes the final cannon in the object list, which this test treats as the moving
        // one.
        var cannon = EngineHost.Objects.Select(go => go.GetComponent<Cannon>()).Last(c => c != null).transform;
        float min = float.MaxValue, back = float.MinValue;
        for (int i = 0; i < 120; i++)
        {
            EngineHost.Run(0.05f);
            min = Mathf.Min(min, cannon.position.x);
            // Over 120 samples of 0.05 s, back keeps the greatest x only after the cannon has
            // passed -18.9, so it measures the return after the leftmost point.
            back = min < -18.9f ? Mathf.Max(back, cannon.position.x) : back;
        }
        Assert.InRange(min, -20f, -18.9f);
        Assert.InRange(back, -15.1f, -14f);
    }

    [Fact]
    public void BouncerPushesThePlayerUpWithItsSound()
    {
        var player = LoadAndJump("Level 2", -150, 0, 1.3f);
        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.True(player.characterRB.velocity.y > 3);
        Assert.Contains("[sound] BounceSfx", Output);

        // Set down on it, the player gets one push, bounceForce 32 on its mass 4, not one a collider.
        player.transform.position = new Vector3(8, 1, 0);
        // With no starting velocity, 32 / 4 gives 8 units/s, less about 0.5 lost to gravity over
        // 0.05 s, hence the range of 7 to 8.
        player.characterRB.velocity = Vector3.zero;
        EngineHost.Run(0.05f);
        Assert.InRange(player.characterRB.velocity.y, 7f, 8f);
    }

    [Fact]
    public void TurbineSpinsAndLiftsBodiesInsideIt()
    {
        var player = LoadAndJump("Level 2", 150, 0, 1);
        var fan = Find<Turbine>().transform.GetChild(0);
        Quaternion before = fan.rotation;
        float rising = player.characterRB.velocity.y;
        // Dividing the speed change by 0.25 gives the rate: 32 less a gravity of 9.81 is about 22.
        EngineHost.Run(0.25f);
        // The body alone gets windForce 32 a second each second, less gravity.
        Assert.InRange((player.characterRB.velocity.y - rising) / 0.25f, 20f, 24f);
        EngineHost.Run(0.35f);
        Assert.True(player.transform.position.y > 4);
        // A changed rotation z shows the fan has turned.
        Assert.NotEqual(before.z, fan.rotation.z);
    }
}
