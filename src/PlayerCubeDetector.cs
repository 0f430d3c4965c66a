/*
 * Shows one shared floating image above an object tagged "MovableCube" when it enters this trigger
 * and plays an optional sound. The image is hidden when that same cube leaves. currentCube
 * remembers the last cube that entered, so exits of other cubes leave the image alone. While the
 * image is visible, Update copies the main camera's facing onto it.
 */
using UnityEngine;

public class PlayerCubeDetector : MonoBehaviour
{
    [Header("Obrázek v prostoru")]
    [Tooltip("Vytvoř si ve scéně JEDEN obrázek (Sprite) a přetáhni ho sem.")]
    public GameObject floatingImage;

    [Tooltip("Jak vysoko nad kostkou se má obrázek objevit? (Y je výška)")]
    public Vector3 offset = new Vector3(0f, 1.5f, 0f);

    [Tooltip("Zaškrtni, pokud chceš, aby se obrázek pořád otáčel čelem ke kameře.")]
    public bool faceCamera = true;

    private GameObject currentCube;

    void Start()
    {
        // Na začátku hry se obrázek pro jistotu schová
        if (floatingImage != null) floatingImage.SetActive(false);
    }

    void Update()
    {
        // Otočení obrázku čelem ke kameře
        if (faceCamera && floatingImage != null && floatingImage.activeSelf)
        {
            Camera mainCam = Camera.main;
            if (mainCam != null)
            {
                // Copying the camera's forward vector keeps the image parallel to the view plane
                // instead of pointing at the camera's position.
                floatingImage.transform.forward = mainCam.transform.forward;
            }
        }
    }

    public AudioClip cubePlaceSound;  // Zvuk při umístění kostky

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MovableCube"))
        {
            currentCube = other.gameObject;
            
            // Pokud je obrázek přiřazen, zobrazit ho nad kostkou
            if (floatingImage != null)
            {
                // The position is set only at entry, so the image does not follow the cube if it
                // moves afterwards.
                floatingImage.transform.position = currentCube.transform.position + offset;
                floatingImage.SetActive(true);
            }
            
            // Při umístění kostky přidáme zvukový efekt
            if (cubePlaceSound != null) AudioSource.PlayClipAtPoint(cubePlaceSound, Camera.main.transform.position, 0.3f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // If a second cube entered later, it becomes the tracked cube, and the first cube's exit
        // is ignored.
        if (other.CompareTag("MovableCube") && other.gameObject == currentCube)
        {
            if (floatingImage != null) floatingImage.SetActive(false);
            currentCube = null;
        }
    }
}
