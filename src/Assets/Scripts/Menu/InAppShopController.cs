/*
 * Wraps the Sdkbox IAP component found in the scene and passes its results on to menus through
 * static events. getProducts starts the flow. On success the product list is stored,
 * isIAPInitialized is set, OnIAPInitialized fires and a restore is requested. Purchase results
 * reach listeners through OnPurchaseCompleted. Its string is the product id on success or cancel,
 * and the error text on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppShopController : Singleton<InAppShopController>
{
    private Sdkbox.IAP _iap = null;

    [HideInInspector]
    public bool isIAPInitialized = false;

    [HideInInspector]
    public List<Sdkbox.Product> allProducts;

    public static event Action<bool, string> OnPurchaseCompleted;
    public static event Action OnIAPInitialized;

    private void Start()
    {
        // Searches the scene and never creates one. If none exists, _iap stays null and
        // getProducts does nothing.
        _iap = FindObjectOfType<Sdkbox.IAP>();
        if (_iap == null)
        {
            Debug.LogError("Failed to find IAP instance");
        }
    }

    public void getProducts()
    {
        if (_iap != null)
        {
            _iap.getProducts();
        }
    }

    public void Purchase(string productId)
    {
        _iap.purchase(productId);
    }

    public void Restore()
    {
        _iap.restore();
    }


    public void OnInitialized(bool state)
    {
        Debug.LogError("On Initialized..");
    }

    public void OnSuccess(Sdkbox.Product product)
    {
        if (OnPurchaseCompleted != null)
            OnPurchaseCompleted(true, product.id);
    }

    public void OnFailure(Sdkbox.Product product, string error)
    {
        if (OnPurchaseCompleted != null) OnPurchaseCompleted(false, error);
    }

    public void OnCanceled(Sdkbox.Product product)
    {
        if (OnPurchaseCompleted != null)
            OnPurchaseCompleted(false, product.id);
    }

    public void OnRestored(Sdkbox.Product product)
    {
        // When the stored EpisodeInAppDone flag is 1, the main camera gets onRestore with argument
        // 1 and RequestRestore is reset to 0.
        if (PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 1)
        {
            Camera.main.SendMessage("onRestore", 1);

            PlayerPrefs.SetInt("RequestRestore", 0);
        }
        else
            Camera.main.SendMessage("onRestore", SendMessageOptions.RequireReceiver);
    }

    public void OnProductRequestSuccess(Sdkbox.Product[] products)
    {
        isIAPInitialized = true;
        // A fresh list each time, so a repeated product request replaces the list rather than
        // appending to it.
        allProducts = new List<Sdkbox.Product>();
        allProducts.AddRange(products);

        if (OnIAPInitialized != null)
            OnIAPInitialized();

        // Restore starts only after OnIAPInitialized listeners have run, with isIAPInitialized and
        // allProducts already set.
        _iap.restore();
    }

    public void OnProductRequestFailure(string error)
    {
    }

    public void OnProductRestoreComplete(bool status, string message)
    {
    }
}
