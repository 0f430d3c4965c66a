/*
 * Checks PlayerMovement, the character switcher and the camera and movement zones by setting axes
 * and keys on a Host and reading the rigidbody, transform and animator after each frame. Player
 * builds a Player-tagged body with a Rigidbody, an animator and two footstep sources, then runs
 * one frame. Touching another body through host.Enter puts a player on the ground.
 */
using Unity.Cinemachine;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    readonly Host host = new Host();

    PlayerMovement Player(bool controllable = true)
    {
        GameObject body = Scene.Body("Player").gameObject;
        body.AddComponent<Rigidbody>();
        PlayerMovement player = body.AddComponent<PlayerMovement>();
        player.isControllable = controllable;
        player.myAnimator = body.AddComponent<Animator>();
        player.footstepSource1 = body.AddComponent<AudioSource>();
        player.footstepSource2 = body.AddComponent<AudioSource>();
        host.Frame();
        return player;
    }

    static Rigidbody Body(PlayerMovement player) => player.GetComponent<Rigidbody>();

    [Fact]
    public void WalkingTurningJumpingAndFalling()
    {
        PlayerMovement player = Player();
        player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        host.Enter(player.GetComponent<Collider>(), Scene.Body());
        Body(player).linearVelocity = new Vector3(0f, 0.5f, 0f);

        host.SetAxis("Vertical", 1f);
        host.SetAxis("Horizontal", 1f);
        host.Frame();
        // At yaw 90 the body's forward is +x and its right is -z. Full Vertical plus Horizontal
        // input is scaled to length 5, so each part is 5/√2 ≈ 3.54, and the y speed of 0.5 is
        // kept.
        float diagonal = 5f / Mathf.Sqrt(2f);
        Scene.Near(new Vector3(diagonal, 0.5f, -diagonal), Body(player).linearVelocity);
        Assert.Equal(2f, player.myAnimator.GetFloat("Speed"));
        Assert.True(player.myAnimator.GetBool("IsGrounded"));
        Assert.True(player.footstepSource1.isPlaying || player.footstepSource2.isPlaying);

        // One frame of Mouse X 1 turns the body 4°, from yaw 90 to 94.
        host.SetAxis("Mouse X", 1f);
        host.Frame();
        Scene.Near(Quaternion.Euler(0f, 94f, 0f) * new Vector3(0f, 0f, 1f), player.transform.forward);

        host.SetAxis("Mouse X", 0f);
        host.SetAxis("Vertical", 0f);
        host.SetAxis("Horizontal", 0f);
        // With no move input, Space on the ground sets the y speed to exactly 5.5, fires
        // JumpTrigger and stops both footstep sources.
        host.Press(KeyCode.Space);
        host.Frame();
        Assert.Equal(5.5f, Body(player).linearVelocity.y);
        Assert.True(player.myAnimator.GetBool("JumpTrigger"));
        Assert.False(player.footstepSource1.isPlaying || player.footstepSource2.isPlaying);

        // Falling, one frame adds 9.81 × 1.5 × 0.02 = 0.2943 downward, which is gravity scaled by
        // 1.5 over one 0.02 s fixed step, giving -1.2943.
        Body(player).linearVelocity = new Vector3(0f, -1f, 0f);
        host.Frame();
        Assert.Equal(-1f - 9.81f * 1.5f * 0.02f, Body(player).linearVelocity.y, 4);
    }

    [Fact]
    public void ScreenModeWalksAlongTheMainCameraAndTurnsTheBody()
    {
        // In screen mode, full Vertical moves at 5 along the main camera's flattened facing, +x
        // here, with no y part. After 1 s the body faces that way even with Mouse X held.
        Scene.MainCamera(30f, 90f);
        PlayerMovement player = Player();
        player.useScreenMovement = true;

        host.SetAxis("Vertical", 1f);
        host.SetAxis("Mouse X", 1f);
        host.Run(1f);
        Scene.Near(new Vector3(5f, 0f, 0f), Body(player).linearVelocity);
        Scene.Near(new Vector3(1f, 0f, 0f), player.transform.forward, 0.01f);
        Assert.Equal(0f, player.myAnimator.GetFloat("MoveX"));
    }

    [Fact]
    public void JumpNeedsTheGroundAndNeitherAnUncontrolledNorAPausedPlayerMoves()
    {
        // The uncontrolled player keeps its velocity and has Speed reset to 0. The controllable
        // one is not yet grounded, so Space gives it no upward speed.
        PlayerMovement idle = Player(controllable: false);
        PlayerMovement paused = Player();
        idle.myAnimator.SetFloat("Speed", 1f);
        Body(idle).linearVelocity = new Vector3(1f, 0f, 0f);
        host.SetAxis("Vertical", 1f);
        host.SetAxis("Mouse X", 1f);
        host.Press(KeyCode.Space);
        host.Frame();
        Assert.Equal(new Vector3(1f, 0f, 0f), Body(idle).linearVelocity);
        Assert.Equal(0f, idle.myAnimator.GetFloat("Speed"));
        Assert.Equal(0f, Body(paused).linearVelocity.y);

        host.Enter(paused.GetComponent<Collider>(), Scene.Body());
        host.Frame();
        // With timeScale 0, the grounded player neither moves, turns nor jumps.
        Time.timeScale = 0f;
        host.Press(KeyCode.Space);
        Vector3 velocity = Body(paused).linearVelocity, facing = paused.transform.forward;
        host.Frame();
        Assert.Equal(velocity, Body(paused).linearVelocity);
        Assert.Equal(facing, paused.transform.forward);
        Assert.False(paused.myAnimator.GetBool("JumpTrigger"));
    }

    CharacterSwitcher Switcher(CinemachineCamera cam)
    {
        // Both characters start uncontrolled. The switcher's first frame hands control to char1,
        // points both tracking cameras at it and locks the cursor.
        PlayerMovement char1 = Player(controllable: false), char2 = Player(controllable: false);
        CharacterSwitcher switcher = Scene.Add<CharacterSwitcher>();
        switcher.char1 = char1;
        switcher.char2 = char2;
        switcher.trackingCameras = new[] { cam, Scene.Add<CinemachineCamera>() };
        host.Frame();
        return switcher;
    }

    [Fact]
    public void TabSwitchesControlAndTheCamerasBetweenTheCharacters()
    {
        CharacterSwitcher switcher = Switcher(Scene.Add<CinemachineCamera>());
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(switcher.char1.isControllable);
        Assert.False(switcher.char2.isControllable);
        Assert.All(switcher.trackingCameras, cam => Assert.Same(switcher.char1.transform, cam.Follow));

        host.Press(KeyCode.Tab);
        host.Frame();
        Assert.False(switcher.char1.isControllable);
        Assert.True(switcher.char2.isControllable);
        Assert.All(switcher.trackingCameras, cam => Assert.Same(switcher.char2.transform, cam.LookAt));

        host.Press(KeyCode.Tab);
        host.Frame();
        Assert.True(switcher.char1.isControllable);
    }

    [Fact]
    public void CameraZoneRisesWhileTheControlledCharacterIsInside()
    {
        // cameraZone.cam is also the first tracking camera. The zone raises it from 10 to 20 while
        // the controlled character is inside. Switching to char2, outside, drops it within 0.04 s,
        // and switching back to char1, still inside, keeps it at 20.
        Collider zone = Scene.Trigger(out CameraZone cameraZone);
        cameraZone.cam = Scene.Add<CinemachineCamera>();
        CharacterSwitcher switcher = Switcher(cameraZone.cam);
        Collider first = switcher.char1.GetComponent<Collider>(), second = switcher.char2.GetComponent<Collider>();

        host.Enter(first, zone);
        host.Frame();
        Assert.Equal(20, cameraZone.cam.Priority);
        host.Press(KeyCode.Tab);
        host.Run(0.04f);
        Assert.Equal(10, cameraZone.cam.Priority);

        host.Enter(second, zone);
        host.Frame();
        Assert.Equal(20, cameraZone.cam.Priority);
        host.Press(KeyCode.Tab);
        host.Run(0.04f);
        Assert.Equal(20, cameraZone.cam.Priority);

        host.Exit(second, zone);
        // Two frames run after Destroy, which Unity defers to the end of a frame. With char2 gone
        // from the zone and char1 destroyed, the priority is back to 10.
        Object.Destroy(switcher.char1.gameObject);
        host.Frame();
        host.Frame();
        Assert.Equal(10, cameraZone.cam.Priority);
    }

    [Fact]
    public void MovementZoneSetsScreenMovementAndLeavingKeepsIt()
    {
        Collider zone = Scene.Trigger(out AutoMovementSwitcher switcher);
        PlayerMovement player = Player();

        // Entering sets useScreenMovement to enableScreenMovement, true unless changed, and
        // leaving does not undo it.
        host.Enter(player.GetComponent<Collider>(), zone);
        Assert.True(player.useScreenMovement);
        host.Exit(player.GetComponent<Collider>(), zone);
        Assert.True(player.useScreenMovement);

        switcher.enableScreenMovement = false;
        host.Enter(player.GetComponent<Collider>(), zone);
        Assert.False(player.useScreenMovement);
    }
}
