using UnityEngine;

/// <summary>
/// Makes the platform emit activeColor while a SmallCharacter stands on it.
/// </summary>
public class GlowingPlatform : MonoBehaviour
{
    [Header("Nastavení")]
    [ColorUsage(true, true)] // Povolí HDR barvy (jasné, svítící)
    public Color activeColor = Color.yellow;

    private Color offColor = Color.black; // Barva vypnuté záře (bez svícení)
    private Material mat;

    void Start()
    {
        // Renderer.material gives this object its own material instance, so other platforms don't
        // light up.
        mat = GetComponent<Renderer>().material;
        mat.SetColor("_EmissionColor", offColor); // Na začátku je deska zhasnutá
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Pokud na desku vkročil hráč, rozsvítí se
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            mat.SetColor("_EmissionColor", activeColor);
            // The emission keyword is enabled only on first touch; turning off resets the color to
            // black and leaves the keyword on.
            mat.EnableKeyword("_EMISSION"); // Nutné pro správné zobrazení záře
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Pokud hráč odešel, deska zhasne
        if (collision.gameObject.layer == LayerMask.NameToLayer("SmallCharacter"))
        {
            mat.SetColor("_EmissionColor", offColor);
        }
    }
}
