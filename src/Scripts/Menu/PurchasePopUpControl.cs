/*
 * Steps the quantity in a UIInput up or down, keeping it between 1 and MaxQuantity. The value is
 * parsed from the input on each call into the shared temp field.
 */
using UnityEngine;
using ArabicSupport;

public class PurchasePopUpControl : MonoBehaviour {
    private int temp;
    UIInput input;

    [SerializeField]
    int MaxQuantity=100;

    // Use this for initialization
    void Start () {
        input = GetComponent<UIInput>();
    }
	
    public void Increase()
    {
        // A failed parse shows a message and leaves temp at 0, so Increase then writes 1 while
        // Decrease leaves the input unchanged.
        if (!int.TryParse(input.value, out temp))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("أعد ادخال الكمية مرة اخري"));
        }
        if(temp < MaxQuantity)
        {
            temp++;
            input.value = temp.ToString();
        }
    }

    public void Decrease()
    {
        if (!int.TryParse(input.value, out temp))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("أعد ادخال الكمية مرة اخري"));
        }
        if (temp > 1)
        {
            temp--;
            input.value = temp.ToString();
        }
    }
}
