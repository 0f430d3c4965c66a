/*
 * Marks the cube as placed while it overlaps a trigger tagged GoalSpot by setting isGlowing, which
 * other scripts read. It also switches the cube's emission between glowColor and black.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class PuzzleCube : MonoBehaviour
{
    private Renderer rend;
    private Material mat;
    
    public bool isGlowing = false;

    [ColorUsage(true, true)] // True allows HDR intensity
    public Color glowColor = Color.cyan;
    private Color originalColor = Color.black;

    void Start()
    {
        rend = GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the glow changes
        // only this cube.
        mat = rend.material;

        mat.SetColor("_EmissionColor", originalColor);
    }

    // --- DETECTION LOGIC ---
    private void OnTriggerEnter(Collider other)
    {
        // Check if we entered the Goal Spot
        if (other.CompareTag("GoalSpot"))
        {
            isGlowing = true;
            mat.SetColor("_EmissionColor", glowColor);
            mat.EnableKeyword("_EMISSION");

            Debug.Log("Cube is in the right spot!");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("GoalSpot"))
        {
            isGlowing = false;
            // Only the color is reset here. The emission keyword stays enabled, but a black
            // emission shows no glow.
            mat.SetColor("_EmissionColor", originalColor);
            Debug.Log("Cube left the spot.");
        }
    }
}
