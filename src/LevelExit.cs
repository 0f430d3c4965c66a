/*
 * Reacts when a collider tagged "Player" enters this trigger. In campaign mode, the final level
 * fades to black and loads the menu scene, while other levels do nothing. Outside campaign mode it
 * fades out, moves both players to this level's spawn and fades back in. One isTransitioning flag
 * is set on entry and cleared when a transition finishes, so later entries cannot start a second
 * coroutine. Both coroutines drive the same fade image's alpha by twice deltaTime per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; // Přidáno pro návrat do Menu

public class LevelExit : MonoBehaviour
{
    [Header("Nastavení Loopu")]
    [Tooltip("Kde začíná tento level? (Nutné POUZE pro Loop, kdy se má level opakovat)")]
    public Transform thisLevelSpawn;

    [Header("Nastavení konce hry (Kampaň)")]
    [Tooltip("Je toto úplně poslední cíl za 3. levelem? (Pošle hráče zpět do Menu)")]
    public bool isFinalLevel = false;
    [Tooltip("Přesný název scény s Hlavním Menu")]
    public string mainMenuSceneName = "MainMenu";

    [Header("Propojení pro stmívání a Loop")]
    public Image blackFadeImage;
    public Transform player1;
    public Transform player2;

    /// <summary>
    /// FadeAndTeleport resets this at its end, and the campaign non-final branch resets it at once.
    /// FadeAndLoadMenu leaves it set, because the scene is replaced afterwards.
    /// </summary>
    private bool isTransitioning = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isTransitioning)
        {
            // Set before any branching, so every further entry is ignored until the chosen branch
            // clears it again.
            isTransitioning = true;

            if (GameMode.isCampaign)
            {
                if (isFinalLevel)
                {
                    // Tohle byl cíl 3. levelu v Kampani. Hra končí! Půjdeme do Menu.
                    StartCoroutine(FadeAndLoadMenu());
                }
                else
                {
                    // Tohle byl cíl 1. nebo 2. levelu. 
                    // Hráč jen přechází do vedlejší místnosti. Nic neděláme, jen povolíme další přechod!
                    Debug.Log("Kampaň: Hráč plynule prochází do další místnosti.");
                    // No fade or teleport runs here, so the flag is released in the same call and
                    // the next entry is handled normally.
                    isTransitioning = false;
                }
            }
            else
            {
                // Samostatně hraný level se opakuje. Zmizíš a přeskočíš zpátky na začátek tohohle.
                if (thisLevelSpawn != null)
                {
                    StartCoroutine(FadeAndTeleport(thisLevelSpawn));
                }
            }
        }
    }

    private System.Collections.IEnumerator FadeAndTeleport(Transform targetSpawn)
    {
        blackFadeImage.gameObject.SetActive(true);
        Color fadeColor = blackFadeImage.color;
        // Alpha rises by 2×deltaTime each frame, so a fade from 0 to 1 takes about half a second.
        // The last step can push alpha a little past 1, and the fade-out loop below starts from
        // that value.
        while (fadeColor.a < 1f)
        {
            fadeColor.a += Time.deltaTime * 2f;
            blackFadeImage.color = fadeColor;
            yield return null;
        }

        var p1Controller = player1.GetComponent<CharacterController>();
        var p2Controller = player2.GetComponent<CharacterController>();
        // An enabled CharacterController can override a direct position write, so both controllers
        // are switched off around the move and switched back on after.
        if (p1Controller != null) p1Controller.enabled = false;
        if (p2Controller != null) p2Controller.enabled = false;

        player1.position = targetSpawn.position;
        // The second player is placed 1.5 units along world X from the spawn so the two characters
        // do not overlap.
        player2.position = targetSpawn.position + new Vector3(1.5f, 0f, 0f);

        if (p1Controller != null) p1Controller.enabled = true;
        if (p2Controller != null) p2Controller.enabled = true;

        while (fadeColor.a > 0f)
        {
            fadeColor.a -= Time.deltaTime * 2f;
            blackFadeImage.color = fadeColor;
            yield return null;
        }
        // The image is hidden and the flag cleared only after alpha reaches zero or below, so a
        // new exit cannot start while the screen is still dark.
        blackFadeImage.gameObject.SetActive(false);
        isTransitioning = false;
    }

    // Animace ukončení hry
    private System.Collections.IEnumerator FadeAndLoadMenu()
    {
        blackFadeImage.gameObject.SetActive(true);
        Color fadeColor = blackFadeImage.color;
        while (fadeColor.a < 1f)
        {
            fadeColor.a += Time.deltaTime * 2f;
            blackFadeImage.color = fadeColor;
            yield return null;
        }

        // Hra je dohraná, jedeme zpět do Hlavního menu
        SceneManager.LoadScene(mainMenuSceneName);
    }
}
