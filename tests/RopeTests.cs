/*
 * Checks Obi ropes in Level 2: swinging on a rope, releasing with a cooldown, resetting particles
 * and the colour helpers. Colors reads each particle's colour from the solver in the rope's
 * particle order.
 */
using System.Linq;
using Obi;
using UnityEngine;
using Xunit;

public class RopeTests : GameTest
{
    static ObiRope Rope(string name) => EngineHost.Objects.First(go => go.name == name).GetComponent<ObiRope>();
    static Color[] Colors(ObiRope rope) => rope.solverIndices.Select(i => rope.solver.colors[i]).ToArray();

    static PlayerController JumpToRope() => LoadAndJump("Level 2", -100, -100, 0.6f);

    [Fact]
    public void TouchingTheRopeGrabsItsNearestPointToSwingOnUntilAReleaseWithCooldown()
    {
        var player = JumpToRope();
        var controller = Rope("Rope").GetComponent<RopeController>();
        var rope = controller.rope;
        Assert.Equal(Status.OnSling, player.playerStatus);
        // Attachment 3 of the rope holds the player's left forearm.
        Assert.Same(player.leftForeArm, controller.playerAttachments[3].target);
        Assert.Contains("[sound] HoldSfx", Output);

        Vector3 anchor = rope.GetParticlePosition(rope.solverIndices[0]);
        float left = float.MaxValue, right = float.MinValue;
        for (int i = 0; i < 160; i++)
        {
            EngineHost.Run(0.05f);
            // Over eight seconds the forearm stays 5.5 to 6.05 units from the first particle while
            // the player swings past the anchor.
            Assert.InRange(Vector3.Distance(anchor, player.leftForeArm.position), 5.5f, 6.05f);
            left = Mathf.Min(left, player.transform.position.x);
            right = Mathf.Max(right, player.transform.position.x);
        }
        Assert.True(right > anchor.x + 1 && left < right - 2);
        Assert.Equal(Status.OnSling, player.playerStatus);

        Drag(540, 900, -100, -100, 0.1f);
        Release(0.1f);
        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.False(player.isOnRope);
        // Releasing zeroes the break threshold and logs a cooldown; half a second later the
        // attachment targets the rope's own transform again.
        Assert.Equal(0f, controller.playerAttachments[3].breakThreshold);
        Assert.Contains("Tried connecting to rope while its on cooldown", Output);
        EngineHost.Run(0.5f);
        Assert.Same(rope.transform, controller.playerAttachments[3].target);
        Assert.NotEqual(new Vector3(3, 3, 0), rope.GetParticlePosition(rope.solverIndices[12]));

        // ResetBuddy returns particle 12 to (3, 3, 0) within 0.1 s.
        player.ResetBuddy();
        EngineHost.Run(0.1f);
        Assert.Equal(new Vector3(3, 3, 0), rope.GetParticlePosition(rope.solverIndices[12]));
    }

    [Fact]
    public void ColourHelpersColourTheParticlesByPhaseVelocityAndAtRandom()
    {
        Load("Level 2");
        EngineHost.Run(0.5f);
        // At rest the phase rope shows the first alphabet colour, the plain rope mid grey, and the
        // random rope varied colours whose red and blue sum to 1.
        Assert.All(Colors(Rope("PhaseRope")), c => Assert.Equal(ObiUtils.colorAlphabet[0], c));
        Assert.All(Colors(Rope("Rope")), c => Assert.Equal(new Color(0.5f, 0.5f, 0.5f), c));
        var random = Colors(Rope("RandomRope"));
        Assert.All(random, c => Assert.Equal(1f, c.r + c.b, 3));
        Assert.True(random.Distinct().Count() > 1);

        Drag(540, 900, -100, -100);
        Release(0.8f);
        // Swinging raises particle 12's red above that grey.
        var swinging = Colors(Rope("Rope"))[12];
        Assert.True(swinging.r > 0.5f);
    }
}
