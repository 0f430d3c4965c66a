using UnityEngine;

/// <summary>
/// Spawns a cube whose scale follows from the requested area and stores that area on it.
/// </summary>
public class PrinterMachine : MonoBehaviour
{
    public GameObject cubePrefab;
    public Transform spawnPoint;

    public PrinterPuzzleManager puzzleManager; 

    public void PrintCube(float inputCm2)
    {
        // Pokud spustíme tisk, dáme vědět manažerovi, ať zapne stopky
        if (puzzleManager != null)
        {
            // Every print starts the timer, so the countdown begins with the first print rather
            // than at scene start.
            puzzleManager.StartTimer();
        }

        // Spočítáme stranu krychle (Obsah čtverce S = strana_a * strana_a, takže strana = odmocnina(S))
        float sideLength = Mathf.Sqrt(inputCm2);
        // The side is halved for scale, so for example 400 cm² gives side 20 and scale 10.
        float scaleFactor = sideLength / 2f;

        GameObject newCube = Instantiate(cubePrefab, spawnPoint.position, Quaternion.identity);
        newCube.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    
        // Krychli napevno předepíšeme, jakou má mít plochu (konvertovanou do cm2)
        PrintedCube cubeScript = newCube.GetComponent<PrintedCube>();
        // The stored area is the requested value, not one measured from the scale, so the slot
        // compares exact numbers.
        cubeScript.areaCm2 = inputCm2; 
    }
}
