using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Generates a unit-conversion task, checks inserted cubes against it and runs the timer and score
/// for campaign and endless modes.
/// </summary>
public class PrinterPuzzleManager : MonoBehaviour
{
    public PrinterUI printerUI; 
    public DoorController exitDoor;

    /// <summary>
    /// Adds bonus seconds but caps the total at maxTime, the starting time taken in Start.
    /// </summary>
    public void PridejCas(float bonusovyCas)
    {
        timeRemaining += bonusovyCas;

        // Aby se vám čas nezvětšil nad maximum
        if (timeRemaining > maxTime)
        {
            timeRemaining = maxTime;
        }
    }

    public float casovyBonusZaSpravnouOdpoved = 15f; // Tady můžete změnit počet bonusových sekund

    float timeRemaining = 100f;
    float maxTime;
    bool isTimerRunning = false; 
    bool gameActive = true; 

    public TextMeshProUGUI wallDisplay;
    public TextMeshProUGUI timerDisplay;
    public TextMeshProUGUI scoreDisplay; 
    public Image timerBar; 

    public GameEndingManager endingManager;
    public float targetAreaCm2;            // Zadaná plocha v cm²
    public float currentInputMultiplier;   // Jak se má číslo od uživatele násobit
    int score = 0;                         // Level 1 cíl (Skóre)

    void Start()
    {
        // maxTime must be captured before anything changes timeRemaining, since it is both the cap
        // and the reset value.
        maxTime = timeRemaining;
        GenerateNewTask();
        // Level 3 is the endless mode with an open score; other levels count to 5.
        if (GameMode.targetLevel == 3)
        {
            scoreDisplay.text = "Skóre: 0";
        }
        else
        {
            scoreDisplay.text = "0/5";
        }
    }

    void Update()
    {
        if (!gameActive) return;
        if (isTimerRunning)
        {
            timeRemaining -= Time.deltaTime;
            if (timerDisplay != null)
            {
                timerDisplay.text = "Čas: " + Mathf.RoundToInt(timeRemaining) + "s"; 
            }
            if (timerBar != null)
            {
                // Fill ratio from 1 at full time down to 0.
                timerBar.fillAmount = timeRemaining / maxTime;
            }

            if (timeRemaining <= 0)
            {
		if (GameMode.targetLevel == 3)
		{
		    // V endless módu nula seká hráče a ukáže finální skóre
		    gameActive = false;
		    isTimerRunning = false;
		    wallDisplay.text = "KONEC HRY! Skóre: " + score;
		}
		else
		{
		    // V kampani při nule jen resetuje skóre a zadání
		    score = 0;
		    scoreDisplay.text = score + "/5";
		    // In the campaign, running out resets score and time and gives a new task; the timer
		    // keeps running.
		    timeRemaining = maxTime;
		    GenerateNewTask();
		}
            }
        }
    }
    public void StartTimer()
    {
        isTimerRunning = true; 
    }

    public void GenerateNewTask()
    {
	// Keeps the previous area so the same target is never drawn twice in a row.
	float duplicitniPlocha = targetAreaCm2; // Uložím si minulé číslo

	// Losuj, dokud není novinka
	while (targetAreaCm2 == duplicitniPlocha)
	{
	    int nahoda = UnityEngine.Random.Range(5, 1001); 
            // Targets are whole hundreds of cm² from 500 to 100000.
            targetAreaCm2 = nahoda * 100;            
	}

        // Definice jednotek a jejich koeficientů k cm²
        string[] unitNames = { "mm²", "cm²", "dm²", "m²", "km²" };
        // Each factor converts one unit into cm², for example dm² is 100 cm².
        float[] unitFactors = { 0.01f, 1f, 100f, 10000f, 1000000f * 10000f }; // km² faktor 10 000 000 000

        int aktualniIndex = UnityEngine.Random.Range(0, 5);
        // The target unit is drawn only from the first four units, so km² can appear only as the
        // given unit.
        int cilovyIndex = UnityEngine.Random.Range(0, 4);
        // Redraws until the two units differ, so the player always has to convert.
        while (cilovyIndex == aktualniIndex)
        {
            cilovyIndex = UnityEngine.Random.Range(0, 4);
        }

        // Levelová logika: Jak moc má být hodnota uživatele vynásobena?
        // Krychle je generována po cm². Pokud zadání chce m², krychle se nafoukne 10 000x.
        currentInputMultiplier = unitFactors[cilovyIndex];

        // Vypočítáme hodnotu pro hráče v jednotkách na stěně
        float cisloProHrace = targetAreaCm2 / unitFactors[aktualniIndex];

        // Zobrazujeme zadání s odsazením pomocí <pos>
        wallDisplay.text = $"{cisloProHrace.ToString("0.########")}{unitNames[aktualniIndex]} = <pos=8>{unitNames[cilovyIndex]}";

        if (printerUI != null)
        {
            printerUI.LoadNewNumber(cisloProHrace);
        }
    }

    public void CubeInserted(float cubeArea)
    {
        if (!gameActive) return; // Pokud už je hra vyhraná, nic se nezapisuje

        // Matching allows 0.1 cm² of float error.
        if (Mathf.Abs(cubeArea - targetAreaCm2) < 0.1f)
        {
            //hra + casovy bonus
            score++;
	    PridejCas(casovyBonusZaSpravnouOdpoved);
                if (GameMode.targetLevel == 3)
                {
                    // REŽIM NEKONEČNO (Level 3): Nikdy neskončí, jen přičte bod a hodí nové zadání
                    scoreDisplay.text = "Skóre: " + score;
                    GenerateNewTask();
                    // Endless mode never reaches the five-point win check below.
                    return; // Výjimečně uděláme předčasný návrat, aby níže nevyhodnotilo 5 bodů
                }
                else
                {
                    // REŽIM KAMPAŇ (Level 1): Klasické pevné 5/5 s vítězstvím
                    scoreDisplay.text = score + "/5";

                    // Campaign win: stop the game, open the exit door and show the ending screen.
                    if (score >= 5)
                    {
                        gameActive = false;
                        wallDisplay.text = "VYŘEŠENO!";
                        if (exitDoor != null) exitDoor.OpenDoor();

                       	if (endingManager != null)
			{
	    		    endingManager.TriggerEnding();
			}
                    }
                    else
                    {
                        GenerateNewTask();
                        return; // Přerušíme, kód se nemusí ptát dál
                    }
                }
        }
        else
        {
            Debug.Log("Špatná velikost! Hráč to musí zkusit znovu se stejným zadáním.");
        }
    }
}
