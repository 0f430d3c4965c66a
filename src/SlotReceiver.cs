using UnityEngine;

/// <summary>
/// Passes the area of a printed cube that enters this trigger to the manager and removes the cube.
/// </summary>
public class SlotReceiver : MonoBehaviour
{
    // Přetáhni si sem Managera v Inspektoru Unity
    public PrinterPuzzleManager puzzleManager;

    // Zde se dozvíme o obsahu krychle, když ji hráč natlačí do slotu
    void OnTriggerEnter(Collider other)
    {
        // Sáhneme po skriptu krychle
        PrintedCube cube = other.GetComponentInParent<PrintedCube>();

        if (cube != null)
        {
            if (puzzleManager != null)
            {
                // Posíláme velikost zpět do skriptu Manažera, aby zkontroloval, zda je krychle dobře!
                puzzleManager.CubeInserted(cube.areaCm2);
            }

            // Krychli zničíme
            Destroy(cube.gameObject);
        }
    }
}
