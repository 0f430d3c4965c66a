using UnityEngine;

/// <summary>
/// Opens the printer UI only while a SmallCharacter-layer collider is inside this trigger and E is
/// pressed.
/// </summary>
public class PrinterInteraction : MonoBehaviour
{
    public GameObject printerCanvas;

    public GameObject printerCamera; 

    public MonoBehaviour playerMovementScript;
    public MonoBehaviour cameraLookScript;

    private bool inZone = false;
    private bool isUIOpen = false;

    void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // Do zóny vstoupila malá postava
        if (other.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            inZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            // Leaving the zone closes an open UI, so the cursor and movement scripts are never
            // left in UI mode.
            inZone = false;
            
            // Pojistka: při odchodu ze zóny zavřeme otevřené UI
            if (isUIOpen) ToggleUI();
        }
    }

    void Update()
    {
        if (inZone && Input.GetKeyDown(KeyCode.E))
        {
            ToggleUI();
        }
    }

    /// <summary>
    /// Flips the state and derives camera, cursor and script enabling from it, so every call must
    /// strictly alternate open and close.
    /// </summary>
    public void ToggleUI()
    {
        isUIOpen = !isUIOpen;

	// Zapneme/vypneme kameru ve scéně podle toho, jestli je UI otevřené
	if (printerCamera != null)
	{
	    printerCamera.SetActive(isUIOpen);
	}

	// Zamčení a schování myši
	Cursor.lockState = isUIOpen ? CursorLockMode.None : CursorLockMode.Locked;
	Cursor.visible = isUIOpen;

	// Zastavení skriptů pro pohyb hráče
	if (playerMovementScript != null)
	{
	    playerMovementScript.enabled = !isUIOpen;
	}

	if (cameraLookScript != null)
	{
	    cameraLookScript.enabled = !isUIOpen;
	}
    }
}
