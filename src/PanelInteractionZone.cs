using UnityEngine;

/// <summary>
/// Toggles BigCharacter between walking and using the desk with the mouse via E inside the trigger.
/// </summary>
public class PanelInteractionZone : MonoBehaviour
{
    // Drag your character's movement script and camera script here in the Inspector
    public MonoBehaviour playerMovement;
    public MonoBehaviour cameraLookScript;

    private bool playerInZone = false;
    private bool isUsingPanel = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("BigCharacter"))
        {
            playerInZone = true;
            Debug.Log("Press E to use the Control Desk");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("BigCharacter"))
        {
            playerInZone = false;

            // Safety check: if they step off the trigger while still using the panel, reset them
            if (isUsingPanel)
            {
                // Leaving the zone while using the panel toggles it off, so the player's movement
                // and look are never left disabled.
                TogglePanel();
            }
        }
    }

    void Update()
    {
        if (playerInZone && Input.GetKeyDown(KeyCode.E))
        {
            TogglePanel();
        }
    }

    void TogglePanel()
    {
        // The inputs are toggled rather than set, so every enter path must be paired with exactly
        // one exit path.
        isUsingPanel = !isUsingPanel;

        if (isUsingPanel)
        {
            // Lock player inputs so they don't walk away or look around while adjusting the panel
            Cursor.lockState = CursorLockMode.None; // Unlock mouse to click the switches
            Cursor.visible = true;
            if (playerMovement != null) playerMovement.enabled = false;
            if (cameraLookScript != null) cameraLookScript.enabled = false;
        }
        else
        {
            // Restore inputs
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            if (playerMovement != null) playerMovement.enabled = true;
            if (cameraLookScript != null) cameraLookScript.enabled = true;
        }
    }
}
