/*
 * Drives Level 3 with the host's simulated touches and fixed frame steps, and checks each prop by
 * what can be read from it: pad heights, the box's children and printed sound lines, the harpoon's
 * shot and catch flags, the grapple's rigidbody and the dummy's velocity. Most tests load through
 * Jump, which waits a second and drags from the screen's middle. They then run set spans of
 * simulated time before asserting, so the values passed to Run are part of what is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Level3Tests : GameTest
{
    /// <summary>
    /// First throws when no object has the name, so a missing object fails at lookup; the grapple's
    /// absence is tested with FirstOrDefault instead.
    /// </summary>
    static GameObject Named(string name) => EngineHost.Objects.First(go => go.name == name);

    static PlayerController Jump(float dx, float dy, float wait) => LoadAndJump("Level 3", dx, dy, wait);

    [Fact]
    public void TrampolinePadUnderTheLandingSinksAndAllComeBackWhenLeft()
    {
        // A drag of (100, -100) lands the player on the middle pad, child 1, which sinks to -1.5
        // while child 0 stays at its rest height of 0.5.
        Jump(100, -100, 2);
        var pads = Named("Trampoline").transform;
        Assert.Equal(-1.5f, pads.GetChild(1).position.y, 4);
        Assert.Equal(0.5f, pads.GetChild(0).position.y);

        // A second, longer drag launches the player off the sunk pad.
        Drag(540, 900, 150, -100);
        EngineHost.Release();
        // Straight back up, all the way.
        for (int i = 0; i < 30; i++, EngineHost.Frame())
            Assert.Equal(-7f, pads.GetChild(1).position.x, 4);
        // After the 30 frames, the pad's x has never left -7 and its height is back at 0.5.
        Assert.Equal(0.5f, pads.GetChild(1).position.y, 4);
    }

    [Fact]
    public void TheLeftPadSinksUnderALandingOnTheLeftEndAndTheRightPadOnTheRightEnd()
    {
        var player = Load("Level 3");
        var pads = Named("Trampoline").transform;
        EngineHost.Run(0.5f);
        // Each pair is a drop height's x and the one pad expected to sink there: -8.2 sinks pad 0
        // and -5.8 sinks pad 2. A pad counts as sunk when its y is below 0.
        foreach (var (x, pad) in new[] { (-8.2f, 0), (-5.8f, 2) })
        {
            // The player is placed 3 units up and given a second to fall and settle.
            player.transform.position = new Vector3(x, 3, 0);
            EngineHost.Run(1);
            for (int i = 0; i < 3; i++)
                Assert.True(pads.GetChild(i).position.y < 0 == (i == pad));
        }
    }

    [Fact]
    public void DestructableBoxBreaksOnceOnAFastHitAndItsPiecesFlyAndVanish()
    {
        Jump(100, -100, 2);
        var box = Named("DestructableBox");
        // Child 0 is the intact box and child 1 its broken version.
        Assert.True(box.transform.GetChild(0).gameObject.activeSelf);

        Drag(540, 900, 150, -100);
        Release(0.3f);
        // A faster hit turns the collider off and swaps the intact child for the broken one.
        Assert.False(box.GetComponent<BoxCollider>().enabled);
        Assert.False(box.transform.GetChild(0).gameObject.activeSelf);
        var broken = box.transform.GetChild(1);
        Assert.True(broken.gameObject.activeSelf);
        // Single on the printed lines proves the break sound played exactly once, not once per
        // contact.
        Assert.Single(Output.Split('\n'), l => l == "[sound] BreakSfx");
        Assert.All(broken.GetComponentsInChildren<Rigidbody>(), rb => Assert.True(rb.velocity.x < -1));
        // Three seconds later every piece has been destroyed.
        EngineHost.Run(3);
        Assert.Equal(0, broken.childCount);
    }

    [Fact]
    public void HarpoonShootsAtThePlayerCarriesItBackLetsGoAndReloads()
    {
        // A wait of 0 hands control back right after the release, so the loop below can step frame
        // by frame, at most 120 frames, until the harpoon fires.
        var player = Jump(-60, -140, 0);
        var harpoon = Named("Harpoon").GetComponent<Harpoon>();
        float shot = 0;
        for (int i = 0; i < 120 && !harpoon.harpoonShot; i++, shot += EngineHost.FrameTime)
            EngineHost.Frame();
        Assert.True(harpoon.harpoonShot);
        EngineHost.Run(0.5f);
        Assert.True(harpoon.caughtPlayer);
        var hook = harpoon.transform.GetChild(1);
        // Half a second after the shot, the hook (child 1) holds the player at its own position.
        Assert.Equal(hook.position, player.transform.position);

        // 2.6 s later the hook has reeled the player to the muzzle (child 0). It lets go within
        // the next 0.5 s, but harpoonShot stays set for one more second while reloading.
        EngineHost.Run(2.6f);
        Vector3 muzzle = harpoon.transform.GetChild(0).position;
        Assert.Equal(muzzle, hook.position);
        Assert.Equal(muzzle, player.transform.position);
        Assert.True(harpoon.caughtPlayer);
        EngineHost.Run(0.5f);
        Assert.False(harpoon.caughtPlayer);
        Assert.True(harpoon.harpoonShot);
        EngineHost.Run(1);
        Assert.False(harpoon.harpoonShot);

        // The rotation's z is used as the aim, so a change shows the harpoon turns again after
        // reloading.
        var aim = harpoon.transform.rotation.z;
        EngineHost.Run(3);
        Assert.NotEqual(aim, harpoon.transform.rotation.z);
        Assert.False(harpoon.caughtPlayer);
        // The released player is back in the Default status and can jump away past the muzzle.
        Assert.Equal(Status.Default, player.playerStatus);
        Drag(540, 900, -100, -100);
        Release(0.3f);
        Assert.Equal(Status.InAir, player.playerStatus);
        Assert.True(player.transform.position.x > muzzle.x + 1);
    }

    [Fact]
    public void HarpoonPullsOnceAShotSoTheNextShotRightAfterTheReloadKeepsItsCatch()
    {
        var player = Load("Level 3");
        var harpoon = Named("Harpoon").GetComponent<Harpoon>();
        for (int shot = 0; shot < 2; shot++)
        {
            for (int i = 0; i < 300 && !harpoon.harpoonShot; i++)
            {
                // The player is pinned 3 units along the harpoon's up axis every frame, up to 300
                // frames, so the aim finds it. The second pass checks that a shot fired right
                // after a reload still holds its catch 1.9 s later.
                player.transform.position = harpoon.transform.position + harpoon.transform.up * 3;
                EngineHost.Frame();
            }
            EngineHost.Run(1.9f);
            Assert.True(harpoon.harpoonShot && harpoon.caughtPlayer);
            EngineHost.Run(2.7f);
            Assert.False(harpoon.harpoonShot);
        }
    }

    [Fact]
    public void ReleaseInTheAirThrowsTheGrappleThatPullsThePlayerToATaggedHitButNotToTheFloor()
    {
        var player = Jump(100, -100, 0.2f);
        // A jump is only 0.2 s into the air here, and no grapple has been thrown yet.
        Assert.Null(EngineHost.Objects.FirstOrDefault(go => go.name == "Grapple(Clone)"));
        // A drag straight down throws the grapple at the floor: it lands below 0.5 and stays
        // non-kinematic, so nothing pulls the player.
        Drag(540, 900, 0, 100, 0.1f);
        Release(0.3f);
        var floorHit = Named("Grapple(Clone)").GetComponent<Grapple>();
        Assert.True(floorHit.transform.position.y < 0.5f);
        Assert.False(floorHit.grappleRb.isKinematic);

        Drag(540, 900, 100, -100, 0.1f);
        Release(0.1f);
        var grapple = Named("Grapple(Clone)").GetComponent<Grapple>();
        // A drag of (100, -100) throws it up and to the left. Half a second later it is frozen in
        // place, and after 0.75 s more the player has been pulled within 0.5 of it.
        Assert.True(grapple.grappleRb.velocity.x < -10 && grapple.grappleRb.velocity.y > 5);
        EngineHost.Run(0.5f);
        Assert.True(grapple.grappleRb.isKinematic);
        Assert.Equal(RigidbodyConstraints.FreezeAll, grapple.grappleRb.constraints);
        EngineHost.Run(0.75f);
        Assert.InRange(Vector3.Distance(player.transform.position, grapple.transform.position), 0f, 0.5f);
    }

    [Fact]
    public void PracticeDummyHopsAfterTwoGroundedSecondsWithStrongerFallAndCappedSpeed()
    {
        Load("Level 3");
        var dummy = Named("PracticeDummy");
        var rb = dummy.GetComponent<Rigidbody>();
        // 2.2 s covers the two grounded seconds before the hop, after which the dummy is above 1
        // and its sound is printed.
        EngineHost.Run(2.2f);
        Assert.Contains("[sound] DummySfx", Output);
        Assert.True(dummy.transform.position.y > 1);

        rb.velocity = new Vector3(0, -1, 0);
        EngineHost.Frame();
        EngineHost.Frame();
        // The expected value is -1 - 4 × 9.81 × 0.02, about -1.785, matched to two decimals. This
        // is more than plain gravity adds over these two frames.
        Assert.Equal(-1 - 4 * 9.81f * 0.02f, rb.velocity.y, 2);
        rb.velocity = new Vector3(100, 0, 0);
        EngineHost.Frame();
        EngineHost.Frame();
        // A push of 100 sideways comes out near 20 two frames later, so the speed is capped.
        Assert.InRange(rb.velocity.magnitude, 19f, 20.5f);
    }
}
