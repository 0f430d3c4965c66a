/*
 * Switches between the main and level-select panels. For the campaign or a single level, it writes
 * the choice into the static GameMode fields, fades the screen to black and loads the game scene.
 * In that scene LevelStartupManager and LevelExit read these fields back. Start makes the fade
 * image transparent and hidden so the menu is visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class MainMenu : MonoBehaviour
{
    [Header("UI Panely")]
    public GameObject mainPanel;
    public GameObject levelSelectPanel;

    [Header("Stmívání a Načítání")]
    public Image blackFadeImage;
    public float fadeSpeed = 2f;
    [Tooltip("Přesný název tvé scény, kde jsou všechny levely (např. GameScene)")]
    public string gameSceneName = "GameScene";

    void Start()
    {
        if (blackFadeImage != null)
        {
            Color c = blackFadeImage.color;
            // Alpha is reset to 0 so FadeAndLoad later starts from fully transparent.
            c.a = 0f;
            blackFadeImage.color = c;
            blackFadeImage.gameObject.SetActive(false);
        }
        ShowMainPanel();
    }

    public void ShowLevelSelect()
    {
        mainPanel.SetActive(false);
        levelSelectPanel.SetActive(true);
    }

    public void ShowMainPanel()
    {
        mainPanel.SetActive(true);
        levelSelectPanel.SetActive(false);
    }

    public void PlayCampaign()
    {
        GameMode.isCampaign = true;
        // The campaign starts at level 1, so LevelStartupManager places the players at the first
        // spawn.
        GameMode.targetLevel = 1; // Pokud bys měl kampaň rozdělenou i uměle, zůstává default 1.
        StartCoroutine(FadeAndLoad());
    }

    // Zaleš arg '1', '2' nebo '3' v poli OnClick v Unity Editoru
    public void PlaySingleLevel(int levelNumber)
    {
        GameMode.isCampaign = false;
        // The number is passed on unchecked. LevelStartupManager treats anything other than 2 or 3
        // as level 1.
        GameMode.targetLevel = levelNumber;
        StartCoroutine(FadeAndLoad());
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    IEnumerator FadeAndLoad()
    {
        blackFadeImage.gameObject.SetActive(true);
        Color fadeColor = blackFadeImage.color;

        // From alpha 0 with fadeSpeed 2, the screen is black after about 0.5 s, and only then is
        // the scene loaded.
        while (fadeColor.a < 1f)
        {
            fadeColor.a += Time.deltaTime * fadeSpeed;
            blackFadeImage.color = fadeColor;
            yield return null;
        }

        SceneManager.LoadScene(gameSceneName);
    }
}
