/*
 * Runs a pattern-matching puzzle in rounds. Each round marks a random set of slots as required and
 * shows a hologram at the pattern spawn with the same index, so allPlayerSlots and patternSpawns
 * act as parallel arrays. Slots call CheckWinCondition when their fill state changes. In campaign
 * mode the exit door opens after roundsToWin wins; otherwise rounds continue forever.
 */
using UnityEngine;

public class SymmetryManager : MonoBehaviour
{
    [Header("Zóny pro hráče a vzory")]
    public SymmetrySlot[] allPlayerSlots; 
    public Transform[] patternSpawns;   

    [Header("Nastavení Hry (Pro Kampaň)")]
    public GameObject hologramPrefab; 
    public DoorController exitDoor;   
    [Tooltip("Kolik úkolů musí hráč splnit v KAMPANI. (V Loopu se hraje donekonečna)")]
    public int roundsToWin = 1;       

    private bool puzzleSolved = false;
    public int cubesPerRound = 3;
    private int currentRound = 0;
    private GameObject[] activeHolograms; 

    void Start()
    {
        activeHolograms = new GameObject[patternSpawns.Length];
        StartNewRound();
    }

    public void StartNewRound()
    {
        for (int i = 0; i < allPlayerSlots.Length; i++)
        {
            allPlayerSlots[i].isRequired = false;
            
            if (activeHolograms[i] != null)
            {
                Destroy(activeHolograms[i]);
            }
        }

        // Capped at the slot count so the retry loop below always has a free slot to find. For
        // example, 3 cubes with 2 slots places 2.
        int cubesToPlace = Mathf.Min(cubesPerRound, allPlayerSlots.Length);
        for (int i = 0; i < cubesToPlace; i++)
        {
            int randomIndex = Random.Range(0, allPlayerSlots.Length);

            // Redraws until it hits a slot not yet chosen this round, so the required slots are
            // distinct.
            while (allPlayerSlots[randomIndex].isRequired == true)
            {
                randomIndex = Random.Range(0, allPlayerSlots.Length);
            }

            allPlayerSlots[randomIndex].isRequired = true;

            activeHolograms[randomIndex] = Instantiate(hologramPrefab, patternSpawns[randomIndex].position, patternSpawns[randomIndex].rotation);
        }
    }

    public void CheckWinCondition()
    {
        if (puzzleSolved) return; 

        for (int i = 0; i < allPlayerSlots.Length; i++)
        {
            SymmetrySlot s = allPlayerSlots[i];

            // This is an exact match: a cube in a slot that is not required fails the check just
            // as an empty required slot does.
            if (s.isFilled != s.isRequired)
            {
                return;
            }
        }
        currentRound++;

        if (GameMode.isCampaign)
        {
            // For example, with roundsToWin 3 the first two wins start new rounds, and the third
            // latches puzzleSolved and opens the door.
            if (currentRound >= roundsToWin)
            {
                puzzleSolved = true; 
                Debug.Log("Kampaň: Symetrie vyřešena! Otevírám dveře.");
                
                if (exitDoor != null)
                    exitDoor.OpenDoor();
            }
            else
            {
                StartNewRound();
            }
        }
        else
        {
            Debug.Log("Loop Režim: Vzor vyřešen! Generuji další nekonečné kolo.");
            StartNewRound(); 
        }
    }
}
