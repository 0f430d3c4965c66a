using Unity.Cinemachine;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static PlayerMovement Player(Host host, bool controllable = true)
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
        Host host = new Host();
        PlayerMovement player = Player(host);
        player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        host.Enter(player.GetComponent<Collider>(), Scene.Body());
        Body(player).linearVelocity = new Vector3(0f, 0.5f, 0f);

        host.SetAxis("Vertical", 1f);
        host.SetAxis("Horizontal", 1f);
        host.Frame();
        float diagonal = 5f / Mathf.Sqrt(2f);
        Scene.Near(new Vector3(diagonal, 0.5f, -diagonal), Body(player).linearVelocity);
        Assert.Equal(2f, player.myAnimator.GetFloat("Speed"));
        Assert.Equal(1f, player.myAnimator.GetFloat("MoveX"));
        Assert.Equal(1f, player.myAnimator.GetFloat("MoveZ"));
        Assert.True(player.myAnimator.GetBool("IsGrounded"));
        Assert.True(player.footstepSource1.isPlaying || player.footstepSource2.isPlaying);

        host.SetAxis("Mouse X", 1f);
        host.Frame();
        Scene.Near(Quaternion.Euler(0f, 94f, 0f) * new Vector3(0f, 0f, 1f), player.transform.forward);

        host.SetAxis("Mouse X", 0f);
        host.SetAxis("Vertical", 0f);
        host.SetAxis("Horizontal", 0f);
        host.Press(KeyCode.Space);
        host.Frame();
        Assert.Equal(5.5f, Body(player).linearVelocity.y);
        Assert.True(player.myAnimator.GetBool("JumpTrigger"));
        Assert.False(player.footstepSource1.isPlaying || player.footstepSource2.isPlaying);

        Body(player).linearVelocity = new Vector3(0f, -1f, 0f);
        host.Frame();
        Assert.Equal(-1f - 9.81f * 1.5f * 0.02f, Body(player).linearVelocity.y, 4);
    }

    [Fact]
    public void ScreenModeWalksAlongTheMainCameraAndTurnsTheBody()
    {
        Host host = new Host();
        GameObject camera = new GameObject { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
        PlayerMovement player = Player(host);
        player.useScreenMovement = true;

        host.SetAxis("Vertical", 1f);
        host.SetAxis("Mouse X", 1f);
        host.Run(1f);
        Scene.Near(new Vector3(5f, 0f, 0f), Body(player).linearVelocity);
        Scene.Near(new Vector3(1f, 0f, 0f), player.transform.forward, 0.01f);
        Assert.Equal(1f, player.myAnimator.GetFloat("MoveZ"));
        Assert.Equal(0f, player.myAnimator.GetFloat("MoveX"));
    }

    [Fact]
    public void SpaceJumpsOnlyOnTheGround()
    {
        Host host = new Host();
        PlayerMovement player = Player(host);
        Collider ground = Scene.Body();
        host.Enter(player.GetComponent<Collider>(), ground);
        host.Exit(player.GetComponent<Collider>(), ground);

        host.Press(KeyCode.Space);
        host.Frame();
        Assert.Equal(0f, Body(player).linearVelocity.y);
        Assert.False(player.myAnimator.GetBool("JumpTrigger"));
    }

    [Fact]
    public void NeitherAnUncontrolledNorAPausedPlayerMoves()
    {
        Host host = new Host();
        PlayerMovement idle = Player(host, controllable: false);
        PlayerMovement paused = Player(host);
        idle.myAnimator.SetFloat("Speed", 1f);
        Body(idle).linearVelocity = new Vector3(1f, 0f, 0f);
        Body(paused).linearVelocity = new Vector3(1f, 0f, 0f);
        host.SetAxis("Vertical", 1f);
        host.SetAxis("Mouse X", 1f);
        host.Frame();
        Assert.Equal(new Vector3(1f, 0f, 0f), Body(idle).linearVelocity);
        Assert.Equal(0f, idle.myAnimator.GetFloat("Speed"));

        Time.timeScale = 0f;
        host.Press(KeyCode.Space);
        host.Enter(paused.GetComponent<Collider>(), Scene.Body());
        Body(paused).linearVelocity = new Vector3(1f, 0f, 0f);
        Vector3 facing = paused.transform.forward;
        host.Frame();
        Assert.Equal(new Vector3(1f, 0f, 0f), Body(paused).linearVelocity);
        Assert.Equal(facing, paused.transform.forward);
        Assert.False(paused.myAnimator.GetBool("JumpTrigger"));
    }

    static CharacterSwitcher Switcher(Host host, CinemachineCamera cam)
    {
        PlayerMovement char1 = Player(host, controllable: false), char2 = Player(host, controllable: false);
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
        Host host = new Host();
        CharacterSwitcher switcher = Switcher(host, Scene.Add<CinemachineCamera>());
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
        Assert.Same(switcher.char1.transform, switcher.trackingCameras[1].Follow);
    }

    [Fact]
    public void CameraZoneRisesWhileTheControlledCharacterIsInside()
    {
        Host host = new Host();
        Collider zone = Scene.Trigger(out CameraZone cameraZone);
        cameraZone.cam = Scene.Add<CinemachineCamera>();
        CharacterSwitcher switcher = Switcher(host, cameraZone.cam);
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
        Object.Destroy(switcher.char1.gameObject);
        host.Frame();
        host.Frame();
        Assert.Equal(10, cameraZone.cam.Priority);
    }

    [Fact]
    public void MovementZoneSetsScreenMovementAndLeavingKeepsIt()
    {
        Host host = new Host();
        Collider zone = Scene.Trigger(out AutoMovementSwitcher switcher);
        PlayerMovement player = Player(host);

        host.Enter(player.GetComponent<Collider>(), zone);
        Assert.True(player.useScreenMovement);
        host.Exit(player.GetComponent<Collider>(), zone);
        Assert.True(player.useScreenMovement);

        switcher.enableScreenMovement = false;
        host.Enter(player.GetComponent<Collider>(), zone);
        Assert.False(player.useScreenMovement);
    }
}
