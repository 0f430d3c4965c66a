/*
 * Switches control between two PlayerMovement characters: SetCharacter leaves exactly one with
 * isControllable set, and every listed Cinemachine camera follows and looks at that one. Start
 * locks the cursor and activates char1; Tab flips to the other.
 */
using UnityEngine;
using Unity.Cinemachine;

public class CharacterSwitcher : MonoBehaviour
{
    public PlayerMovement char1;
    public PlayerMovement char2;

    [Header("Kamery, které mají sledovat hráče")]
    [Tooltip("Zde přetáhni všechny kamery, které se mají hýbat (Puzzle 2, Puzzle 3...).")]
    public CinemachineCamera[] trackingCameras;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        SetCharacter(true); 
    }

    void Update()
    {
        // Tab (!= menu, to je Escape)
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Passing the negation of char1's flag selects whichever character is currently
            // inactive; e.g. char1 active gives false, so char2 takes control.
            SetCharacter(!char1.isControllable); 
        }
    }

    private void SetCharacter(bool isChar1Active)
    {
        char1.isControllable = isChar1Active;
        char2.isControllable = !isChar1Active;

        // Určíme, na který objekt teď kamery přeskočí 
        Transform targetToFollow = isChar1Active ? char1.transform : char2.transform;

        // Proletíme všechny kamery přetažené v Inspektoru a změníme jim cíl
        foreach (CinemachineCamera cam in trackingCameras)
        {
            if (cam != null)
            {
                cam.Follow = targetToFollow;
                cam.LookAt = targetToFollow; 
            }
        }
    }
}
