/*
 * Grants in-app purchase rewards through Unity Purchasing. SuccessfulTransaction maps a completed
 * product's id to a private handler, and each handler changes state on the shared GlobalControl
 * instance. Consumables add fusion cells. DLC handlers add packs and then reload the level
 * manager. Other handlers set flags for multipliers or ads. Products without a receipt, and ids
 * with no matching case, change nothing.
 */
using Base;
using Enums;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Shop.IAP
{
    public class IAPManager : MonoBehaviour
    {
        public void SuccessfulTransaction(Product product)
        {
            if (product.hasReceipt)
            {
                string productId = product.definition.id;

                // Each case string must equal the product definition id exactly; an id with no
                // case falls through without effect.
                switch (productId)
                {
                    case "fusioncells10":
                        Buy10FusionCellSuccess();
                        break;

                    case "fusioncells25":
                        Buy25FusionCellSuccess();
                        break;

                    case "fusioncells50":
                        Buy50FusionCellSuccess();
                        break;

                    case "scifidlcpack":
                        BuySciFiPackSuccess();
                        break;

                    case "adventuredlcpack":
                        BuyAdventurePackSuccess();
                        break;

                    case "funtopiadlcpack":
                        BuyFuntopiaPackSuccess();
                        break;

                    case "doubletokens":
                        Buy2XTokenMultiplierSuccess();               
                        break;

                    case "doublexp":
                        Buy2XxpMultiplierSuccess();
                        break;

                    case "unlimited2ndlives":
                        BuyUnlimited2ndLivesSuccess();
                        break;

                    case "allcostumesiap":
                        BuyAllCostumesSuccess();
                        break;

                    case "everythingiap":
                        BuyEverythingSuccess();
                        break;

                    // The discounted costume product grants exactly the same unlock as the
                    // full-price one.
                    case "allcostumesiapdiscount":
                        BuyAllCostumesSuccess();
                        break;
                    // The bundle id grants all three DLC packs through a single handler.
                    case "threedlcpackbundle":
                        BuySuperBundlePackSuccess();
                        break;
                }
            }
        }

        public void TransactionFailure(Product product, PurchaseFailureReason purchaseFailure)
        {

        }
        
        /// <summary>
        /// Adds all three packs before one ReloadLevelManager call, so the reload happens once with
        /// every pack already added.
        /// </summary>
        private void BuySuperBundlePackSuccess()
        {
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC1);
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC2);
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC3);
            GlobalControl.Instance.ReloadLevelManager();
        }

        /// <summary>
        /// This handler's only effect is setting DisableAds to true.
        /// </summary>
        private void BuyUnlimited2ndLivesSuccess()
        {
            GlobalControl.Instance.DisableAds = true;
        }

        /// <summary>
        /// Each single-pack handler adds its pack first and then calls ReloadLevelManager, in the
        /// same order as the bundle handler.
        /// </summary>
        private void BuyAdventurePackSuccess()
        {
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC2);
            GlobalControl.Instance.ReloadLevelManager();
        }

        private void BuySciFiPackSuccess()
        {
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC1);
            GlobalControl.Instance.ReloadLevelManager();
        }

        private void BuyFuntopiaPackSuccess()
        {
            GlobalControl.Instance.AddDLCPack(DLCPackEnum.DLC3);
            GlobalControl.Instance.ReloadLevelManager();
        }

        #region Consumable methods

        /// <summary>
        /// These handlers add to the existing FusionCellBalance, so repeated purchases stack: from
        /// a balance of 5, buying 10 and then 25 gives 40.
        /// </summary>
        private void Buy10FusionCellSuccess()
        {
            GlobalControl.Instance.FusionCellBalance = GlobalControl.Instance.FusionCellBalance + 10;
        }

        private void Buy25FusionCellSuccess()
        {
            GlobalControl.Instance.FusionCellBalance = GlobalControl.Instance.FusionCellBalance + 25;
        }

        private void Buy50FusionCellSuccess()
        {
            GlobalControl.Instance.FusionCellBalance = GlobalControl.Instance.FusionCellBalance + 50;
        }

        /// <summary>
        /// PlayerState.LevelEnd reads this flag and doubles a level's tokens when it is set: 30
        /// tokens at session multiplier 1.1 gives floor(33 × 2) = 66.
        /// </summary>
        private void Buy2XTokenMultiplierSuccess()
        {
            GlobalControl.Instance.GetTokenMultiplier = true;
        }

        private void Buy2XxpMultiplierSuccess()
        {
            GlobalControl.Instance.XPMultiplier = true;
        }

        private void BuyAllCostumesSuccess()
        {
	        GlobalControl.Instance.UnlockAllAccessories();
        }

        /// <summary>
        /// Sets four flags and then reuses the bundle and costume handlers. As a result, the level
        /// manager reload inside BuySuperBundlePackSuccess runs before the costumes are unlocked.
        /// </summary>
        private void BuyEverythingSuccess()
        {
            GlobalControl.Instance.XPMultiplier = true;
            GlobalControl.Instance.GetTokenMultiplier = true;
            GlobalControl.Instance.DisableAds = true;
            GlobalControl.Instance.EverythingUnlocked = true;
            BuySuperBundlePackSuccess();
            BuyAllCostumesSuccess();
        }

        #endregion
    }
}
