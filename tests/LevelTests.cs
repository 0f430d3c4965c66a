/*
 * Checks the level start, the door detail view and the level exits by stepping a Host through
 * frames, simulated seconds, key presses and trigger entries on objects that Scene helpers build.
 * Level and Exit build each scene, and the host.Frame ending Level is the first frame the startup
 * runs. GameMode, Cursor and Time are static, so each test sets the values it relies on.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    readonly Host host = new Host();

    /// <summary>
    /// Black overlay: alpha 1 for the level start, which fades it out, and 0 for exits, which fade
    /// it in.
    /// </summary>
    static Image FadeImage(float alpha)
    {
        Image image = Scene.Add<Image>();
        image.color = new Color(0f, 0f, 0f, alpha);
        return image;
    }

    /// <summary>
    /// targetLevel must be set before that first frame, by which the startup has placed the players
    /// and chosen the camera. camLevel1 starts at (0, 5, -10), where the detail view must return
    /// it. Passing withDetailSpot false leaves cameraDetailSpot null.
    /// </summary>
    LevelStartupManager Level(int level, bool withDetailSpot = true)
    {
        GameMode.targetLevel = level;
        LevelStartupManager startup = Scene.Add<LevelStartupManager>();
        startup.blackFadeImage = FadeImage(1f);
        PlayerMovement player1 = Scene.Add<Rigidbody>("Player1").gameObject.AddComponent<PlayerMovement>();
        player1.isControllable = true;
        startup.player1 = player1.transform;
        startup.player2 = new GameObject("Player2").transform;
        startup.spawnLevel1 = Scene.Point(0f, 0f, 0f);
        startup.spawnLevel3 = Scene.Point(0f, 0f, 100f);
        startup.camLevel1 = Scene.Add<CinemachineCamera>();
        startup.camLevel1.transform.position = new Vector3(0f, 5f, -10f);
        startup.camLevel3 = Scene.Add<CinemachineCamera>();
        startup.introCamera = Scene.Add<CinemachineCamera>();
        startup.doorPoint = Scene.Point(0f, 0f, 2f);
        if (withDetailSpot) startup.cameraDetailSpot = Scene.Point(10f, 5f, 0f);
        startup.pressEPrompt = Scene.Shown();
        startup.player1Visuals = Scene.Shown();
        host.Frame();
        return startup;
    }

    [Fact]
    public void LevelStartPlacesThePlayersAndPlaysTheIntro()
    {
        // Player2 ends 1.5 units along x from the spawn. The intro camera outranks the level
        // cameras, 100 to 10, until some point between 0.6 and 1.1 s, when it drops to 0 and the
        // level 1 camera rises to 50.
        LevelStartupManager startup = Level(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Scene.Near(Vector3.zero, startup.player1.position);
        Scene.Near(new Vector3(1.5f, 0f, 0f), startup.player2.position);
        Assert.Equal(100, startup.introCamera.Priority);
        Assert.Equal(10, startup.camLevel1.Priority);
        Assert.Equal(10, startup.camLevel3.Priority);
        Assert.False(startup.pressEPrompt.activeSelf);

        host.Run(0.6f);
        Assert.True(startup.blackFadeImage.color.a <= 0f);
        Assert.False(startup.blackFadeImage.gameObject.activeSelf);
        Assert.Equal(100, startup.introCamera.Priority);
        host.Run(0.5f);
        Assert.Equal(0, startup.introCamera.Priority);
        Assert.Equal(50, startup.camLevel1.Priority);
    }

    [Fact]
    public void LevelThreeUsesItsOwnSpawnAndCamera()
    {
        // Level 3 places player1 at spawnLevel3 (z 100) and raises camLevel3, while camLevel1
        // stays at 10.
        LevelStartupManager startup = Level(3);
        host.Run(1.2f);
        Scene.Near(new Vector3(0f, 0f, 100f), startup.player1.position);
        Assert.Equal(50, startup.camLevel3.Priority);
        Assert.Equal(10, startup.camLevel1.Priority);
    }

    [Fact]
    public void DoorDetailTogglesTheCameraAndThePlayerAfterTheIntro()
    {
        LevelStartupManager startup = Level(1);
        PlayerMovement player1 = startup.player1.GetComponent<PlayerMovement>();
        // At 1.5 s, E changes nothing and the prompt is still hidden; it shows by 3.5 s.
        host.Run(1.5f);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.True(player1.isControllable);
        Assert.False(startup.pressEPrompt.activeSelf);

        host.Run(2f);
        Assert.True(startup.pressEPrompt.activeSelf);
        // timeScale and the cursor are disturbed first, so the asserts show that opening the
        // detail view puts timeScale back to 1 and relocks the cursor.
        Time.timeScale = 0.5f;
        Cursor.lockState = CursorLockMode.None;
        host.Press(KeyCode.E);
        host.Frame();
        Assert.False(player1.isControllable);
        Assert.False(startup.player1Visuals.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        host.Run(0.5f);
        Scene.Near(startup.cameraDetailSpot.position, startup.camLevel1.transform.position);

        // A second E returns the camera to (0, 5, -10) within 0.5 s and gives control and visuals
        // back. Moved 8 units from doorPoint, the player loses the prompt on the next frame.
        host.Press(KeyCode.E);
        host.Run(0.5f);
        Scene.Near(new Vector3(0f, 5f, -10f), startup.camLevel1.transform.position);
        Assert.True(player1.isControllable);
        Assert.True(startup.player1Visuals.activeSelf);

        startup.player1.position = new Vector3(0f, 0f, 10f);
        host.Frame();
        Assert.False(startup.pressEPrompt.activeSelf);
    }

    [Fact]
    public void DoorDetailWithoutItsSpotLogsAnErrorAndTogglesNothing()
    {
        LevelStartupManager startup = Level(1, withDetailSpot: false);
        host.Run(3.5f);
        host.Press(KeyCode.E);
        host.Frame();
        Assert.Contains("Error: cameraDetailSpot není přiřazen!", host.Log);
        Assert.True(startup.player1.GetComponent<PlayerMovement>().isControllable);
        Assert.True(startup.player1Visuals.activeSelf);
    }

    /// <summary>
    /// The exit is a trigger collider whose fade starts transparent and inactive; player1 is a body
    /// tagged Player so the exit reacts to it.
    /// </summary>
    static LevelExit Exit(bool isFinalLevel)
    {
        Scene.Trigger(out LevelExit exit);
        exit.isFinalLevel = isFinalLevel;
        exit.blackFadeImage = FadeImage(0f);
        exit.blackFadeImage.gameObject.SetActive(false);
        exit.thisLevelSpawn = Scene.Point(0f, 0f, 50f);
        exit.player1 = Scene.Body("Player").transform;
        exit.player2 = new GameObject().transform;
        return exit;
    }

    [Fact]
    public void CampaignExitLoadsTheMenuOnlyAtTheFinalLevel()
    {
        // RegisterScene makes "MainMenu" loadable, and LoadedScenes records each load. In a
        // campaign a non-final exit neither fades nor loads within 1 s, while the final one is
        // past half opacity at 0.3 s and has loaded the menu by 0.6 s.
        host.RegisterScene("MainMenu", () => { });
        GameMode.isCampaign = true;
        LevelExit passage = Exit(false), final = Exit(true);
        Collider player = passage.player1.GetComponent<Collider>();

        host.Enter(player, passage.GetComponent<Collider>());
        host.Run(1f);
        Assert.False(passage.blackFadeImage.gameObject.activeSelf);
        Assert.Empty(host.LoadedScenes);

        host.Enter(player, final.GetComponent<Collider>());
        host.Run(0.3f);
        Assert.True(final.blackFadeImage.color.a > 0.5f);
        Assert.Empty(host.LoadedScenes);
        host.Run(0.3f);
        Assert.Equal(new[] { "MainMenu" }, host.LoadedScenes);
    }

    [Fact]
    public void SingleLevelExitFadesThePlayersBackToTheSpawnOnce()
    {
        GameMode.isCampaign = false;
        LevelExit exit = Exit(false);
        Collider player = exit.player1.GetComponent<Collider>();

        host.Enter(player, exit.GetComponent<Collider>());
        // By 0.6 s the entry has moved player1 back to thisLevelSpawn and player2 to 1.5 units
        // along x from it.
        host.Run(0.6f);
        Scene.Near(new Vector3(0f, 0f, 50f), exit.player1.position);
        Scene.Near(new Vector3(1.5f, 0f, 50f), exit.player2.position);

        // A second entry 0.8 s after the first leaves player1 where it was moved, and the fade has
        // ended by 2.3 s.
        host.Run(0.2f);
        exit.player1.position = new Vector3(0f, 0f, 60f);
        host.Enter(player, exit.GetComponent<Collider>());
        host.Run(1.5f);
        Scene.Near(new Vector3(0f, 0f, 60f), exit.player1.position);
        Assert.True(exit.blackFadeImage.color.a <= 0f);
        Assert.False(exit.blackFadeImage.gameObject.activeSelf);
    }
}
