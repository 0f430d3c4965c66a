/*
 * Escape, or a direct call to GoToMainMenu, unlocks and shows the cursor and then loads the menu
 * scene named in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToMenu : MonoBehaviour
{
    [Tooltip("Přesný název scény s hlavním menu (např. MainMenu)")]
    public string mainMenuSceneName = "MainMenu";

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoToMainMenu();
        }
    }

    public void GoToMainMenu()
    {
        // The cursor is freed because level scenes lock and hide it.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        SceneManager.LoadScene(mainMenuSceneName);
    }
}
