/*
 * Each time the object is enabled, its UILabel shows one random localized tip, from term Tip0
 * through Tip11.
 */
using ArabicSupport;
using I2.Loc;
using UnityEngine;

public class TipsBehaviour : MonoBehaviour
{
    private int tipCount = 12;

    private void OnEnable()
    {
        GetComponent<UILabel>().text = ArabicFixer.Fix(LocalizationManager.GetTermTranslation("Tip" + Random.Range(0, tipCount)));
    }
}
