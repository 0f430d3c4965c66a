using UnityEngine;

/// <summary>
/// Calls the linked elevator down when a SmallCharacter-layer collider enters the button.
/// </summary>
public class ElevatorCallButton : MonoBehaviour
{
    [Tooltip("Sem přetáhni svůj výtah z Hierarchy")]
    public ManualElevator elevatorToCall;

    private void OnTriggerEnter(Collider other)
    {
        // Vstoupil na tlačítko hráč?
        if (other.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            if (elevatorToCall != null)
            {
                // Zavoláme funkci na výtahu, kterou už máme hotovou
                elevatorToCall.CallDown();
            }
        }
    }
}
