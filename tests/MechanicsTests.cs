/*
 * Exercises the smaller gameplay scripts: door, interaction and hint triggers, the glowing plate,
 * both lifts, the puzzle box with its stair, the pick-up, the cube detector and the control desk.
 * Each test builds objects with Scene helpers and runs one host.Frame before acting. It then
 * drives the scripts with host.Enter and host.Exit for contacts, Press or Hold for keys and Run
 * for simulated seconds. Tags such as Player or MovableCube, and the SmallCharacter or
 * BigCharacter names given to Scene.Body, decide which scripts react.
 */
using UnityEngine;
using Xunit;

public class MechanicsTests
{
    readonly Host host = new Host();

    [Fact]
    public void DoorSlidesFromItsStartByTheOffsetAndStopsExactlyThere()
    {
        // Starting at local x 1, the door is near x 2 at 0.5 s and at exactly x 3 later: it
        // travels 2 units along x and lands on the target with no float error.
        DoorController door = Scene.Add<DoorController>();
        door.transform.localPosition = new Vector3(1f, 0f, 0f);
        host.Frame();

        door.OpenDoor();
        host.Run(0.5f);
        Scene.Near(new Vector3(2f, 0f, 0f), door.transform.localPosition, 0.05f);
        host.Run(2f);
        Assert.Equal(new Vector3(3f, 0f, 0f), door.transform.localPosition);
    }

    [Fact]
    public void InteractionShowsItsImageInRangeAndRunsItsListenersOnE()
    {
        // The image starts hidden and shows on entry. E runs the listeners once, and only while
        // the player is inside.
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
        // A body tagged MovableCube neither shows the image nor lets E run the listeners.
        Collider zone = Scene.Trigger(out InteractableTrigger trigger);
        trigger.interactImage = Scene.Shown();
        int runs = 0;
        trigger.onInteract.AddListener(() => runs++);
        host.Frame();

        host.Enter(Scene.Body("MovableCube"), zone);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.False(trigger.interactImage.activeSelf);
        Assert.Equal(0, runs);
    }

