using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// When the player is inside an Interactable trigger, E pauses the game and frees the cursor for
/// UI.
/// </summary>
public class PlayerInteract : MonoBehaviour
{
    private bool canInteract = false;
    public GameObject promptVisual; // Optional: the "Press E" icon above the box
    public string puzzleSceneName = "PuzzleScene"; // The scene that PuzzleManager.ExitPuzzle closes

    void Start()
    {
        if (promptVisual != null) promptVisual.SetActive(false);
    }

    void Update()
    {
        if (canInteract && Input.GetKeyDown(KeyCode.E))
        {
            EnterPuzzle();
        }
    }

    void EnterPuzzle()
    {
        // Stop the game
        Time.timeScale = 0f;

        // Unlock mouse for the UI
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        if (promptVisual != null) promptVisual.SetActive(false);

        // Open the puzzle on top of the game scene
        SceneManager.LoadScene(puzzleSceneName, LoadSceneMode.Additive);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Interactable"))
        {
            canInteract = true;
            if (promptVisual != null) promptVisual.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Interactable"))
        {
            // Leaving any Interactable clears the flag, even if the player still stands in another
            // overlapping one.
            canInteract = false;
            if (promptVisual != null) promptVisual.SetActive(false);
        }
    }
}
