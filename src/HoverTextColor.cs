/*
 * Recolors a TextMeshPro label from pointer events: normal on enable and exit, hover on enter,
 * click while pressed, and back to hover on release.
 */
using UnityEngine;
using UnityEngine.EventSystems; 
using TMPro;

public class HoverTextColor : MonoBehaviour, 
    IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public TextMeshProUGUI buttonText;
    public Color normalColor = Color.white;
    public Color hoverColor = Color.yellow;
    public Color clickColor = Color.green;

    void OnEnable()
    {
        // Resetting on enable clears a hover or click colour left over when the object was
        // disabled mid-interaction.
        if (buttonText != null) buttonText.color = normalColor;
    }

    // --- INTERFACE IMPLEMENTACE ---

    public void OnPointerEnter(PointerEventData eventData) // Na myš
    {
        if (buttonText != null) buttonText.color = hoverColor;
    }

    public void OnPointerExit(PointerEventData eventData) // Pryč z myši
    {
        if (buttonText != null) buttonText.color = normalColor;
    }

    public void OnPointerDown(PointerEventData eventData) // Zmáčknutí tlak
    {
        if (buttonText != null) buttonText.color = clickColor;
    }

    public void OnPointerUp(PointerEventData eventData) // Puštění tlaku
    {
        // Release assumes the pointer is still over it; a later exit restores normal.
        if (buttonText != null) buttonText.color = hoverColor; 
    }
}
