using UnityEngine;
using UnityEngine.UI;
using Unity.Cinemachine;
using UnityEngine.SceneManagement; // Nutné pro změnu scén

/// <summary>
/// Shows the ending camera and screen and handles the menu and quit buttons.
/// </summary>
public class GameEndingManager : MonoBehaviour
{
    [Header("Propojení - Konec Hry")]
    public GameObject endScreenCanvas;
    public CinemachineCamera endingCamera;

    [Tooltip("Název scény s hlavním menu (musí přesně sedět!)")]
    public string mainMenuSceneName = "MainMenu";

    void Start()
    {
        // Na začátku se obrazovka konce hry schová
        if (endScreenCanvas != null)
        {
            endScreenCanvas.SetActive(false);
        }
    }

    // Tuhle funkci zavolá skript tiskárny, jakmile vyřešíš puzzle
    public void TriggerEnding()
    {
        if (endingCamera != null)
        {
            // 100 is meant to outrank the gameplay camera priorities, 20 and 10.
            endingCamera.Priority = 100;
        }
        // Zobrazíme obrazovku
        if (endScreenCanvas != null)
        {
            endScreenCanvas.SetActive(true);
        }

        // Uvolníme myš, aby šlo kliknout na tlačítko v menu
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    // Funkce pro tlačítko "Zpět do Menu"
    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(mainMenuSceneName);
    }

    // Funkce pro tlačítko "Konec" v menu na ukončení aplikace
    public void QuitGame()
    {
        Debug.Log("Vypínám hru...");
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}
