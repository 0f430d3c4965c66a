/*
 * Lets a character on the BigCharacter layer press E while standing in this trigger to build a
 * stair. A stair appears only if the referenced PuzzleCube reports isGlowing. It is placed under
 * the box horizontally, at playerSmall's height, and parented to stairParent. The button sound
 * plays on every press, whether or not a stair is built.
 */
using UnityEngine;

public class StairBuilder : MonoBehaviour
{
    public GameObject stairPrefab;  
    public Transform boxTransform;
    public Transform playerSmall;
    public Transform stairParent;
    public PuzzleCube boxScript;
    
    /// <summary>
    /// Set and cleared only by the trigger callbacks below. While it is true, Update logs a message
    /// every frame.
    /// </summary>
    private bool canPress = false; 
    public AudioClip buttonSound;
    void Update()
    {

        if (canPress)
        {
            Debug.Log("Big Character is at the button!");

            if (Input.GetKeyDown(KeyCode.E))
            {
                SpawnStair();
                if (buttonSound != null)
                {
                    AudioSource.PlayClipAtPoint(buttonSound, Camera.main.transform.position);
                }
            }
        }
    }

    void SpawnStair()
    {
        if (boxScript != null && boxScript.isGlowing)
        {
            float xPos = boxTransform.position.x;
            float zPos = boxTransform.position.z;
            // The height comes from the small player, not the box. A box at (3, 0.5, 7) and
            // playerSmall at y 1.2 give a stair at (3, 1.2, 7).
            float yPos = playerSmall.position.y;

            Vector3 newPos = new Vector3(xPos, yPos, zPos);

            Instantiate(stairPrefab, newPos, Quaternion.identity, stairParent);
            Debug.Log("Stair Created!");
        }
        else
        {
            Debug.Log("Cannot build: Box is not on a Goal Spot!");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("BigCharacter"))
        {
            canPress = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("BigCharacter"))
        {
            canPress = false;
        }
    }
}
