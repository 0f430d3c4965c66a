using System.Collections.Generic;
using Unity.Cinemachine; 
using UnityEngine;

/// <summary>
/// Raises its camera priority while at least one controllable player is in the zone.
/// </summary>
public class CameraZone : MonoBehaviour
{
    public CinemachineCamera cam; 
    public int activePriority = 20; 
    public int inactivePriority = 10;

    // Tady si skript pamatuje všechny postavy, které jsou momentálně v zóně
    private List<PlayerMovement> playersInZone = new List<PlayerMovement>();

    void Update()
    {
        // Pro jistotu vymažeme z listu ty hráče, kteří byli mezitím zničeni
        playersInZone.RemoveAll(item => item == null);

        // Zjistíme, jestli je mezi postavami v zóně nějaká taková, která jde POHÝBAT
        bool canMove = false;
        foreach (PlayerMovement player in playersInZone)
        {
            // Only the controlled character counts, so the camera follows the character switch
            // even if both stand in the zone.
            if (player.isControllable)
            {
                canMove = true;
                break; // Našli jsme pohyblivou postavu, zastavíme hledání
            }
        }

        // Rozhodneme o prioritě kamery
        if (canMove)
        {
            if (cam != null) cam.Priority = activePriority;
        }
        else
        {
            // Pokud v zóně není žádná ovladatelná postava, kamera dostane neaktivní prioritu
            if (cam != null) cam.Priority = inactivePriority;
        }
    }

    // Hráč vstoupil do zóny
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerMovement player = other.GetComponent<PlayerMovement>();
            // The check prevents duplicates from several colliders or repeated entries.
            if (player != null && !playersInZone.Contains(player))
            {
                playersInZone.Add(player);
            }
        }
    }

    // Hráč ze zóny odešel
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerMovement player = other.GetComponent<PlayerMovement>();
            if (player != null && playersInZone.Contains(player))
            {
                playersInZone.Remove(player);
            }
        }
    }
}
