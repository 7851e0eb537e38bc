using UnityEngine;

// Buys the buses that have store products through the store, and marks them bought when paid.
public class Purchaser : MonoBehaviour {

    public void BuyCoins13()
    {
        BuyProduct("bus2", "BuyBus1");
    }

    public void BuyCoins14()
    {
        BuyProduct("bus3", "BuyBus2");
    }

    public void BuyCoins15()
    {
        BuyProduct("bus6", "BuyBus3");
    }

    void BuyProduct(string productId, string flag)
    {
        if (AppStore.Purchase(productId))
        {
            PlayerPrefs.SetInt(flag, 1);
            MissionManager.instance.SaveBuy();
        }
        else
        {
            Debug.Log("Purchase of " + productId + " failed: not paid");
        }
    }
}
