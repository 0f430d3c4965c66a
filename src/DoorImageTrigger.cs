/*
 * Shows doorImage while an object tagged playerTag is inside this trigger, and hides it at start
 * and on exit.
 */
using UnityEngine;

public class DoorImageTrigger : MonoBehaviour
{
    [Header("UI")]
    public GameObject doorImage;

    [Header("Nastavení")]
    public string playerTag = "Player";

    private void Start()
    {
        // Na začátku hry se vypne
        if (doorImage != null)
        {
            doorImage.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(playerTag) && doorImage != null)
        {
            doorImage.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Tagged objects inside are not counted, so if two are inside, the first to leave hides
        // the image.
        if (other.CompareTag(playerTag) && doorImage != null)
        {
            doorImage.SetActive(false);
        }
    }
}
