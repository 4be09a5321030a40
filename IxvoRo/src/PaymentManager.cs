/*
 * Defines the in-app purchase catalogue and the remove-ads purchase flow. InitPayment fills
 * PaymentItems once and initialises Unibill, and PayRemoveAds buys only after Unibill reports it
 * is ready. PaySuccessful then applies the result to the saved player profile.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using IxvoRo.Platform_All.Advertisement;

public class IAPProducts
{
    public string type;
    public int add;
    
}

public class PaymentItemInfo
{
    public string itemName = string.Empty;
    public string unibillID = string.Empty;
    public PaymentManager.PurchaseType purchaseType = PaymentManager.PurchaseType.Consumable;
    public string itemDescription = string.Empty;
    public List<IAPProducts> thingsToAdd = new List<IAPProducts>();

}

public class PaymentManager : MonoBehaviour
{
    public enum PurchaseType { UnConsumable, Consumable, Subscription }

    public static List<PaymentItemInfo> PaymentItems = new List<PaymentItemInfo>();
    public static int currentItem = -1;

    public static void InitPayment()
    {
        InitItemsData();

        UnibillManager.UnibillInit();
    }


    /// <summary>
    /// Does nothing if Unibill is not initialised yet, so InitPayment must have run and finished
    /// first.
    /// </summary>
    public static void PayRemoveAds()
    {
       
        if (UnibillManager.Initialised())
        {
            UnibillManager.BuyItem();
        }
    }


    /// <summary>
    /// Saves the RemoveAds flag to the profile, then hides the banner and switches to the main
    /// screen.
    /// </summary>
    public static void PaySuccessful()
    {
        GameInstance.Instance.Player.RemoveAds = true;
        GameInstance.Instance.SavePlayerProfile();
        BannerAdManager.Hide();
        GameController.ChangeState(GameControllerHelper.GameState.MainScreen);
    }

    public static void PayFailed()
    {
    }

    private static void InitItemsData()
    {
        // The empty check keeps repeated InitPayment calls from adding the pack twice.
        if (PaymentItems.Count <= 0)
        {
            //init bone pack
            PaymentItemInfo newPaymentItem = new PaymentItemInfo();
            newPaymentItem.itemName = "Stack Of Golden Bones";
            newPaymentItem.itemDescription = "126 Golden Bones";
            newPaymentItem.unibillID = "1965789937";
            newPaymentItem.purchaseType = PurchaseType.UnConsumable;


            IAPProducts bone = new IAPProducts();
            bone.type = "bones";
            bone.add = 126;
            // Each IAPProducts entry pairs a resource type with an amount, here 126 bones.
            newPaymentItem.thingsToAdd.Add(bone);
            //end init bone pack

            PaymentItems.Add(newPaymentItem);
        }
    }
    

}
