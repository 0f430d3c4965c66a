/*
 * Leaves the puzzle by restoring normal time, locking and hiding the cursor, and asynchronously
 * unloading the scene named by puzzleSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PuzzleManager : MonoBehaviour
{

    public string puzzleSceneName = "PuzzleScene";

    public void ExitPuzzle()
    {
        Time.timeScale = 1f;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        SceneManager.UnloadSceneAsync(puzzleSceneName);
    }
    
}
