using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PuzzleSceneTests
{
    [Fact]
    public void EOpensThePuzzleSceneOverTheGameAndExitPuzzleClosesIt()
    {
        Host host = new Host();
        PlayerInteract player = null;
        PuzzleManager puzzle = null;
        Collider box = null;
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
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(player.promptVisual.activeSelf);
        Assert.Equal(new[] { "GameScene", "PuzzleScene" }, host.LoadedScenes);

        puzzle.ExitPuzzle();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal(new[] { "GameScene" }, host.LoadedScenes);
        Assert.True(puzzle == null);
        Assert.True(player != null);
    }
}

public class SymmetryTests
{
    static SymmetryManager Symmetry(Host host, bool campaign, int rounds, out SymmetrySlot[] slots)
    {
        GameMode.isCampaign = campaign;
        SymmetryManager manager = Scene.Add<SymmetryManager>();
        manager.roundsToWin = rounds;
        manager.hologramPrefab = host.Prefab("Hologram");
        manager.exitDoor = Scene.Add<DoorController>();
        slots = new SymmetrySlot[5];
        manager.patternSpawns = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            Scene.Trigger(out slots[i]).name = "Slot" + i;
            slots[i].manager = manager;
            manager.patternSpawns[i] = new GameObject().transform;
            manager.patternSpawns[i].position = new Vector3(i, 0f, 10f);
        }
        manager.allPlayerSlots = slots;
        host.Frame();
        return manager;
    }

    static List<Transform> Holograms(Host host) => host.FindAll<Transform>().Where(t => t.name == "Hologram(Clone)").ToList();

    static Collider Put(Host host, SymmetrySlot slot)
    {
        Collider cube = Scene.Body("MovableCube");
        host.Enter(cube, slot.GetComponent<Collider>());
        return cube;
    }

    static void FillRequired(Host host, SymmetrySlot[] slots, List<(Collider, SymmetrySlot)> placed)
    {
        foreach ((Collider cube, SymmetrySlot slot) in placed) host.Exit(cube, slot.GetComponent<Collider>());
        placed.Clear();
        foreach (SymmetrySlot slot in slots.Where(s => s.isRequired).ToList()) placed.Add((Put(host, slot), slot));
        host.Run(1f);
    }

    static bool DoorMoved(SymmetryManager manager) => !manager.exitDoor.transform.localPosition.Equals(Vector3.zero);

    [Fact]
    public void RoundsMarkSlotsShowHologramsAndOpenTheDoorAfterTheLastOne()
    {
        Host host = new Host();
        SymmetryManager manager = Symmetry(host, campaign: true, rounds: 2, out SymmetrySlot[] slots);
        List<(Collider, SymmetrySlot)> placed = new List<(Collider, SymmetrySlot)>();
        Assert.Equal(3, slots.Count(s => s.isRequired));
        Assert.Equal(
            slots.Where(s => s.isRequired).Select(s => new Vector3(int.Parse(s.name.Substring(4)), 0f, 10f)).OrderBy(p => p.x),
            Holograms(host).Select(t => t.position).OrderBy(p => p.x));

        List<Transform> first = Holograms(host);
        FillRequired(host, slots, placed);
        Assert.False(DoorMoved(manager));
        Assert.Equal(3, slots.Count(s => s.isRequired));
        Assert.Equal(3, Holograms(host).Count);
        Assert.Empty(Holograms(host).Intersect(first));

        FillRequired(host, slots, placed);
        Assert.True(DoorMoved(manager));
    }

    [Fact]
    public void MissingOrExtraCubesWinNothingAndASlotStaysFilledWhileACubeRemains()
    {
        Host host = new Host();
        SymmetryManager manager = Symmetry(host, campaign: true, rounds: 1, out SymmetrySlot[] slots);
        SymmetrySlot[] required = slots.Where(s => s.isRequired).ToArray();
        SymmetrySlot other = slots.First(s => !s.isRequired);

        Collider first = Put(host, required[0]);
        Put(host, required[1]);
        Collider extra = Put(host, other);
        Put(host, required[2]);
        Put(host, required[0]);
        host.Exit(first, required[0].GetComponent<Collider>());
        Assert.True(required[0].isFilled);
        host.Run(1f);
        Assert.False(DoorMoved(manager));

        host.Exit(extra, other.GetComponent<Collider>());
        host.Run(1f);
        Assert.True(DoorMoved(manager));
    }

    [Fact]
    public void OutsideTheCampaignRoundsGoOn()
    {
        Host host = new Host();
        SymmetryManager manager = Symmetry(host, campaign: false, rounds: 1, out SymmetrySlot[] slots);
        List<(Collider, SymmetrySlot)> placed = new List<(Collider, SymmetrySlot)>();
        for (int round = 0; round < 2; round++)
        {
            List<Transform> before = Holograms(host);
            FillRequired(host, slots, placed);
            Assert.Equal(3, Holograms(host).Count);
            Assert.Empty(Holograms(host).Intersect(before));
        }
        Assert.False(DoorMoved(manager));
    }
}

public class TriangleTests
{
    Host host;
    int moves;

    TrianglePuzzle Desk(TrianglePuzzle.PuzzleType type)
    {
        for (int seed = 0; ; seed++)
        {
            host = new Host();
            Random.InitState(seed);
            GameObject camera = new GameObject { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 10f, 0f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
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
        Transform rail = new GameObject().transform;
        rail.position = new Vector3(x, 0f, 0f);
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
        float halfHeight = 10f * Mathf.Sqrt(1f / 3f);
        return new Vector3(960f * (1f + point.x / (halfHeight * 16f / 9f)), 540f * (1f + point.z / halfHeight), 0f);
    }

    void Drag(PhysicalSlider3D knob, int value)
    {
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
        PhysicalSlider3D[] knobs = { puzzle.slider1, puzzle.slider2, puzzle.slider3 };
        Assert.All(knobs, knob => Assert.Equal((1, 24), (knob.minValue, knob.maxValue)));

        Drag(puzzle.slider1, 9);
        Drag(puzzle.slider2, 12);
        Drag(puzzle.slider3, 15);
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
