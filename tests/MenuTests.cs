/*
 * Checks the menu scripts by calling their button methods directly and stepping a Host for fades,
 * scene loads and key presses. Menu builds the main menu with its panels reversed and the fade
 * opaque, so the corrections made by the first frame can be asserted.
 */
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    readonly Host host = new Host();

    MainMenu Menu()
    {
        MainMenu menu = Scene.Add<MainMenu>();
        menu.mainPanel = Scene.Shown(false);
        menu.levelSelectPanel = Scene.Shown();
        menu.blackFadeImage = Scene.Add<Image>();
        menu.blackFadeImage.color = Color.black;
        host.Frame();
        return menu;
    }

    [Fact]
    public void MainMenuSwapsPanelsAndFadesIntoTheChosenLevel()
    {
        host.RegisterScene("GameScene", () => { });
        MainMenu menu = Menu();
        Assert.Equal(0f, menu.blackFadeImage.color.a);
        Assert.False(menu.blackFadeImage.gameObject.activeSelf);
        Assert.True(menu.mainPanel.activeSelf);
        Assert.False(menu.levelSelectPanel.activeSelf);

        menu.ShowLevelSelect();
        Assert.False(menu.mainPanel.activeSelf);
        Assert.True(menu.levelSelectPanel.activeSelf);

        // PlaySingleLevel(2) leaves the campaign, targets level 2 and starts the fade: alpha is
        // between 0.5 and 0.7 at 0.3 s, and GameScene has loaded by 0.6 s.
        menu.PlaySingleLevel(2);
        Assert.False(GameMode.isCampaign);
        Assert.Equal(2, GameMode.targetLevel);
        Assert.True(menu.blackFadeImage.gameObject.activeSelf);
        host.Run(0.3f);
        Assert.InRange(menu.blackFadeImage.color.a, 0.5f, 0.7f);
        Assert.Empty(host.LoadedScenes);
        host.Run(0.3f);
        Assert.Equal(new[] { "GameScene" }, host.LoadedScenes);
        // menu == null uses Unity's null check for destroyed objects, so loading GameScene removed
        // the menu.
        Assert.True(menu == null);
    }

    [Fact]
    public void CampaignStartsAtLevelOneAndQuitQuits()
    {
        MainMenu menu = Menu();
        // The stale values show that PlayCampaign overwrites both and restarts at level 1.
        GameMode.isCampaign = false;
        GameMode.targetLevel = 3;
        menu.PlayCampaign();
        Assert.True(GameMode.isCampaign);
        Assert.Equal(1, GameMode.targetLevel);

        menu.QuitGame();
        Assert.True(host.QuitCalled);
    }

    [Fact]
    public void HelpPanelIsHiddenAtStartAndSwapsWithTheMainPanel()
    {
        // Both panels start shown, and the first frame hides only the help panel.
        HelpMenuManager help = Scene.Add<HelpMenuManager>();
        help.helpPanel = Scene.Shown();
        help.mainPanel = Scene.Shown();
        host.Frame();
        Assert.False(help.helpPanel.activeSelf);

        help.OpenHelp();
        Assert.True(help.helpPanel.activeSelf);
        Assert.False(help.mainPanel.activeSelf);
        help.CloseHelp();
        Assert.False(help.helpPanel.activeSelf);
        Assert.True(help.mainPanel.activeSelf);
    }

    [Fact]
    public void ButtonTextFollowsThePointerAndResetsWhenEnabledAgain()
    {
        // The pointer handlers are called directly: white by default, yellow while hovered, green
        // while pressed, and back to yellow on release inside.
        HoverTextColor hover = Scene.Add<HoverTextColor>();
        hover.buttonText = Scene.Add<TextMeshProUGUI>();
        PointerEventData pointer = new PointerEventData();

        hover.OnPointerEnter(pointer);
        Assert.Equal(Color.yellow, hover.buttonText.color);
        hover.OnPointerDown(pointer);
        Assert.Equal(Color.green, hover.buttonText.color);
        hover.OnPointerUp(pointer);
        Assert.Equal(Color.yellow, hover.buttonText.color);
        hover.OnPointerExit(pointer);
        Assert.Equal(Color.white, hover.buttonText.color);

        // Disabling and re-enabling the object while hovered puts the text back to white.
        hover.OnPointerEnter(pointer);
        hover.gameObject.SetActive(false);
        hover.gameObject.SetActive(true);
        Assert.Equal(Color.white, hover.buttonText.color);
    }

    [Fact]
    public void EscapeFreesTheCursorAndLoadsTheMenu()
    {
        host.RegisterScene("MainMenu", () => { });
        Scene.Add<ReturnToMenu>();
        // Cursor.visible is cleared first, so the assert shows Escape makes it visible again.
        Cursor.visible = false;
        host.Frame();

        host.Press(KeyCode.Escape);
        host.Frame();
        Assert.True(Cursor.visible);
        Assert.Equal(new[] { "MainMenu" }, host.LoadedScenes);
    }

    [Fact]
    public void EndingShowsItsScreenAndCameraAndItsButtonsLeave()
    {
        host.RegisterScene("MainMenu", () => { });
        GameEndingManager ending = Scene.Add<GameEndingManager>();
        ending.endScreenCanvas = Scene.Shown();
        ending.endingCamera = Scene.Add<CinemachineCamera>();
        // The cursor is locked first, so TriggerEnding can be seen freeing it while it raises the
        // ending camera to 100 and shows the end screen.
        Cursor.lockState = CursorLockMode.Locked;
        host.Frame();
        Assert.False(ending.endScreenCanvas.activeSelf);

        ending.TriggerEnding();
        Assert.Equal(100, ending.endingCamera.Priority);
        Assert.True(ending.endScreenCanvas.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        ending.QuitGame();
        Assert.True(host.QuitCalled);
        ending.ReturnToMainMenu();
        Assert.Equal(new[] { "MainMenu" }, host.LoadedScenes);
    }
}
