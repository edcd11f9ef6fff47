using UnityEngine;
using System;

// On the objects tagged "discount"; NewUserDiscountManager sends them the new-user sale state
public class SaleBanner : MonoBehaviour
{
    void UpdateSale(DateTime saleEnd)
    {
        GetComponentInChildren<CountdownTimer>(true).StartCountdown(saleEnd, true);
    }

    void DisableSale()
    {
        gameObject.SetActive(false);
    }
}
