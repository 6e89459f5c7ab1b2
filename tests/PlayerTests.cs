using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void JumpFlingsOppositeTheDragAndLandsBackInDefaultWithFeedback()
    {
        var player = Load("Level 1");
        float startX = player.transform.position.x;
        EngineHost.Run(1);
        Drag(540, 900, -100, -100);
        Release(0.3f);

        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.True(player.characterRB.velocity.x > 0 && player.transform.position.y > 1.5f);
        Assert.Contains("[sound] JumpSfx", Output);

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
        Assert.True(line.enabled);
        Assert.Equal(player.transform.position, line.GetPosition(line.positionCount - 1));

        EngineHost.Move(440, 800);
        EngineHost.Run(0.3f);
        Vector3 top = line.GetPosition(0), last = line.GetPosition(line.positionCount - 1);
        for (int i = 0; i < line.positionCount; i++)
            top = line.GetPosition(i).y > top.y ? line.GetPosition(i) : top;
        Assert.True(last.x > player.transform.position.x + 2);
        Assert.True(top.y > player.transform.position.y + 0.5f);
        Assert.Equal(Status.Default, player.playerStatus);

        Release(0.1f);
        Assert.False(line.enabled);
    }
}
