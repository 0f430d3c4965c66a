/*
 * Counts the MovableCube colliders inside this trigger. It notifies the manager on each entry and
 * when the last cube leaves.
 */
using UnityEngine;

public class SymmetrySlot : MonoBehaviour
{
    public bool isFilled = false;
    public bool isRequired = false;
    public SymmetryManager manager;
    private int cubesInside = 0;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MovableCube"))
        {
            cubesInside++;
            isFilled = true;
            if (manager != null) manager.CheckWinCondition();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("MovableCube"))
        {
            // The slot is cleared, and the manager told, only when the last cube leaves. The count
            // is clamped at zero.
            cubesInside--;
            if (cubesInside <= 0)
            {
                cubesInside = 0;
                isFilled = false;
                if (manager != null) manager.CheckWinCondition();
            }
        }
    }
}
