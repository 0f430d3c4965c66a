/*
 * Trigger zone that sets the entering Player's useScreenMovement to this zone's
 * enableScreenMovement value.
 */
using UnityEngine;

public class AutoMovementSwitcher : MonoBehaviour
{
    [Header("Nastavení zóny")]
    [Tooltip("ZAŠKRTNI pro 1. level. NEZAŠKRTÁVEJ pro normální pohyb.")]
    public bool enableScreenMovement = true;

    private void OnTriggerEnter(Collider other)
    {
        // Pokud do zóny vejde hráč
        if (other.CompareTag("Player"))
        {
            PlayerMovement player = other.GetComponent<PlayerMovement>();
            if (player != null)
            {
                // Assigned rather than toggled, so repeated entries give the same result; leaving
                // the zone changes nothing.
                player.useScreenMovement = enableScreenMovement;
                Debug.Log("Hráč prošel zónou! Ovládání podle obrazovky je teď: " + enableScreenMovement);
            }
        }
    }
}
