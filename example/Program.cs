// The start: plays the host's part on the engine stand-in (stubs/). It builds the menu and game scenes
// as their scene files would, then plays a campaign as a player would: the menu, the intro and the
// printer puzzle five times to the end screen, and back to the menu. It prints what the game shows.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Host host = new Host();
UnityEngine.Random.InitState(2024); // a repeatable run

// These stay null until the builder of their scene runs. The builders below only assign them, so
// code after a scene load reads whatever that load created.
MainMenu menu = null;
PrinterUI printerUI = null;
PrinterPuzzleManager puzzle = null;
GameEndingManager ending = null;
Collider smallCharacter = null, printerZone = null, slot = null;

// Registering only stores the builder. SceneManager.LoadScene runs it later: in Single mode it
// first destroys every object, then sets the scene name so that each GameObject made inside the
// builder records that scene.
host.RegisterScene("MainMenu", () =>
{
    menu = new GameObject("Menu").AddComponent<MainMenu>();
    menu.mainPanel = new GameObject("MainPanel");
    menu.levelSelectPanel = new GameObject("LevelSelectPanel");
    menu.blackFadeImage = FadeImage();
    HelpMenuManager help = menu.gameObject.AddComponent<HelpMenuManager>();
    help.helpPanel = new GameObject("HelpPanel");
    help.mainPanel = menu.mainPanel;
});

host.RegisterScene("GameScene", () =>
{
    GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
    mainCamera.AddComponent<Camera>();
    mainCamera.AddComponent<CinemachineBrain>();

    LevelStartupManager startup = new GameObject("LevelStartup").AddComponent<LevelStartupManager>();
    startup.blackFadeImage = FadeImage();
    PlayerMovement small = Player("SmallCharacter"), big = Player("BigCharacter");
    smallCharacter = small.GetComponent<Collider>();
    startup.player1 = small.transform;
    startup.player2 = big.transform;
    startup.spawnLevel1 = Point("SpawnLevel1", 0f, 0f, 0f);
    startup.spawnLevel2 = Point("SpawnLevel2", 0f, 0f, 50f);
    startup.spawnLevel3 = Point("SpawnLevel3", 0f, 0f, 100f);
    startup.camLevel1 = Cam("CamLevel1");
    startup.camLevel2 = Cam("CamLevel2");
    startup.camLevel3 = Cam("CamLevel3");
    startup.introCamera = Cam("IntroCamera");

    CharacterSwitcher switcher = startup.gameObject.AddComponent<CharacterSwitcher>();
    switcher.char1 = small;
    switcher.char2 = big;
    switcher.trackingCameras = new[] { startup.camLevel1, startup.camLevel2, startup.camLevel3 };

    printerZone = Trigger("PrinterZone");
    PrinterInteraction interaction = printerZone.gameObject.AddComponent<PrinterInteraction>();
    interaction.printerCanvas = new GameObject("PrinterCanvas");
    interaction.printerCamera = new GameObject("PrinterCamera");
    interaction.printerCamera.SetActive(false);
    interaction.playerMovementScript = small;

    PrinterMachine machine = new GameObject("Printer").AddComponent<PrinterMachine>();
    machine.spawnPoint = Point("PrintSpawn", 2f, 1f, 5f);
    // Host.Prefab marks the object as an asset and takes it out of GameObject.all, so it is never
    // active. The components added to it get no Awake, Start or Update, and FindAll cannot see
    // them; only clones made by Instantiate enter the scene.
    machine.cubePrefab = host.Prefab("PrintedCube");
    machine.cubePrefab.AddComponent<Collider>();
    machine.cubePrefab.AddComponent<Rigidbody>();
    machine.cubePrefab.AddComponent<PrintedCube>();

    printerUI = interaction.printerCanvas.AddComponent<PrinterUI>();
    printerUI.numberDisplay = Text("NumberDisplay");
    printerUI.printerMachine = machine;
    printerUI.interactionScript = interaction;

    puzzle = new GameObject("PrinterPuzzle").AddComponent<PrinterPuzzleManager>();
    puzzle.printerUI = printerUI;
    printerUI.puzzleManager = puzzle;
    machine.puzzleManager = puzzle;
    puzzle.wallDisplay = Text("WallDisplay");
    puzzle.timerDisplay = Text("TimerDisplay");
    puzzle.scoreDisplay = Text("ScoreDisplay");
    puzzle.timerBar = new GameObject("TimerBar").AddComponent<Image>();
    puzzle.exitDoor = new GameObject("ExitDoor").AddComponent<DoorController>();

    slot = Trigger("Slot");
    slot.gameObject.AddComponent<SlotReceiver>().puzzleManager = puzzle;

    ending = new GameObject("GameEnding").AddComponent<GameEndingManager>();
    ending.endScreenCanvas = new GameObject("EndScreen");
    ending.endingCamera = Cam("EndingCamera");
    puzzle.endingManager = ending;
});

