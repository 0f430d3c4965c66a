using UnityEngine;
using TMPro;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Edits where the decimal comma sits in the given number's digits and sends the result, converted
/// to cm², to the printer.
/// </summary>
public class PrinterUI : MonoBehaviour
{
    [Header("Bezpečnostní limity")]
    public float maxAllowedCm2 = 150000f; // Určuje limitu velikosti krychle
    public float minAllowedCm2 = 1f;

    [Header("UI Elementy")]
    public TextMeshProUGUI numberDisplay; 

    [Header("Propojení")]
    public PrinterMachine printerMachine;
    public PrinterInteraction interactionScript;
    public PrinterPuzzleManager puzzleManager; // <-- Sem propojíš skript, co dělá interpretaci jednotek

    // Interní proměnné pro bezpečný přesun tím nalevo i napravo
    private string coreDigits; // Jen čisté číslice
    /// <summary>
    /// Number of digits to the left of the comma; zero or negative means leading zeros after "0,".
    /// </summary>
    private int commaIndex;    // Pozice, na které bliká červená čárka

    public void LoadNewNumber(float startingValue)
    {
        // 1. Převedeme číslo na textový řetězec nezávisle na nastavení jazyka
        string rawString = startingValue.ToString("0.################", CultureInfo.InvariantCulture);

        // 2. Zjistíme, kde je tečka, a dočasně ji vymažeme, abychom měli jen čistou sekvenci čísel
        int dotIndex = rawString.IndexOf('.');
        if (dotIndex == -1)
        {
            // With no dot the comma sits after the last digit.
            dotIndex = rawString.Length;
        }
        else
        {
            rawString = rawString.Remove(dotIndex, 1);
        }

        // 3. UNIVERZÁLNÍ LOGIKA: Odřízneme 0 vlevo i vpravo, ať číslo "dýchá" relativně k současné pozici čárky
        int firstNonZero = -1;
        int lastNonZero = -1;

        for (int i = 0; i < rawString.Length; i++)
        {
            if (rawString[i] != '0')
            {
                if (firstNonZero == -1) firstNonZero = i;
                lastNonZero = i;
            }
        }

        // A value of zero keeps a single "0" with the comma after it.
        if (firstNonZero == -1)
        {
            // Pokud je zadané číslo rovno 0 (v původní jednotce)
            coreDigits = "0";
            commaIndex = 1;
        }
        else
        {
            // Uložíme jádro čísel a zjistíme jejich vzdálenost od levé čárky
            coreDigits = rawString.Substring(firstNonZero, (lastNonZero - firstNonZero) + 1);
            // Leading and trailing zeros are dropped and the comma index is made relative to the
            // first kept digit: "0.025" gives digits "25" and index -1.
            commaIndex = dotIndex - firstNonZero;
        }

        UpdateDisplay();
    }

    public void MoveCommaLeft()
    {
        // Povolíme posun až do 5 míst před číslo (např. 0,0000123)
        if (commaIndex > -5)
        {
            // Goes no lower than -5, that is at most five zeros after "0,".
            commaIndex--;
            UpdateDisplay();
        }
    }

    public void MoveCommaRight()
    {
        // Posun doprava až za číslo (maximální rozsah nul)
        if (commaIndex < coreDigits.Length + 7)
        {
            // Goes no higher than seven zeros added after the digits, enough for 100000 cm² in mm².
            commaIndex++;
            UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        numberDisplay.text = BuildFormattedString(true);
    }

    /// <summary>
    /// With useColor false it gives a plain '.' string that float parsing accepts; with true a red
    /// bold comma for display.
    /// </summary>
    private string BuildFormattedString(bool useColor)
    {
        string intPart = "";
        string decPart = "";

        if (commaIndex <= 0)
        {
            // Postavení čárky před číslo (např. 0,0000123456)
            intPart = "0";
            // For example digits "123" and index -2 give 0,00123.
            decPart = new string('0', -commaIndex) + coreDigits;
        }
        else if (commaIndex > 0 && commaIndex < coreDigits.Length)
        {
            // Standardní čárka uprostřed čísla
            intPart = coreDigits.Substring(0, commaIndex);
            decPart = coreDigits.Substring(commaIndex);
        }
        else
        {
            // Odesunutí čárky za číslo (přidáváme nuly)
            intPart = coreDigits + new string('0', commaIndex - coreDigits.Length);
            // For example digits "25" and index 4 give 2500,0.
            decPart = "0";
        }

        // V češtině se používá desetinná čárka, v kódu musíme do výpočtu převést na tečku
        string comma = useColor ? "<color=red><b>,</b></color>" : ".";
        return intPart + comma + decPart;
    }

    public void OnPrintButtonClicked()
    {
        string cistyVstup = BuildFormattedString(false);

        // Parsování přesně s tečkou pro jádro programu
        if (float.TryParse(cistyVstup, NumberStyles.Any, CultureInfo.InvariantCulture, out float inputValue))
        {
            // APLIKACE PŘEPOČTU SYSTÉMU ZADÁNÍ (Např. Krychle je v cm2, zadání v m2 x 10000)
            float recalculatedArea = inputValue * puzzleManager.currentInputMultiplier;

            // Sizes outside the limits are clamped, so a clamped cube can only match a target that
            // equals the limit.
            if (recalculatedArea > maxAllowedCm2)
            {
                recalculatedArea = maxAllowedCm2;
            }
            else if (recalculatedArea < minAllowedCm2)
            {
                recalculatedArea = minAllowedCm2;
            }

            // Odeslání upravené plochy do tiskárny
            printerMachine.PrintCube(recalculatedArea);

            // Zavření tiskárny s fokusem na puzzle
            if (interactionScript != null)
            {
                interactionScript.ToggleUI();
            }
        }
    }
}
