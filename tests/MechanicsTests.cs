using UnityEngine;
using Xunit;

public class MechanicsTests
{
    [Fact]
    public void DoorSlidesFromItsStartByTheOffsetAndStopsExactlyThere()
    {
        Host host = new Host();
        DoorController door = Scene.Add<DoorController>();
        door.transform.localPosition = new Vector3(1f, 0f, 0f);
        host.Frame();

        door.OpenDoor();
        host.Run(0.5f);
        Scene.Near(new Vector3(2f, 0f, 0f), door.transform.localPosition, 0.05f);
        host.Run(2f);
        Assert.Equal(new Vector3(3f, 0f, 0f), door.transform.localPosition);
    }
}

public class WorldMechanicsTests
{
    [Fact]
    public void InteractionShowsItsImageInRangeAndRunsItsListenersOnE()
    {
        Host host = new Host();
        Collider zone = Scene.Trigger(out InteractableTrigger trigger);
        trigger.interactImage = Scene.Shown();
        int runs = 0;
        trigger.onInteract.AddListener(() => runs++);
        Collider player = Scene.Body("Player");
        host.Frame();
        Assert.False(trigger.interactImage.activeSelf);

        host.Enter(player, zone);
        Assert.True(trigger.interactImage.activeSelf);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(1, runs);

        host.Exit(player, zone);
        Assert.False(trigger.interactImage.activeSelf);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(1, runs);
    }

    [Fact]
    public void DoorHintShowsOnlyWhileAPlayerIsInside()
    {
        Host host = new Host();
        Collider zone = Scene.Trigger(out DoorImageTrigger hint);
        hint.doorImage = Scene.Shown();
        Collider player = Scene.Body("Player");
        host.Frame();
        Assert.False(hint.doorImage.activeSelf);

        host.Enter(player, zone);
        Assert.True(hint.doorImage.activeSelf);
        host.Exit(player, zone);
        Assert.False(hint.doorImage.activeSelf);
    }

    [Fact]
    public void ColliderWithAnotherTagChangesNothing()
    {
        Host host = new Host();
        Collider interaction = Scene.Trigger(out InteractableTrigger trigger);
        trigger.interactImage = Scene.Shown();
        int runs = 0;
        trigger.onInteract.AddListener(() => runs++);
        Collider door = Scene.Trigger(out DoorImageTrigger hint);
        hint.doorImage = Scene.Shown();
        Collider cube = Scene.Body("MovableCube");
        host.Frame();

        host.Enter(cube, interaction);
        host.Enter(cube, door);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.False(trigger.interactImage.activeSelf);
        Assert.False(hint.doorImage.activeSelf);
        Assert.Equal(0, runs);
    }

    [Fact]
    public void PlateGlowsWhileTheSmallCharacterStandsOnIt()
    {
        Host host = new Host();
        GlowingPlatform plate = Scene.Add<Renderer>().gameObject.AddComponent<GlowingPlatform>();
        Collider plateCollider = plate.gameObject.AddComponent<Collider>();
        Material material = plate.GetComponent<Renderer>().material;
        Collider small = Scene.Body("Player", "SmallCharacter");
        host.Frame();
        Assert.Equal(Color.black, material.GetColor("_EmissionColor"));

        host.Enter(small, plateCollider);
        Assert.Equal(Color.yellow, material.GetColor("_EmissionColor"));
        Assert.True(material.IsKeywordEnabled("_EMISSION"));
        host.Exit(small, plateCollider);
        Assert.Equal(Color.black, material.GetColor("_EmissionColor"));
    }