    [Fact]
    public void PlateGlowsWhileTheSmallCharacterStandsOnIt()
    {
        // The material is read once before the first frame, so the asserts show that same instance
        // changing: black emission at rest, yellow with the _EMISSION keyword while the
        // SmallCharacter body touches the plate.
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
        GlowingPlatform plate = Scene.Add<Renderer>().gameObject.AddComponent<GlowingPlatform>();
        Collider plateCollider = plate.gameObject.AddComponent<Collider>();
        host.Frame();

        // A Player body marked BigCharacter leaves the emission black.
        host.Enter(Scene.Body("Player", "BigCharacter"), plateCollider);
        Assert.Equal(Color.black, plate.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
    }

    /// <summary>
    /// Builds a plain body carrying the lift script T; its transform is the moving platform.
    /// </summary>
    static Collider Lift<T>(out T lift) where T : MonoBehaviour, new()
    {
        Collider platform = Scene.Body();
        lift = platform.gameObject.AddComponent<T>();
        return platform;
    }

    [Fact]
    public void ManualLiftCarriesItsRiderBetweenItsStartAndMaxHeightAndComesWhenCalled()
    {
        Collider platform = Lift(out ManualElevator lift);
        Collider button = Scene.Trigger(out ElevatorCallButton call);
        call.elevatorToCall = lift;
        Collider rider = Scene.Body("Player", "SmallCharacter");
        // The rider stands 1 unit above the platform, and that offset is kept while riding.
        rider.transform.position = new Vector3(0f, 1f, 0f);
        host.Frame();

        // While touching the platform the rider moves with it, and leaving clears its parent.
        // Holding R for 4 s stops at exactly 10, the top, and holding F for 1 s lowers it to 7, a
        // descent of 3 units a second.
        host.Enter(rider, platform);
        host.Hold(KeyCode.R);
        host.Run(4f);
        Assert.Equal(10f, platform.transform.position.y);
        Assert.Equal(11f, rider.transform.position.y, 3);
        host.Release(KeyCode.R);
        host.Hold(KeyCode.F);
        host.Run(1f);
        Assert.Equal(7f, platform.transform.position.y, 3);

        host.Exit(rider, platform);
        Assert.Null(rider.transform.parent);
        // Unparented, the rider stays at 8 while the button call brings the platform back to its
        // start height 0 within 3 s.
        host.Enter(rider, button);
        host.Run(3f);
        Assert.Equal(0f, platform.transform.position.y);
        Assert.Equal(8f, rider.transform.position.y, 3);
    }

    [Fact]
    public void StepLiftRisesOneStepStaysUpAndReturnsOnceTheRiderIsBackDown()
    {
        // With maxHeight 7, the first ride rises one step to 5 and the second is cut to 7.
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

        // With the rider gone, the platform holds at 7 while the rider is at height 9. It goes
        // back to 0 once the rider is at height 1, without carrying the rider along.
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
        // The box sits at (3, 0.5, 4) and playerSmall at height 2. The big character stands on the
        // stair button before the box reaches the GoalSpot trigger.
        PuzzleCube box = Scene.Add<Renderer>().gameObject.AddComponent<PuzzleCube>();
        Collider boxCollider = box.gameObject.AddComponent<Collider>();
        box.transform.position = new Vector3(3f, 0.5f, 4f);
        Collider goal = Scene.Body("GoalSpot", trigger: true);
        Collider button = Scene.Trigger(out StairBuilder builder);
        builder.boxScript = box;
        builder.boxTransform = box.transform;
        builder.playerSmall = Scene.Point(0f, 2f, 0f);
        builder.stairParent = new GameObject().transform;
        builder.stairPrefab = host.Prefab("Stair");
        host.Frame();
        host.Enter(Scene.Body("Player", "BigCharacter"), button);

        // On the goal the box glows cyan with _EMISSION on. E then clones the Stair prefab once,
        // under stairParent, at the box's x and z and at playerSmall's height; Unity names the
        // copy Stair(Clone).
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

        // Off the goal the glow returns to black, and E makes no second stair.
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
        Collider reach = Scene.Trigger(out BigCharacterPickUp pickUp);
        pickUp.holdPosition = Scene.Point(0f, 2f, 1f);
        Collider cube = Scene.Body("MovableCube");
        Rigidbody body = cube.gameObject.AddComponent<Rigidbody>();
        // The 45° turn shows that a pick-up snaps the cube to the hold point's zero local position
        // and identity rotation, with its body made kinematic.
        cube.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        host.Frame();

        host.Enter(reach, cube);
        host.Press(KeyCode.Q);
        host.Frame();
        Assert.True(body.isKinematic);
        Assert.Same(pickUp.holdPosition, cube.transform.parent);
        Assert.Equal(Vector3.zero, cube.transform.localPosition);
        Assert.Equal(Quaternion.identity, cube.transform.localRotation);

        // Q again drops it: no parent, and the body is no longer kinematic. Out of reach, Q picks
        // nothing up.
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
        // Two cubes enter in turn, and the floating image goes 1.5 above the later one, at (2,
        // 1.5, 0), facing +x.
        Scene.MainCamera(0f, 90f);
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

        // It stays while the second cube is still inside and hides when that one leaves too.
        host.Exit(first, zone);
        Assert.True(detector.floatingImage.activeSelf);
        host.Exit(second, zone);
        Assert.False(detector.floatingImage.activeSelf);
    }

    [Fact]
    public void ControlDeskTakesTheBigCharacterOffItsFeetUntilEOrLeaving()
    {
        Collider desk = Scene.Trigger(out PanelInteractionZone panel);
        panel.playerMovement = Scene.Add<MonoBehaviour>();
        panel.cameraLookScript = Scene.Add<MonoBehaviour>();
        Collider big = Scene.Body("Player", "BigCharacter");
        host.Frame();

        // E at the desk frees the cursor and disables both plain MonoBehaviour slots; E again
        // restores them.
        host.Enter(big, desk);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(panel.playerMovement.enabled || panel.cameraLookScript.enabled);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.True(panel.playerMovement.enabled && panel.cameraLookScript.enabled);

        // Leaving while seated also restores both scripts and relocks the cursor.
        host.Press(KeyCode.E);
        host.Frame();
        host.Exit(big, desk);
        Assert.True(panel.playerMovement.enabled && panel.cameraLookScript.enabled);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
