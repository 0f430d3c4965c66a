/*
 * Slides the door in local space by slideOffset from its start once OpenDoor is called; nothing
 * moves it back.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{
    [Header("Nastavení posunu")]
    [Tooltip("O kolik metrů a jakým směrem se dveře posunou. (Např. X=2 posune dveře o 2 metry do strany)")]
    public Vector3 slideOffset = new Vector3(2f, 0f, 0f);

    [Tooltip("Jak rychle se budou dveře otevírat")]
    public float slideSpeed = 2f;

    private bool isOpening = false;
    private Vector3 startPosition;
    private Vector3 targetPosition;

    void Start()
    {
        startPosition = transform.localPosition;
        targetPosition = startPosition + slideOffset;
    }

    void Update()
    {
        if (isOpening)
        {
            // MoveTowards limits each frame's step to slideSpeed × deltaTime and stops at the
            // target; offset (2,0,0) at speed 2 takes one second.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPosition, Time.deltaTime * slideSpeed);
        }
    }

    public void OpenDoor()
    {
        isOpening = true;
    }
}