SceneManager.LoadScene("MainMenu");
// The builder already ran inside LoadScene; this frame gives the new behaviours their Start before
// the menu is used.
host.Frame();
Console.WriteLine("Scene: " + string.Join(", ", host.LoadedScenes));
menu.PlayCampaign();
host.Run(1f);
Console.WriteLine("Scene: " + string.Join(", ", host.LoadedScenes));
host.Run(3.5f);

// PrinterZone is a trigger, so the host sends OnTriggerEnter to the behaviours on both objects,
// each getting the other collider. No Exit follows, so the character counts as inside for all five
// tasks.
host.Enter(smallCharacter, printerZone);
for (int task = 1; task <= 5; task++)
{
    Console.WriteLine("Wall: " + puzzle.wallDisplay.text);
    // A pressed key stays in Input.down only until the end of the next Frame, which clears it, so
    // only the Update of that one frame sees it.
    host.Press(KeyCode.E);
    host.Frame();
    Console.WriteLine("Printer: " + printerUI.numberDisplay.text);

    // The player converts the given number into the asked unit and moves the comma until it shows.
    string[] units = puzzle.wallDisplay.text.Split(" = <pos=8>");
    // Factor gives each unit's size in cm², so the ratio converts between them: 3.5 dm² to cm²
    // gives 3.5 × 100 / 1 = 350.
    decimal answer = Shown() * Factor(units[0]) / Factor(units[1]);
    // Shifting left as far as it goes first makes the right sweep start from one known place. The
    // sweep stops as soon as the shown value equals the answer, and decimal equality ignores
    // trailing zeros (350.0 equals 350). It gives up after 30 steps.
    for (int i = 0; i < 30; i++) printerUI.MoveCommaLeft();
    for (int i = 0; i < 30 && Shown() != answer; i++) printerUI.MoveCommaRight();
    Console.WriteLine("Printer: " + printerUI.numberDisplay.text);
    printerUI.OnPrintButtonClicked();
    host.Frame();

    // Single throws unless exactly one PrintedCube is in the scene, so each round relies on the
    // cubes of earlier rounds being gone. The prefab never counts, since it is not in
    // GameObject.all.
    host.Enter(host.FindAll<PrintedCube>().Single().GetComponent<Collider>(), slot);
    host.Frame();
    Console.WriteLine("Score: " + puzzle.scoreDisplay.text);
}
Console.WriteLine("Wall: " + puzzle.wallDisplay.text);
// activeSelf reads the object's own flag, not whether its parents are active.
bool endScreenShown = ending.endScreenCanvas.activeSelf;
Console.WriteLine("End screen shown: " + endScreenShown);

ending.ReturnToMainMenu();
host.Frame();
Console.WriteLine("Scene: " + string.Join(", ", host.LoadedScenes));
// The exit code is 0 only if the end screen was active and the return left MainMenu as the one
// loaded scene.
return endScreenShown && host.LoadedScenes.SequenceEqual(new[] { "MainMenu" }) ? 0 : 1;

// The printer shows its decimal comma inside colour and bold markup. Replacing that whole markup
// with a point lets decimal.Parse read the text under the invariant culture: 3, the marked comma,
// then 5 reads as 3.5.
decimal Shown() => decimal.Parse(printerUI.numberDisplay.text.Replace("<color=red><b>,</b></color>", "."), NumberStyles.Float, CultureInfo.InvariantCulture);

// Sizes are in cm²: mm² 0.01, cm² 1, dm² 100, km² 10^10. Every one of those also ends with m², so
// m² cannot be tested first and is instead the fallback that any other ending gets, 10000.
decimal Factor(string text) =>
    text.EndsWith("mm²") ? 0.01m : text.EndsWith("cm²") ? 1m : text.EndsWith("dm²") ? 100m : text.EndsWith("km²") ? 10000000000m : 10000m;

Image FadeImage()
{
    Image image = new GameObject("BlackFade").AddComponent<Image>();
    image.color = Color.black;
    return image;
}

PlayerMovement Player(string layer)
{
    // The object is named after its layer; NameToLayer gives -1 for any name the host did not map.
    GameObject player = new GameObject(layer) { tag = "Player", layer = LayerMask.NameToLayer(layer) };
    player.AddComponent<Rigidbody>();
    player.AddComponent<Collider>();
    return player.AddComponent<PlayerMovement>();
}

Transform Point(string name, float x, float y, float z)
{
    Transform point = new GameObject(name).transform;
    point.position = new Vector3(x, y, z);
    return point;
}

CinemachineCamera Cam(string name) => new GameObject(name).AddComponent<CinemachineCamera>();

TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

Collider Trigger(string name)
{
    Collider zone = new GameObject(name).AddComponent<Collider>();
    zone.isTrigger = true;
    return zone;
}
