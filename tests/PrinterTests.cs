/*
 * Drives the printer puzzle end to end. Build wires the UI, the machine, the slot and the walk-in
 * zone around one shared manager. The tests then read the task from the wall text, set the comma,
 * print, and push the printed cube into the slot. Shown and Factors work out the expected numbers
 * from the display and the units, without using the game's own arithmetic.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class PrinterTests
{
    /// <summary>
    /// Square centimetres in one of each unit; for example 3 m² is 3 × 10000 = 30000 cm².
    /// </summary>
    static readonly Dictionary<string, decimal> Factors = new Dictionary<string, decimal>
    {
        ["mm²"] = 0.01m, ["cm²"] = 1m, ["dm²"] = 100m, ["m²"] = 10000m, ["km²"] = 10000000000m
    };

    readonly Host host = new Host();
    PrinterUI ui;
    PrinterPuzzleManager manager;
    PrinterInteraction interaction;
    Collider zone, slot;

    void Build(int level)
    {
        GameMode.targetLevel = level;
        // A fixed seed makes the generated task the same on every run.
        Random.InitState(5);
        zone = Scene.Trigger(out interaction);
        interaction.printerCamera = Scene.Shown(false);
        interaction.playerMovementScript = Scene.Add<MonoBehaviour>();
        interaction.cameraLookScript = Scene.Add<MonoBehaviour>();
        ui = Scene.Add<PrinterUI>();
        ui.numberDisplay = Scene.Add<TextMeshProUGUI>();
        ui.interactionScript = interaction;
        ui.printerMachine = Scene.Add<PrinterMachine>();
        ui.printerMachine.spawnPoint = Scene.Point(0f, 1f, 0f);
        ui.printerMachine.cubePrefab = host.Prefab("Cube");
        ui.printerMachine.cubePrefab.AddComponent<Collider>();
        ui.printerMachine.cubePrefab.AddComponent<PrintedCube>();
        // One manager object is shared by the UI, the machine and this field, so they all see the
        // same score and task.
        manager = ui.puzzleManager = ui.printerMachine.puzzleManager = Scene.Add<PrinterPuzzleManager>();
        manager.printerUI = ui;
        manager.wallDisplay = Scene.Add<TextMeshProUGUI>();
        manager.timerDisplay = Scene.Add<TextMeshProUGUI>();
        manager.scoreDisplay = Scene.Add<TextMeshProUGUI>();
        manager.exitDoor = Scene.Add<DoorController>();
        manager.endingManager = Scene.Add<GameEndingManager>();
        manager.endingManager.endScreenCanvas = Scene.Shown();
        slot = Scene.Trigger(out SlotReceiver receiver);
        receiver.puzzleManager = manager;
        // One frame runs here because the tests read the first task straight after Build.
        host.Frame();
    }

    /// <summary>
    /// The comma is drawn as red bold markup, so swapping it for a dot and parsing with the
    /// invariant culture gives the exact decimal: a display of 0,025 becomes 0.025.
    /// </summary>
    decimal Shown() => decimal.Parse(ui.numberDisplay.text.Replace("<color=red><b>,</b></color>", "."), CultureInfo.InvariantCulture);

    PrintedCube Printed() => host.FindAll<PrintedCube>().Last();

    void Insert(float area)
    {
        ui.printerMachine.PrintCube(area);
        host.Enter(Printed().GetComponent<Collider>(), slot);
        host.Frame();
    }

    [Fact]
    public void PrintingTheAskedAreaScoresAndBringsANewTask()
    {
        Build(1);
        float target = manager.targetAreaCm2;
        // Targets are whole hundreds of cm² from 500 to 100000.
        Assert.True(target % 100f == 0f && target >= 500f && target <= 100000f);
        // Group 1 is the unit of the shown number, and group 2 is the unit the player must convert
        // to.
        Match task = Regex.Match(manager.wallDisplay.text, @"^[\d.]+([a-z]+²) = <pos=8>([a-z]+²)$");
        Assert.NotEqual(task.Groups[1].Value, task.Groups[2].Value);
        // The shown number times its unit factor must give the target, e.g. 0.25 m² × 10000 = 2500
        // cm².
        Assert.Equal((decimal)target, Shown() * Factors[task.Groups[1].Value], 2);

        // A player body on the SmallCharacter layer enters the zone. E then toggles the printer
        // view, and the third press leaves it open for printing.
        host.Enter(Scene.Body("Player", "SmallCharacter"), zone);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.True(interaction.printerCamera.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(interaction.playerMovementScript.enabled || interaction.cameraLookScript.enabled);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.False(interaction.printerCamera.activeSelf);
        Assert.True(interaction.playerMovementScript.enabled && interaction.cameraLookScript.enabled);
        host.Press(KeyCode.E);
        host.Frame();

        // The expected entry in the asked unit, e.g. 2500 cm² in dm² is 2500 / 100 = 25.
        decimal answer = (decimal)target / Factors[task.Groups[2].Value];
        // Thirty left moves push the comma to its left limit, so the right moves start from a
        // known place and stop once the display equals the answer.
        for (int i = 0; i < 30; i++) ui.MoveCommaLeft();
        for (int i = 0; i < 30 && Shown() != answer; i++) ui.MoveCommaRight();
        ui.OnPrintButtonClicked();
        PrintedCube cube = Printed();
        Assert.Equal(target, cube.areaCm2, 0.1f);
        Assert.Equal(new Vector3(0f, 1f, 0f), cube.transform.position);
        // The scale is half the side of a square of that area: 2500 cm² gives a side of 50 and a
        // scale of 25.
        Assert.Equal(Mathf.Sqrt(cube.areaCm2) / 2f, cube.transform.localScale.x);
        Assert.False(interaction.printerCamera.activeSelf);

        // Twenty seconds off the clock give 80s, so it starts at 100s; the correct cube then adds
        // 15s, for 95s.
        host.Run(20f);
        Assert.Equal("Čas: 80s", manager.timerDisplay.text);
        string wall = manager.wallDisplay.text;
        host.Enter(cube.GetComponent<Collider>(), slot);
        host.Frame();
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // slot removed the cube.
        Assert.True(cube == null);
        Assert.Equal("1/5", manager.scoreDisplay.text);
        Assert.Equal("Čas: 95s", manager.timerDisplay.text);
        Assert.NotEqual(wall, manager.wallDisplay.text);
    }

    [Fact]
    public void CommaStaysNearTheDigitsAndPrintingClampsToTheSizeLimits()
    {
        Build(1);
        ui.LoadNewNumber(0.025f);
        Assert.Equal("0<color=red><b>,</b></color>025", ui.numberDisplay.text);
        // Nine left moves from 0,025 end at 0,0000025, so the comma stops near the digits instead
        // of moving all nine places.
        for (int i = 0; i < 9; i++) ui.MoveCommaLeft();
        Assert.Equal(0.0000025m, Shown());
        ui.LoadNewNumber(10f);
        for (int i = 0; i < 20; i++) ui.MoveCommaRight();
        Assert.Equal(10000000m, Shown());

        // With a multiplier of 1 the shown number is printed as cm², so 10000000 is clamped down
        // to 150000 and 0.025 up to 1.
        manager.currentInputMultiplier = 1f;
        ui.OnPrintButtonClicked();
        Assert.Equal(150000f, Printed().areaCm2);
        ui.LoadNewNumber(0.025f);
        ui.OnPrintButtonClicked();
        Assert.Equal(1f, Printed().areaCm2);
    }

    [Fact]
    public void CampaignKeepsTheTaskOnAWrongCubeAndEndsAtFivePoints()
    {
        Build(1);
        string wall = manager.wallDisplay.text;
        // A cube 100 cm² too large scores nothing and keeps the same wall task.
        Insert(manager.targetAreaCm2 + 100f);
        Assert.Equal("0/5", manager.scoreDisplay.text);
        Assert.Equal(wall, manager.wallDisplay.text);

        for (int i = 0; i < 5; i++) Insert(manager.targetAreaCm2);
        Assert.Equal("5/5", manager.scoreDisplay.text);
        Assert.Equal("VYŘEŠENO!", manager.wallDisplay.text);
        Assert.True(manager.endingManager.endScreenCanvas.activeSelf);
        host.Run(1f);
        Assert.NotEqual(Vector3.zero, manager.exitDoor.transform.localPosition);
    }

    [Fact]
    public void CampaignTimeOutResetsTheScoreAndTheTime()
    {
        Build(1);
        Insert(manager.targetAreaCm2);
        Insert(manager.targetAreaCm2);
        Assert.Equal("2/5", manager.scoreDisplay.text);
        // Running the full 100s expires the timer, and the campaign then resets the score and the
        // clock.
        host.Run(100f);
        host.Frame();
        Assert.Equal("0/5", manager.scoreDisplay.text);
        Assert.Equal("Čas: 100s", manager.timerDisplay.text);
    }

    [Fact]
    public void EndlessLevelCountsPastFiveAndItsTimeOutEndsTheGame()
    {
        Build(3);
        Assert.Equal("Skóre: 0", manager.scoreDisplay.text);
        for (int i = 0; i < 6; i++) Insert(manager.targetAreaCm2);
        Assert.Equal("Skóre: 6", manager.scoreDisplay.text);
        Assert.False(manager.endingManager.endScreenCanvas.activeSelf);

        // Just over the 100s limit ends the endless game, and a correct cube inserted later leaves
        // the game-over text as it was.
        host.Run(100.1f);
        Assert.Equal("KONEC HRY! Skóre: 6", manager.wallDisplay.text);
        Insert(manager.targetAreaCm2);
        Assert.Equal("KONEC HRY! Skóre: 6", manager.wallDisplay.text);
    }
}
