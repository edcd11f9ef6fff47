/*
 * Once game data has been refreshed, asks the API whether the discount applies and messages every
 * object tagged "discount". Each gets an end time when the discount applies, and DisableSale when
 * it does not. The store discount check only logs its percentage.
 */
using UnityEngine;
using System;

public class NewUserDiscountManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one exposed.
    /// </summary>
    public static NewUserDiscountManager Instance;

    public bool checkedForNewUser = false;
    public bool discountIsOpen = false;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }
    // Update is called once per frame
    void Update()
    {
        if (!checkedForNewUser && GlobalGameObject.game.dataRefreshed)
        {
            checkedForNewUser = true;
            CheckForDiscount();
        }
    }

    void CheckForDiscount()
    {

        GlobalGameObject.game.api.IsApplicableForDisccount(delegate(bool isApplicable, double RemainingTime)
        {
            Debug.LogError(isApplicable + "sekjvhksjsdb");
            discountIsOpen = isApplicable;
            if (isApplicable)
            {
                // Toggles the TweenAlpha on this object, which must have one.
                GetComponent<TweenAlpha>().Toggle();

                GameObject[] discounts = GameObject.FindGameObjectsWithTag("discount");

                foreach (GameObject discount in discounts)
                {
                    DateTime tempDate = new DateTime();
                    tempDate = DateTime.Now;

                    // The end time is local now plus the remaining seconds, so a RemainingTime of
                    // 3600 gives one hour from now. It is passed as a DateTime to each receiver's
                    // UpdateSale.
                    tempDate = tempDate.AddSeconds(RemainingTime);

                    discount.SendMessage("UpdateSale", tempDate);
                }
            }
            else
            {
                Debug.Log("Disabling the discountssssssssssssss");
                GameObject[] discounts = GameObject.FindGameObjectsWithTag("discount");

                foreach (GameObject discount in discounts)
                {
                    discount.SendMessage("DisableSale");
                }
            }
        });

        GlobalGameObject.game.api.IsApplicableForStoreDisccount(delegate(bool isApplicable, double Percentage)
        {
            Debug.Log("store disccount percentage = " + Percentage);

        });
    }
}
