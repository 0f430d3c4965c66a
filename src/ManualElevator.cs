/*
 * Runs a platform that moves vertically on R and F while an object on the "SmallCharacter" layer
 * touches it. After CallDown it sinks by itself to its starting height. The collision callbacks
 * set playerOnBoard and parent the touching object's root to the platform so the rider moves with
 * it. Update reads that flag every frame.
 */
using UnityEngine;

public class ManualElevator : MonoBehaviour
{
    public float moveSpeed = 3f;
    public float maxHeight = 10f;
    /// <summary>
    /// Taken from the starting world Y. Both movement paths clamp between this and maxHeight.
    /// </summary>
    private float minHeight;

    private bool playerOnBoard = false;
    private bool isReturning = false;
    private Transform rider;

    void Start()
    {
        minHeight = transform.position.y;
    }

    void Update()
    {
        if (playerOnBoard)
        {
            // A rider boarding cancels any automatic return in progress.
            isReturning = false; 
            float verticalInput = 0f;

            // Type R to go up, Type F to go down
            if (Input.GetKey(KeyCode.R)) verticalInput = 1f;
            else if (Input.GetKey(KeyCode.F)) verticalInput = -1f;

            if (verticalInput != 0f)
            {
                // With moveSpeed 3 at 60 fps, each frame moves about 0.05 units.
                float newY = transform.position.y + (verticalInput * moveSpeed * Time.deltaTime);
                newY = Mathf.Clamp(newY, minHeight, maxHeight);
                transform.position = new Vector3(transform.position.x, newY, transform.position.z);
            }
        }
        else if (isReturning)
        {
            float newY = transform.position.y - (moveSpeed * Time.deltaTime);
            newY = Mathf.Clamp(newY, minHeight, maxHeight);
            transform.position = new Vector3(transform.position.x, newY, transform.position.z);

            // The clamp stops the descent exactly at minHeight, so this check becomes true and the
            // return ends.
            if (transform.position.y <= minHeight)
            {
                isReturning = false;
            }
        }
    }

    public void CallDown()
    {
        isReturning = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            playerOnBoard = true;
            // Skipped when the object is already in the platform's hierarchy, so a second contact
            // does not reparent it.
            if (!collision.transform.IsChildOf(transform))
            {
                // The whole hierarchy above the touching collider is attached, not just the
                // collider's own object.
                rider = collision.gameObject.transform.root;
                rider.SetParent(transform);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            // Any qualifying exit clears the flag and detaches the stored rider.
            playerOnBoard = false;
            if (rider != null)
            {
                rider.SetParent(null);
                rider = null;
            }
        }
    }
}
