/*
 * Fills the chat button labels from the rows of the CSVReader on the same object, running each row
 * through ArabicFixer.
 */
using UnityEngine;
using ArabicSupport;

public class ChatButtonLabelControl : MonoBehaviour
{
    public UILabel[] ChatButtons;
    CSVReader csv;

    // Use this for initialization
    void Start()
    {
        csv = GetComponent<CSVReader>();
        // ChatButtons needs at least as many entries as there are rows.
        for (int i = 0; i < csv.rowList.Length; i++)
        {
            ChatButtons[i].text = ArabicSupport.ArabicFixer.Fix(csv.rowList[i]);
        }
    }
}
