/*
 * Turns a completed purchase into game callbacks: coin products raise OnBuyedCoin with a package
 * index, and remove-ad products raise OnBuyedRemoveAd.
 */
using UnityEngine;

using UnityEngine.Purchasing;

namespace FENLEVIA.Native
{
    public class BillingListener : MonoBehaviour
    {
        public System.Action<int> OnBuyedCoin;
        public System.Action OnBuyedRemoveAd;
        public System.Action RestoreAction;

        public void OnBuyed(ProductType pt, string pID)
        {
            switch (pt)
            {
                case ProductType.Consumable:
                    if (pID.IndexOf("coin", 0) >= 0)//코인 상품이라면
                    {
                        if (OnBuyedCoin != null)
                        {
                            // The index is taken from only the final character of the ID, minus
                            // one, so "coin3" yields 2; a last character that is not a digit makes
                            // int.Parse throw.
                            OnBuyedCoin.Invoke((int.Parse(pID[pID.Length - 1].ToString()) - 1));
                        }
                    }
                    break;
                case ProductType.NonConsumable:
                    if (pID.IndexOf("remove_ad") >= 0)//광고제거 상품이라면
                    {
                        if (OnBuyedRemoveAd != null)
                            OnBuyedRemoveAd();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
