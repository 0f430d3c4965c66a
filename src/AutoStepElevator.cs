using UnityEngine;
using System.Collections;

/// <summary>
/// Lifts a SmallCharacter by stepDistance each time it lands on the platform, up to maxHeight, and
/// returns to the start height once the player is back near the ground.
/// </summary>
public class AutoStepElevator : MonoBehaviour
{
    [Header("Nastavení výtahu")]
    public float moveSpeed = 3f;
    public float maxHeight = 15f;
    public float stepDistance = 5f;

    [Header("Zpoždění")]
    public float startDelay = 0.001f;

    private float minHeight;
    private float targetHeight;
    private bool isMovingUp = false;
    private bool isReturning = false;
    private bool playerOnBoard = false;
    private Transform playerTransform;
    private Transform rider;
    private Coroutine delayCoroutine;

    void Start()
    {
        // The start height is the bottom floor for all later returns.
        minHeight = transform.position.y;
        targetHeight = minHeight;
    }

    void Update()
    {
        // PRIORITA 1: Jízda nahoru do cíle
        if (isMovingUp)
        {
            float newHeight = Mathf.MoveTowards(transform.position.y, targetHeight, moveSpeed * Time.deltaTime);
            transform.position = new Vector3(transform.position.x, newHeight, transform.position.z);

            // Dorazili jsme nahoru - výtah zůstane stát na tomto patře
            if (Mathf.Abs(transform.position.y - targetHeight) < 0.01f)
            {
                isMovingUp = false;
            }
        }
        // PRIORITA 2: Návrat dolů, protože hráč není na desce
        else if (isReturning)
        {
            float newHeight = Mathf.MoveTowards(transform.position.y, minHeight, moveSpeed * Time.deltaTime);
            transform.position = new Vector3(transform.position.x, newHeight, transform.position.z);

            if (Mathf.Abs(transform.position.y - minHeight) < 0.01f)
            {
                isReturning = false;
                // Resets the target so a later climb starts from the bottom.
                targetHeight = minHeight;
            }
        }

        // SMYČKA: Pokud ON NENÍ na desce, ALE hráč je v přízemí (pod úrovní nastupování)
        // Ošetřeno: Nikdy nespustíme návrat dolů, pokud zrovna jedeme nahoru na další patro!
        if (!playerOnBoard && playerTransform != null && !isReturning && !isMovingUp)
        {
            // Returning happens only when the rider has left and is within 2 units of the bottom
            // floor, so a player who stepped off on an upper floor keeps the elevator there.
            if (playerTransform.position.y <= (minHeight + 2f))
            {
                isReturning = true;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            playerOnBoard = true;
            playerTransform = collision.gameObject.transform;
            // The whole root of the rider is parented so it moves with the platform; it is
            // unparented on exit.
            rider = collision.gameObject.transform.root;
            rider.SetParent(transform);

            // Zvedáme se, pouze pokud nejsme u stropu
            if (!isMovingUp && transform.position.y < maxHeight)
            {
                // Pojistka: Zruší probíhající návrat dolů
                isReturning = false; 

                if (delayCoroutine != null) StopCoroutine(delayCoroutine);
                // A running delay is restarted rather than stacked.
                delayCoroutine = StartCoroutine(MoveUpWithDelay());
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            playerOnBoard = false;
            // The rider's root is now under the elevator, so the one parented on entry is unparented.
            if (rider != null) rider.SetParent(null);

            // A pending climb is cancelled if the player leaves before the delay ends.
            if (delayCoroutine != null && !isMovingUp)
            {
                StopCoroutine(delayCoroutine);
            }
        }
    }

    private System.Collections.IEnumerator MoveUpWithDelay()
    {
        yield return new WaitForSeconds(startDelay);
        // Height is read after the delay, and the target is capped at maxHeight: 12 with step 5
        // and max 15 gives 15.
        targetHeight = Mathf.Min(transform.position.y + stepDistance, maxHeight);
        isMovingUp = true; // Nastartuje Prioritu 1 v Update
    }
}
