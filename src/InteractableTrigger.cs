using UnityEngine;
using UnityEngine.Events; // Důležité pro práci s UnityEventy

/// <summary>
/// Runs the configured event on E while a Player-tagged object is in range, and shows the prompt
/// only then.
/// </summary>
public class InteractableTrigger : MonoBehaviour
{
    [Header("UI Nastavení")]
    [Tooltip("Zde přetáhni obrázek 'Press E'")]
    public GameObject interactImage;

    [Header("Co se má stát po zmáčknutí E?")]
    [Tooltip("Tady si v Unity nastavíš, co přesně to má udělat.")]
    public UnityEvent onInteract;

    private bool isPlayerNear = false;

    void Start()
    {
        // Na začátku skrýt obrázek
        if (interactImage != null) interactImage.SetActive(false);
    }

    void Update()
    {
        // Pokud je hráč v dosahu a stiskne klávesu E
        if (isPlayerNear && Input.GetKeyDown(KeyCode.E))
        {
            // Spustí se to, co jsi si v Inspectoru nastavil v OnInteract
            onInteract.Invoke();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = true;
            if (interactImage != null) interactImage.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = false;
            if (interactImage != null) interactImage.SetActive(false);
        }
    }
}
