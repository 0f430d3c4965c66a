/*
 * Swaps between a main panel and a help panel: help starts hidden, OpenHelp hides main and shows
 * help, CloseHelp reverses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpMenuManager : MonoBehaviour
{
    [Tooltip("Přetáhni sem ten obrázek (nebo celý Panel), který se má ukázat")]
    public GameObject helpPanel;
    public GameObject mainPanel;

    void Start()
    {
        // Na úplném začátku hry nápovědu vždycky schovej
        if (helpPanel != null)
        {
            helpPanel.SetActive(false);
        }
    }

    public void OpenHelp()
    {
        if (helpPanel != null)
        {
            // mainPanel must be assigned, since only helpPanel is checked.
            mainPanel.SetActive(false);
            helpPanel.SetActive(true);
        }
    }

    public void CloseHelp()
    {
        if (helpPanel != null)
        {
           mainPanel.SetActive(true);
            helpPanel.SetActive(false);
        }
    }
}
