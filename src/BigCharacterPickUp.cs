using UnityEngine;

/// <summary>
/// Q toggles between picking up the nearest MovableCube in range and dropping the one held.
/// </summary>
public class BigCharacterPickUp : MonoBehaviour
{
    public Transform holdPosition;

    // Předmět, který je hráči nejblíž, a předmět, který drží
    private GameObject objectToPickUp;
    private GameObject heldObject;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (heldObject == null)
            {
                // Zvedneme, jen pokud jsme poblíž nějakého předmětu
                if (objectToPickUp != null)
                {
                    PickUp(objectToPickUp);
                }
            }
            else
            {
                Drop();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Pokud vstoupíme do zóny krychle, zapamatujeme si ji jako "aktivní k sebrání"
        if (other.CompareTag("MovableCube") && heldObject == null)
        {
            // Only one candidate is remembered, the last cube entered while empty-handed.
            objectToPickUp = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Pokud odcházíme od předmětu a byl to ten, co jsme měli nastavený, vymazeme ho
        if (other.CompareTag("MovableCube") && objectToPickUp == other.gameObject)
        {
            objectToPickUp = null;
        }
    }

    private void PickUp(GameObject obj)
    {
        heldObject = obj;

        Rigidbody rb = heldObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Kinematic while held, so physics does not pull the cube away from holdPosition.
            rb.isKinematic = true;
        }

        heldObject.transform.SetParent(holdPosition);
        heldObject.transform.localPosition = Vector3.zero;
        heldObject.transform.localRotation = Quaternion.identity;
    }
private void Drop()
{
    // The dropped cube is unparented where it is and physics takes over again.
    heldObject.transform.SetParent(null);

    Rigidbody rb = heldObject.GetComponent<Rigidbody>();
    if (rb != null)
    {
        rb.isKinematic = false;
    }

    heldObject = null;
}
}