    [Fact]
    public void ColliderOfAnotherLayerChangesNothing()
    {
        Host host = new Host();
        GlowingPlatform plate = Scene.Add<Renderer>().gameObject.AddComponent<GlowingPlatform>();
        Collider plateCollider = plate.gameObject.AddComponent<Collider>();
        Collider desk = Scene.Trigger(out PanelInteractionZone panel);
        panel.playerMovement = Scene.Add<MonoBehaviour>();
        Collider small = Scene.Body("Player", "SmallCharacter"), big = Scene.Body("Player", "BigCharacter");
        host.Frame();

        host.Enter(big, plateCollider);
        host.Enter(small, desk);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(Color.black, plate.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
        Assert.True(panel.playerMovement.enabled);
    }

    static Collider Lift<T>(out T lift) where T : MonoBehaviour, new()
    {
        Collider platform = Scene.Body();
        lift = platform.gameObject.AddComponent<T>();
        return platform;
    }

    [Fact]
    public void ManualLiftCarriesItsRiderBetweenItsStartAndMaxHeightAndComesWhenCalled()
    {
        Host host = new Host();
        Collider platform = Lift(out ManualElevator lift);
        Collider button = Scene.Trigger(out ElevatorCallButton call);
        call.elevatorToCall = lift;
        Collider rider = Scene.Body("Player", "SmallCharacter");
        rider.transform.position = new Vector3(0f, 1f, 0f);
        host.Frame();

        host.Enter(rider, platform);
        Assert.Same(platform.transform, rider.transform.parent);
        host.Hold(KeyCode.R);
        host.Run(1f);
        Assert.Equal(3f, platform.transform.position.y, 3);
        Assert.Equal(4f, rider.transform.position.y, 3);
        host.Run(4f);
        Assert.Equal(10f, platform.transform.position.y);

        host.Release(KeyCode.R);
        host.Hold(KeyCode.F);
        host.Run(5f);
        Assert.Equal(0f, platform.transform.position.y);
        host.Release(KeyCode.F);
        host.Hold(KeyCode.R);
        host.Run(1f);
        host.Release(KeyCode.R);

        host.Exit(rider, platform);
        Assert.Null(rider.transform.parent);
        host.Enter(rider, button);
        host.Run(2f);
        Assert.Equal(0f, platform.transform.position.y);
        Assert.Equal(4f, rider.transform.position.y, 3);
    }

    [Fact]
    public void StepLiftRisesOneStepStaysUpAndReturnsOnceTheRiderIsBackDown()
    {
        Host host = new Host();
        Collider platform = Lift(out AutoStepElevator lift);
        lift.maxHeight = 7f;
        Collider rider = Scene.Body("Player", "SmallCharacter");
        rider.transform.position = new Vector3(0f, 1f, 0f);
        host.Frame();

        host.Enter(rider, platform);
        host.Run(3f);
        Assert.Equal(5f, platform.transform.position.y);
        Assert.Equal(6f, rider.transform.position.y, 3);

        host.Exit(rider, platform);
        host.Enter(rider, platform);
        host.Run(3f);
        Assert.Equal(7f, platform.transform.position.y);

        host.Exit(rider, platform);
        Assert.Null(rider.transform.parent);
        rider.transform.position = new Vector3(5f, 9f, 0f);
        host.Run(3f);
        Assert.Equal(7f, platform.transform.position.y);

        rider.transform.position = new Vector3(5f, 1f, 0f);
        host.Run(3f);
        Assert.Equal(0f, platform.transform.position.y);
        Assert.Equal(1f, rider.transform.position.y);
    }

    [Fact]
    public void BoxOnTheGoalGlowsAndLetsTheBigCharacterBuildAStair()
    {
        Host host = new Host();
        PuzzleCube box = Scene.Add<Renderer>().gameObject.AddComponent<PuzzleCube>();
        Collider boxCollider = box.gameObject.AddComponent<Collider>();
        box.transform.position = new Vector3(3f, 0.5f, 4f);
        Collider goal = Scene.Body("GoalSpot", trigger: true);
        Collider button = Scene.Trigger(out StairBuilder builder);
        builder.boxScript = box;
        builder.boxTransform = box.transform;
        builder.playerSmall = new GameObject().transform;
        builder.playerSmall.position = new Vector3(0f, 2f, 0f);
        builder.stairParent = new GameObject().transform;
        builder.stairPrefab = host.Prefab("Stair");
        host.Frame();
        host.Enter(Scene.Body("Player", "BigCharacter"), button);

        host.Enter(boxCollider, goal);
        Material material = box.GetComponent<Renderer>().material;
        Assert.True(box.isGlowing);
        Assert.Equal(Color.cyan, material.GetColor("_EmissionColor"));
        Assert.True(material.IsKeywordEnabled("_EMISSION"));
        host.Press(KeyCode.E);
        host.Frame();
        Transform stair = Assert.Single(host.FindAll<Transform>(), t => t.name == "Stair(Clone)");
        Assert.Equal(new Vector3(3f, 2f, 4f), stair.position);
        Assert.Same(builder.stairParent, stair.parent);

        host.Exit(boxCollider, goal);
        Assert.False(box.isGlowing);
        Assert.Equal(Color.black, material.GetColor("_EmissionColor"));
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Single(host.FindAll<Transform>(), t => t.name == "Stair(Clone)");
    }

    [Fact]
    public void BigCharacterPicksUpAndDropsTheCubeNearIt()
    {
        Host host = new Host();
        Collider reach = Scene.Trigger(out BigCharacterPickUp pickUp);
        pickUp.holdPosition = new GameObject().transform;
        pickUp.holdPosition.position = new Vector3(0f, 2f, 1f);
        Collider cube = Scene.Body("MovableCube");
        Rigidbody body = cube.gameObject.AddComponent<Rigidbody>();
        cube.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        host.Frame();

        host.Enter(reach, cube);
        host.Press(KeyCode.Q);
        host.Frame();
        Assert.True(body.isKinematic);
        Assert.Same(pickUp.holdPosition, cube.transform.parent);
        Assert.Equal(Vector3.zero, cube.transform.localPosition);
        Assert.Equal(Quaternion.identity, cube.transform.localRotation);

        host.Press(KeyCode.Q);
        host.Frame();
        Assert.Null(cube.transform.parent);
        Assert.False(body.isKinematic);

        host.Exit(reach, cube);
        host.Press(KeyCode.Q);
        host.Frame();
        Assert.Null(cube.transform.parent);
    }

    [Fact]
    public void DetectorMarksTheLastCubeThatEntered()
    {
        Host host = new Host();
        GameObject camera = new GameObject { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Collider zone = Scene.Trigger(out PlayerCubeDetector detector);
        detector.floatingImage = Scene.Shown();
        Collider first = Scene.Body("MovableCube"), second = Scene.Body("MovableCube");
        second.transform.position = new Vector3(2f, 0f, 0f);
        host.Frame();
        Assert.False(detector.floatingImage.activeSelf);

        host.Enter(first, zone);
        host.Enter(second, zone);
        host.Frame();
        Assert.True(detector.floatingImage.activeSelf);
        Scene.Near(new Vector3(2f, 1.5f, 0f), detector.floatingImage.transform.position);
        Scene.Near(new Vector3(1f, 0f, 0f), detector.floatingImage.transform.forward);

        host.Exit(first, zone);
        Assert.True(detector.floatingImage.activeSelf);
        host.Exit(second, zone);
        Assert.False(detector.floatingImage.activeSelf);
    }

    [Fact]
    public void ControlDeskTakesTheBigCharacterOffItsFeetUntilEOrLeaving()
    {
        Host host = new Host();
        Collider desk = Scene.Trigger(out PanelInteractionZone panel);
        panel.playerMovement = Scene.Add<MonoBehaviour>();
        panel.cameraLookScript = Scene.Add<MonoBehaviour>();
        Collider big = Scene.Body("Player", "BigCharacter");
        host.Frame();

        host.Enter(big, desk);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(panel.playerMovement.enabled);
        Assert.False(panel.cameraLookScript.enabled);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(panel.playerMovement.enabled);
        Assert.True(panel.cameraLookScript.enabled);

        host.Press(KeyCode.E);
        host.Frame();
        host.Exit(big, desk);
        Assert.True(panel.playerMovement.enabled);
        Assert.True(panel.cameraLookScript.enabled);
        Assert.False(Cursor.visible);
    }
}
