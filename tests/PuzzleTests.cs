/*
 * Covers three puzzles through scene objects and simulated input. The scene test follows an E
 * press from the trigger prompt to an additive load and back through ExitPuzzle. The symmetry
 * tests put cubes into trigger slots and watch holograms and the exit door across rounds. The
 * triangle tests search seeds for a wanted puzzle type, then drag slider knobs to screen pixels
 * worked out from the camera's geometry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PuzzleSceneTests
{
    readonly Host host = new Host();

    [Fact]
    public void EOpensThePuzzleSceneOverTheGameAndExitPuzzleClosesIt()
    {
        PlayerInteract player = null;
        PuzzleManager puzzle = null;
        Collider box = null;
        // The builders assign the captured locals when each scene loads, so player and puzzle stay
        // null until LoadScene runs them.
        host.RegisterScene("GameScene", () =>
        {
            player = Scene.Body("Player").gameObject.AddComponent<PlayerInteract>();
            player.promptVisual = Scene.Shown();
            box = Scene.Body("Interactable", trigger: true);
        });
        host.RegisterScene("PuzzleScene", () => puzzle = Scene.Add<PuzzleManager>());
        SceneManager.LoadScene("GameScene");
        host.Frame();
        Assert.False(player.promptVisual.activeSelf);

        host.Enter(player.GetComponent<Collider>(), box);
        Assert.True(player.promptVisual.activeSelf);
        host.Press(KeyCode.E);
        host.Frame();
        // Opening the puzzle pauses the game with a zero time scale and frees the cursor. The
        // puzzle scene is loaded on top of the game scene rather than replacing it.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(player.promptVisual.activeSelf);
        Assert.Equal(new[] { "GameScene", "PuzzleScene" }, host.LoadedScenes);

        puzzle.ExitPuzzle();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(new[] { "GameScene" }, host.LoadedScenes);
        // Unloading the puzzle scene destroys its manager, which Unity's equality then reports as
        // null.
        Assert.True(puzzle == null);
    }
}

public class SymmetryTests
{
    readonly Host host = new Host();
    /// <summary>
    /// Each slot's pattern spawn sits at an x equal to its index, which lets hologram positions be
    /// matched back to slot names.
    /// </summary>
    readonly SymmetrySlot[] slots = new SymmetrySlot[5];
    /// <summary>
    /// Cubes put in by WinRound, kept so the next round can take them out before filling the new
    /// required slots.
    /// </summary>
    readonly List<(Collider, SymmetrySlot)> placed = new List<(Collider, SymmetrySlot)>();
    SymmetryManager manager;

    void Build(bool campaign, int rounds)
    {
        GameMode.isCampaign = campaign;
        manager = Scene.Add<SymmetryManager>();
        manager.roundsToWin = rounds;
        manager.hologramPrefab = host.Prefab("Hologram");
        manager.exitDoor = Scene.Add<DoorController>();
        manager.allPlayerSlots = slots;
        manager.patternSpawns = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            Scene.Trigger(out slots[i]).name = "Slot" + i;
            slots[i].manager = manager;
            manager.patternSpawns[i] = Scene.Point(i, 0f, 10f);
        }
        host.Frame();
    }

    /// <summary>
    /// Instantiated copies get the prefab name plus (Clone), so only spawned holograms are counted.
    /// </summary>
    List<Transform> Holograms() => host.FindAll<Transform>().Where(t => t.name == "Hologram(Clone)").ToList();

    bool DoorMoved() => !manager.exitDoor.transform.localPosition.Equals(Vector3.zero);

    Collider Put(SymmetrySlot slot)
    {
        Collider cube = Scene.Body("MovableCube");
        host.Enter(cube, slot.GetComponent<Collider>());
        return cube;
    }

    // Moves the cubes from where they are onto the required slots, which wins the round.
    List<Transform> WinRound()
    {
        List<Transform> before = Holograms();
        // Cubes left in the last round's slots would count as extras and block the win, so they
        // leave first.
        foreach ((Collider cube, SymmetrySlot slot) in placed) host.Exit(cube, slot.GetComponent<Collider>());
        placed.Clear();
        foreach (SymmetrySlot slot in slots.Where(s => s.isRequired).ToList()) placed.Add((Put(slot), slot));
        // One second of running follows, which is when these tests expect the round to be judged.
        host.Run(1f);
        return before;
    }

    [Fact]
    public void RoundsMarkSlotsShowHologramsAndOpenTheDoorAfterTheLastOne()
    {
        Build(campaign: true, rounds: 2);
        // Required slot indices, in array order, must equal the hologram x positions sorted as
        // strings. With single digits such as 0, 2 and 4, string order matches number order.
        Assert.Equal(
            slots.Where(s => s.isRequired).Select(s => s.name.Replace("Slot", "")),
            Holograms().Select(t => t.position.x.ToString()).OrderBy(x => x));

        List<Transform> first = WinRound();
        Assert.False(DoorMoved());
        Assert.Equal(3, slots.Count(s => s.isRequired));
        Assert.Equal(3, Holograms().Except(first).Count());
        WinRound();
        Assert.True(DoorMoved());
    }

    [Fact]
    public void MissingOrExtraCubesWinNothingAndASlotStaysFilledWhileACubeRemains()
    {
        Build(campaign: true, rounds: 1);
        SymmetrySlot[] required = slots.Where(s => s.isRequired).ToArray();
        SymmetrySlot other = slots.First(s => !s.isRequired);
        // required[0] receives two cubes, and taking the first back out leaves it filled by the
        // second.
        Collider first = Put(required[0]);
        Put(required[1]);
        // A cube on a slot that is not required blocks the win even though every required slot is
        // filled.
        Collider extra = Put(other);
        Put(required[2]);
        Put(required[0]);
        host.Exit(first, required[0].GetComponent<Collider>());
        Assert.True(required[0].isFilled);
        host.Run(1f);
        Assert.False(DoorMoved());

        host.Exit(extra, other.GetComponent<Collider>());
        host.Run(1f);
        Assert.True(DoorMoved());
    }

    [Fact]
    public void OutsideTheCampaignRoundsGoOn()
    {
        // Outside the campaign, reaching roundsToWin does not stop play: each round brings three
        // new holograms and the door stays shut.
        Build(campaign: false, rounds: 1);
        for (int round = 0; round < 2; round++)
        {
            List<Transform> before = WinRound();
            Assert.Equal(3, Holograms().Except(before).Count());
        }
        Assert.False(DoorMoved());
    }
}

public class TriangleTests
{
    Host host;
    int moves;

    TrianglePuzzle Desk(TrianglePuzzle.PuzzleType type)
    {
        // Each seed gets a fresh host and desk until the random puzzle type matches, so the
        // returned puzzle comes from a known seed.
        for (int seed = 0; ; seed++)
        {
            host = new Host();
            Random.InitState(seed);
            // Ten units above the desk and pitched 90° to look straight down, which is the
            // geometry Pixel assumes.
            Scene.MainCamera(90f, 0f).position = new Vector3(0f, 10f, 0f);
            TrianglePuzzle puzzle = Scene.Add<TrianglePuzzle>();
            puzzle.slider1 = Knob(puzzle, -2f);
            puzzle.slider2 = Knob(puzzle, 0f);
            puzzle.slider3 = Knob(puzzle, 2f);
            host.Frame();
            if (puzzle.currentPuzzle == type) return puzzle;
        }
    }

    // A knob on a desk rail scaled 100 times, so its rail runs from z 5 down to z 1.
    PhysicalSlider3D Knob(TrianglePuzzle puzzle, float x)
    {
        Transform rail = Scene.Point(x, 0f, 0f);
        rail.localScale = new Vector3(100f, 100f, 100f);
        PhysicalSlider3D knob = Scene.Add<Collider>().gameObject.AddComponent<PhysicalSlider3D>();
        knob.transform.SetParent(rail);
        knob.transform.localPosition = new Vector3(0f, 0f, 0.05f);
        knob.onValueChanged.AddListener(value => { moves++; puzzle.OnAnySliderMoved(); });
        return knob;
    }

    // The pixel where the camera, 10 above the desk and looking down, sees a point of the desk.
    static Vector3 Pixel(Vector3 point)
    {
        // Half the view height at distance 10 for a 60° vertical field of view is 10 × tan 30° ≈
        // 5.77. The width assumes a 1920×1080 screen, so the desk origin maps to pixel (960, 540).
        float halfHeight = 10f * Mathf.Sqrt(1f / 3f);
        return new Vector3(960f * (1f + point.x / (halfHeight * 16f / 9f)), 540f * (1f + point.z / halfHeight), 0f);
    }

    void Drag(PhysicalSlider3D knob, int value)
    {
        // With a range of 1 to 24, the value 9 gives 8/23 ≈ 0.348 and a target z of 5 − 4 × 0.348
        // ≈ 3.61.
        float percent = (value - knob.minValue) / (float)(knob.maxValue - knob.minValue);
        Vector3 target = knob.transform.parent.position + new Vector3(0f, 0f, 5f - 4f * percent);
        host.MouseDown(knob.GetComponent<Collider>(), Pixel(knob.transform.position));
        host.MouseDrag(knob.GetComponent<Collider>(), Pixel(target));
        Assert.Equal(value, knob.currentValue);
    }

    [Fact]
    public void DraggedKnobsSolveASimilarTriangleWithinTheBudget()
    {
        TrianglePuzzle puzzle = Desk(TrianglePuzzle.PuzzleType.SSS);
        Assert.All(new[] { puzzle.slider1, puzzle.slider2, puzzle.slider3 }, knob => Assert.Equal((1, 24), (knob.minValue, knob.maxValue)));

        Drag(puzzle.slider1, 9);
        Drag(puzzle.slider2, 12);
        Drag(puzzle.slider3, 15);
        // Each drag changes the value once, so three drags count three moves.
        Assert.Equal(3, moves);
        Assert.False(puzzle.isSolved);

        Drag(puzzle.slider1, 6);
        Drag(puzzle.slider2, 8);
        Assert.False(puzzle.isSolved);
        Drag(puzzle.slider3, 10);
        Assert.True(puzzle.isSolved);
    }

    [Theory]
    [InlineData(TrianglePuzzle.PuzzleType.SAS, 6, 90, 8)]
    [InlineData(TrianglePuzzle.PuzzleType.ASA, 37, 10, 53)]
    public void AngleTrianglesAreSolvedBySimilarOnes(TrianglePuzzle.PuzzleType type, int first, int second, int third)
    {
        TrianglePuzzle puzzle = Desk(type);
        Drag(puzzle.slider1, first);
        Drag(puzzle.slider2, second);
        Assert.False(puzzle.isSolved);
        Drag(puzzle.slider3, third);
        Assert.True(puzzle.isSolved);
    }
}
