/*
 * Runs the rewards screen where the player unlocks accessory bundles by watching a rewarded advert
 * or spending fusion cells, and single accessories by spending tokens or fusion cells. Awake
 * builds one button per advert bundle and one per locked non-rank accessory from the token bundles
 * and the standalone list. Button clicks mark exactly one selection, and the unlock methods find
 * it through the Equipped flag. A successful unlock parks the bundle or accessory in fields and
 * opens the success panel; only UnlockAccessoryEvent, reached from that panel, hands it to
 * GlobalControl and optionally dresses the preview players. Balance texts follow GlobalControl
 * events between Start and OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Levels.Characters;
using Newtonsoft.Json;
using Shop.Accessories.Bundle;
using Shop.Accessories.Managers;
using Shop.Accessories.Persistence;
using Shop.Helpers;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Shop.Accessories.Adverts
{
    public class AdvertRewardsManager : MonoBehaviour, IAccessoryControlManager
    {
        public GameObject OutfitPlayer;
        public GameObject PortalPlayer;
        public GameObject CharacterPlayer;
        public GameObject RewardsPanel;
        public GameObject TokenRewardAccPanel;
        public GameObject SingleAccRewardsPanel;
        public GameObject RankUnlockRewardsPanel;
        public GameObject RewardButtonPrefab;
        public GameObject AdvertUnlockPanel;
        public GameObject TokenUnlockPanel;
        public GameObject AccessoryButtonPrefab;
        public GameObject TokenErrorPanel;
        public GameObject FusionErrorPanel;
        public GameObject SuccessPanel;
        public GameObject FailurePanel;
        public GameObject SkippedPanel;
        public Text FusionCellsBalanceText;
        public Text TokensBalanceText;
        public Text TokenShortText;
        public Text TokenShortButtonText;
        public GameObject StorePanel;
        public Image UnlockedIcon;
        private Shop.Accessories.Base.AllAccessories _accessories;
        /// <summary>
        /// Maps each advert bundle button to its instantiated prefab; only the keys are read, to
        /// find or change the selected bundle.
        /// </summary>
        private Dictionary<BundleButton, GameObject> _bundleButtons;
        /// <summary>
        /// Three loaders dress separate preview models; before a purchase only the unlock player
        /// shows selections, and the other two change only when EquipAccessory runs.
        /// </summary>
        private OutfitLoader _outfitLoaderUnlockPlayer;
        private OutfitLoader _outfitLoaderPortalPlayer;
        private OutfitLoader _outfitLoaderCharacterPlayer;
        private const string ShortTokenTextStart = "Buy the missing ";
        /// <summary>
        /// Pending unlock held between the success panel opening and closing;
        /// _standaloneAccUnlocked decides whether this bundle or the standalone accessory fields
        /// apply.
        /// </summary>
        private Shop.Accessories.Base.AccessoryBundle _unlockedBundle;
        private AccessoryUnlockConfigNonMono _unlockedStandaloneAccessory;
        private bool _standaloneAccUnlocked;
        private Shop.Accessories.Base.Accessory _unlockedAccessory;
        /// <summary>
        /// Token cost remembered by TokenUnlock so BuyTokensButtonClicked can retry the same
        /// purchase after exchanging fusion cells.
        /// </summary>
        private int _numberOfTokensToBuy;
        /// <summary>
        /// Set when the fusion-cell price of the token shortfall, _fusionCellsShort, is above the
        /// current fusion cell balance.
        /// </summary>
        private bool _notEnoughFusionCells;
        private int _fusionCellsShort;
        

        private void Awake()
        {
            _accessories = Shop.Accessories.Base.AllAccessories.Instance;
            _bundleButtons = new Dictionary<BundleButton, GameObject>();
            _outfitLoaderUnlockPlayer = OutfitLoader.CreateComponent(OutfitPlayer, OutfitPlayer);
            _outfitLoaderPortalPlayer = OutfitLoader.CreateComponent(PortalPlayer, PortalPlayer);
            _outfitLoaderCharacterPlayer = OutfitLoader.CreateComponent(CharacterPlayer, CharacterPlayer);
            // Runs after the _outfitButtons field initializer, so buttons can already register
            // through RegisterButton while being set up here.
            PopulateRewardsPanel();
        }
        
        // Start is called before the first frame update
        private void Start()
        {
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID",false);
            }
            FusionCellsBalanceText.text = GlobalControl.Instance.FusionCellBalance.ToString();
            GlobalControl.Instance.FusionCellBalanceUpdated += PlayerDataOnFusionCellBalanceUpdated;
            // "N0" prints the count with group separators and no decimals, e.g. 12345 becomes
            // "12,345" under an English culture.
            TokensBalanceText.text = GlobalControl.Instance.TokenBalance.ToString("N0");
            // Both subscriptions are removed in OnDestroy so the global object stops calling into
            // a destroyed screen.
            GlobalControl.Instance.TokensBalanceUpdated += PlayerDataOnTokensBalanceUpdated;
        }

        private void OnDestroy()
        {
            GlobalControl.Instance.FusionCellBalanceUpdated -= PlayerDataOnFusionCellBalanceUpdated;
            GlobalControl.Instance.TokensBalanceUpdated -= PlayerDataOnTokensBalanceUpdated;
        }

        private void PlayerDataOnTokensBalanceUpdated(object sender, EventArgs eventArgs)
        {
            // The Text can already be destroyed when the event fires during teardown, so the
            // update is skipped in that case.
            if (!TokensBalanceText.IsDestroyed())
            {
                TokensBalanceText.text = GlobalControl.Instance.TokenBalance.ToString("N0");
            }
        }

        private void PlayerDataOnFusionCellBalanceUpdated(object sender, EventArgs eventArgs)
        {
            if(!FusionCellsBalanceText.IsDestroyed())
            {
                FusionCellsBalanceText.text = GlobalControl.Instance.FusionCellBalance.ToString();
            }
        }

        private void PopulateRewardsPanel()
        {
            // Fetched once and passed to every advert and token-bundle button at setup.
            var allAccessoriesUnlocked = GlobalControl.Instance.GetAllAccessoriesUnlocked();

            foreach (var bundle in _accessories.AdvertBundles)
            {
                var rewardButton = Instantiate(RewardButtonPrefab, RewardsPanel.transform);
                var bundleButton = rewardButton.GetComponent<BundleButton>();
                bundleButton.Setup(bundle,null,allAccessoriesUnlocked,this);
                _bundleButtons.Add(bundleButton,rewardButton);
            }

            foreach (var bundle in _accessories.TokenBundles)
            {
                UnlockedBundle unlockedBundle = null;
                // A token bundle with no entry in UnlockedBundles is treated as having none of its
                // slots unlocked.
                if (GlobalControl.Instance.UnlockedBundles.ContainsKey(bundle.Name))
                {
                    unlockedBundle = GlobalControl.Instance.UnlockedBundles[bundle.Name];
                }

                // All four slots are handled alike: a present slot not yet unlocked is tagged with
                // its bundle and gets a button unless it is a rank accessory. For example, with
                // head unlocked and body locked, only the body shows.
                if (bundle.HeadAccessory != null && (unlockedBundle == null || !unlockedBundle.HeadAccessoryUnlocked))
                {
                    
                    var headAcc = bundle.HeadAccessory.GetComponent<Shop.Accessories.Base.Accessory>();
                    // The bundle tags are set even on rank accessories that get no button;
                    // UnlockStandalone later copies them into the unlock record.
                    headAcc.PartOfBundle = true;
                    headAcc.BundleName = bundle.Name;
                    if (!headAcc.IsRankAccessory)
                    {
                        var accessoryButton = Instantiate(AccessoryButtonPrefab, TokenRewardAccPanel.transform);
                        var outfitButton = accessoryButton.GetComponent<OutfitButton>();
                        outfitButton.Setup(headAcc, this, HasSeenAccessoryBefore(headAcc.Name), true, allAccessoriesUnlocked,true);
                    }
                }

                if (bundle.BodyAccessory != null && (unlockedBundle == null || !unlockedBundle.BodyAccessoryUnlocked))
                {
                    var bodyAcc = bundle.BodyAccessory.GetComponent<Shop.Accessories.Base.Accessory>();
                    bodyAcc.PartOfBundle = true;
                    bodyAcc.BundleName = bundle.Name;
                    if (!bodyAcc.IsRankAccessory)
                    {
                        var accessoryButton = Instantiate(AccessoryButtonPrefab, TokenRewardAccPanel.transform);
                        var outfitButton = accessoryButton.GetComponent<OutfitButton>();
                        outfitButton.Setup(bodyAcc, this, HasSeenAccessoryBefore(bodyAcc.Name), true, allAccessoriesUnlocked,true);
                    }
                }
                

                if (bundle.ArmsAccessory != null && (unlockedBundle == null || !unlockedBundle.ArmsAccessoryUnlocked))
                {
                    var armsAcc = bundle.ArmsAccessory.GetComponent<Shop.Accessories.Base.Accessory>();
                    armsAcc.PartOfBundle = true;
                    armsAcc.BundleName = bundle.Name;
                    if (!armsAcc.IsRankAccessory)
                    {
                        var accessoryButton = Instantiate(AccessoryButtonPrefab, TokenRewardAccPanel.transform);
                        var outfitButton = accessoryButton.GetComponent<OutfitButton>();
                        outfitButton.Setup(armsAcc, this, HasSeenAccessoryBefore(armsAcc.Name), true, allAccessoriesUnlocked,true);
                    }
                }

                if (bundle.LegsAccessory != null && (unlockedBundle == null || !unlockedBundle.LegsAccessoryUnlocked))
                {
                    var legsAcc = bundle.LegsAccessory.GetComponent<Shop.Accessories.Base.Accessory>();
                    legsAcc.PartOfBundle = true;
                    legsAcc.BundleName = bundle.Name;
                    if (!legsAcc.IsRankAccessory)
                    {
                        var accessoryButton = Instantiate(AccessoryButtonPrefab, TokenRewardAccPanel.transform);
                        var outfitButton = accessoryButton.GetComponent<OutfitButton>();
                        outfitButton.Setup(legsAcc, this, HasSeenAccessoryBefore(legsAcc.Name), true, allAccessoriesUnlocked,true);
                    }
                }
            }

            // Locked standalone accessories get buttons the same way, rank accessories excepted.
            foreach (var standaloneAccessory in Shop.Accessories.Base.AllAccessories.Instance.LockedStandaloneAccessories)
            {
                if (!standaloneAccessory.IsRankAccessory)
                {
                    var accessoryButton = Instantiate(AccessoryButtonPrefab, TokenRewardAccPanel.transform);
                    var outfitButton = accessoryButton.GetComponent<OutfitButton>();
                    outfitButton.Setup(standaloneAccessory, this, HasSeenAccessoryBefore(standaloneAccessory.Name), true, true,true);
                }
            }
        }

        private bool HasSeenAccessoryBefore(string accessoryName)
        {
            // An accessory counts as seen when its name is in the user's applied-locked list; the
            // result goes into each button's setup.
            return GlobalControl.Instance.GetUserAppliedLockedAccessory.Contains(accessoryName);
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                // Only a fully watched advert unlocks the bundle; skipped and failed adverts just
                // open their panels, and any other result value throws.
                case ShowResult.Finished:
                    UnlockBundle();
                    break;
                case ShowResult.Skipped:
                    SkippedPanel.SetActive(true);
                    break;
                case ShowResult.Failed:
                    FailurePanel.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        private void UnlockBundle()
        {
            // Acts on whichever advert bundle button is selected; with none selected, even a
            // finished advert unlocks nothing.
            var equippedButton = FindSelectedBundle();

            if (equippedButton != null)
            {
                const string analyticEvent = "BundleUnlocked";
                var data = new Dictionary<string, object>
                {
                    {"BundleName", equippedButton.Item.Name}
                };
                    
                // Unity Analytics custom event carrying the unlocked bundle's name.
                AnalyticsEvent.Custom(analyticEvent, data);

                var tempBundle = equippedButton.Item;
                UnlockedIcon.sprite = tempBundle.BundleImage;
                _unlockedBundle = tempBundle;
                // Hiding and unselecting the button removes the bundle from the screen and from
                // later FindSelectedBundle results.
                equippedButton.gameObject.SetActive(false);
                equippedButton.SetEquipped(false);
                UnlockedIcon.sprite = tempBundle.BundleImage;
                SuccessPanel.SetActive(true);
                // Marks the pending unlock as a bundle, so EquipAccessory and UnlockAccessoryEvent
                // read _unlockedBundle.
                _standaloneAccUnlocked = false;
            }
        }

        /// <summary>
        /// Closing the success panel commits the unlock without equipping it.
        /// </summary>
        public void CloseSuccessPanel()
        {
            UnlockAccessoryEvent(false);
        }

        /// <summary>
        /// Puts the pending items on the unlock player twice, first with the flag true and then
        /// false, and on the character and portal players with false. The bundle branch does this
        /// for each present slot. It relies on UnlockBundle or UnlockStandalone having filled the
        /// pending fields.
        /// </summary>
        public void EquipAccessory()
        {
            if (_standaloneAccUnlocked)
            {
                _outfitLoaderUnlockPlayer.AddAccessory(_unlockedAccessory,true,false);
                _outfitLoaderUnlockPlayer.AddAccessory(_unlockedAccessory,false,false);
                _outfitLoaderCharacterPlayer.AddAccessory(_unlockedAccessory,false,false);
                _outfitLoaderPortalPlayer.AddAccessory(_unlockedAccessory,false,false);
            }
            else
            {
                var tempBundle = _unlockedBundle;
                if (tempBundle.HeadAccessory != null)
                {
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.HeadAccessory, true);
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.HeadAccessory, false);
                    _outfitLoaderCharacterPlayer.AddAccessory(tempBundle.HeadAccessory, false);
                    _outfitLoaderPortalPlayer.AddAccessory(tempBundle.HeadAccessory, false);
                }

                if (tempBundle.ArmsAccessory != null)
                {
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.ArmsAccessory, true);
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.ArmsAccessory, false);
                    _outfitLoaderCharacterPlayer.AddAccessory(tempBundle.ArmsAccessory, false);
                    _outfitLoaderPortalPlayer.AddAccessory(tempBundle.ArmsAccessory, false);
                }

                if (tempBundle.LegsAccessory != null)
                {
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.LegsAccessory, true);
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.LegsAccessory, false);
                    _outfitLoaderCharacterPlayer.AddAccessory(tempBundle.LegsAccessory, false);
                    _outfitLoaderPortalPlayer.AddAccessory(tempBundle.LegsAccessory, false);
                }

                if (tempBundle.BodyAccessory != null)
                {
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.BodyAccessory, true);
                    _outfitLoaderUnlockPlayer.AddAccessory(tempBundle.BodyAccessory, false);
                    _outfitLoaderCharacterPlayer.AddAccessory(tempBundle.BodyAccessory, false);
                    _outfitLoaderPortalPlayer.AddAccessory(tempBundle.BodyAccessory, false);
                }
            }
        }

        public void CloseFailurePanel()
        {
            FailurePanel.SetActive(false);
        }

        public void CloseSkippedPanel()
        {
            SkippedPanel.SetActive(false);
        }

        /// <summary>
        /// Returns the first equipped key in dictionary order; the click handlers keep at most one
        /// bundle equipped.
        /// </summary>
        private BundleButton FindSelectedBundle()
        {
            foreach (var bundleButton in _bundleButtons.Keys)
            {
                if (bundleButton.Equipped)
                    return bundleButton;
            }

            return null;
        }

        /// <summary>
        /// Needs a selected advert bundle. Example: balance 10 and cost 4 leave 6, which is saved
        /// and shown before unlocking; cost 12 gives -2, so the error panel opens and the balance
        /// stays 10.
        /// </summary>
        public void FusionCellUnlockAdvert(int numberOfFusionCellsForUnlock)
        {
            if (FindSelectedBundle() == null)
            {
                return;
            }
            var newFusionCellBalance = GlobalControl.Instance.FusionCellBalance - numberOfFusionCellsForUnlock;
            if (newFusionCellBalance >= 0)
            {
                GlobalControl.Instance.FusionCellBalance = newFusionCellBalance;
                GlobalControl.Instance.SavePlayerData();
                FusionCellsBalanceText.text = newFusionCellBalance.ToString();
                UnlockBundle();
            }
            else
            {
                FusionErrorPanel.SetActive(true);
            }
        }
        
        /// <summary>
        /// Same balance check as FusionCellUnlockAdvert, but for the selected accessory button,
        /// ending in UnlockStandalone.
        /// </summary>
        public void FusionCellUnlockToken(int numberOfFusionCellsForUnlock)
        {
            if (FindSelectedOutfitBundle() == null)
            {
                return;
            }
            var newFusionCellBalance = GlobalControl.Instance.FusionCellBalance - numberOfFusionCellsForUnlock;
            if (newFusionCellBalance >= 0)
            {
                GlobalControl.Instance.FusionCellBalance = newFusionCellBalance;
                GlobalControl.Instance.SavePlayerData();
                FusionCellsBalanceText.text = newFusionCellBalance.ToString();
                UnlockStandalone();
            }
            else
            {
                FusionErrorPanel.SetActive(true);
            }
        }

        private void UnlockStandalone()
        {
            var equippedButton = FindSelectedOutfitBundle();
            if (equippedButton != null)
            {
                // The accessory comes from the registry that RegisterButton fills, not from the
                // button itself.
                var accessory = _outfitButtons[equippedButton];
                const string analyticEvent = "StandaloneAccessoryUnlocked";
                var data = new Dictionary<string, object>
                {
                    {"Accessory", accessory.Name}
                };
                    
                AnalyticsEvent.Custom(analyticEvent, data);

                // Record in the form GlobalControl.UnlockAccessories takes, held until
                // UnlockAccessoryEvent commits it.
                var accessoryUnlockConfig = new AccessoryUnlockConfigNonMono
                {
                    FPartOfBundle = accessory.PartOfBundle,
                    FBundleName = accessory.BundleName,
                    FAccessoryName = accessory.Name,
                    FOutfitType = accessory.OutfitType,
                    FIconSprite = accessory.Icon
                };

                _unlockedStandaloneAccessory = accessoryUnlockConfig;
                equippedButton.gameObject.SetActive(false);
                equippedButton.SetEquipped(false);
                UnlockedIcon.sprite = accessory.Icon;
                SuccessPanel.SetActive(true);
                _unlockedAccessory = accessory;
                // Marks the pending unlock as standalone for EquipAccessory and
                // UnlockAccessoryEvent.
                _standaloneAccUnlocked = true;
            }
        }

        /// <summary>
        /// Commits the pending unlock to GlobalControl, so it must follow UnlockBundle or
        /// UnlockStandalone; when equipped is true, the preview players are dressed first.
        /// </summary>
        public void UnlockAccessoryEvent(bool equipped)
        {
            if (equipped)
            {
                EquipAccessory();
            }

            if (_standaloneAccUnlocked)
            {
                _unlockedAccessory.Equipped = equipped;
                GlobalControl.Instance.UnlockAccessories(new List<IAccessoryUnlockConfig>{_unlockedStandaloneAccessory});
            }
            else
            {
                // The bundle route passes the equip choice to GlobalControl together with the
                // bundle.
                GlobalControl.Instance.AddAdvertUnlockedBundle(_unlockedBundle,equipped);
            }

            SuccessPanel.SetActive(false);
        }

        private OutfitButton FindSelectedOutfitBundle()
        {
            foreach (var outfitButton in _outfitButtons.Keys)
            {
                if (outfitButton.Equipped)
                    return outfitButton;
            }

            return null;
        }

        /// <summary>
        /// Spends tokens on the selected accessory button. Example: balance 30 and cost 50 give
        /// -20, so nothing is spent. The text becomes "Buy the missing 20 tokens.", and the buy
        /// button shows StoreTransactions' fusion-cell price for those 20 tokens.
        /// </summary>
        public void TokenUnlock(int numberOfTokens)
        {
            if (FindSelectedOutfitBundle() == null)
            {
                return;
            }
            // Stored before the balance check so a later exchange can retry with the same cost.
            _numberOfTokensToBuy = numberOfTokens;
            var newTokenBalance = GlobalControl.Instance.TokenBalance - numberOfTokens;
            if (newTokenBalance >= 0)
            {
                GlobalControl.Instance.TokenBalance = newTokenBalance;
                GlobalControl.Instance.SavePlayerData();
                UnlockStandalone();
            }
            else
            {
                var difference = -1 * newTokenBalance;
                TokenErrorPanel.SetActive(true);
                TokenShortText.text =
                    ShortTokenTextStart + (-1 * newTokenBalance) +
                    " tokens."; //Negate the newTokenBalance to indicate how many tokens to buy
                _fusionCellsShort = StoreTransactions.CalculateNumberOfFusionCells(difference);
                // Decided now so the buy button can open the fusion error panel without attempting
                // the exchange.
                _notEnoughFusionCells = (GlobalControl.Instance.FusionCellBalance < _fusionCellsShort);
                TokenShortButtonText.text = "X" + _fusionCellsShort.ToString();
            }
        }

        /// <summary>
        /// Exchanges fusion cells for the token shortfall, then reruns TokenUnlock with the
        /// remembered cost. That call unlocks if the balance now covers it, or shows the shortfall
        /// panel again.
        /// </summary>
        public void BuyTokensButtonClicked()
        {
            TokenErrorPanel.SetActive(false);
            if (_notEnoughFusionCells)
            {
                FusionErrorPanel.SetActive(true);
                return;
            }
            StoreTransactions.ExchangeFusionCellsForTokens(_fusionCellsShort);
            TokenUnlock(_numberOfTokensToBuy);
        }

        public void AdvertUnlockClick()
        {
            ShowOptions options = new ShowOptions();
            // The advert's outcome arrives later through this callback in HandleShowResult.
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }

        /// <summary>
        /// Clicking the already selected bundle does nothing. Otherwise it becomes the only
        /// selected bundle, and every accessory button is cleared, so the unlock methods see just
        /// this bundle.
        /// </summary>
        public void BundleClick(BundleButton selectedBundleButton)
        {
            if (selectedBundleButton.Equipped)
                return;
            foreach (var bundleButton in _bundleButtons.Keys)
            {
                if (bundleButton == selectedBundleButton)
                {
                    bundleButton.SetEquipped(true);
                }
                else
                {
                    bundleButton.SetEquipped(false);
                }
            }
            
            foreach (var outfitButton in _outfitButtons.Keys)
            {
                outfitButton.SetEquipped(false,false);
            }
            
            var accessory = selectedBundleButton.Item;
            switch (accessory.BundleType)
            {
                case BundleTypeEnum.Advert:
                    AdvertUnlockPanel.SetActive(true);
                    TokenUnlockPanel.SetActive(false);
                    break;
                case BundleTypeEnum.Tokens:
                    AdvertUnlockPanel.SetActive(false);
                    TokenUnlockPanel.SetActive(false);
                    break;
            }
            // These two lines set the final panel state: advert bundles show the advert unlock
            // panel, every other type shows the token unlock panel.
            TokenUnlockPanel.SetActive(accessory.BundleType != BundleTypeEnum.Advert);
            AdvertUnlockPanel.SetActive(accessory.BundleType == BundleTypeEnum.Advert);

            // Only the bundle's present slots go onto the unlock player as a preview.
            if (accessory.HeadAccessory != null)
            {
                _outfitLoaderUnlockPlayer.AddAccessory(accessory.HeadAccessory,true);
            }
            if (accessory.BodyAccessory != null)
            {
                _outfitLoaderUnlockPlayer.AddAccessory(accessory.BodyAccessory,true);
            }
            if (accessory.ArmsAccessory != null)
            {
                _outfitLoaderUnlockPlayer.AddAccessory(accessory.ArmsAccessory,true);
            }
            if (accessory.LegsAccessory != null)
            {
                _outfitLoaderUnlockPlayer.AddAccessory(accessory.LegsAccessory,true);
            }
        }
        
        public void CloseTokenErrorPanel()
        {
            TokenErrorPanel.SetActive(false);
        }
        
        public void CloseFusionCellErrorPanel()
        {
            FusionErrorPanel.SetActive(false);
        }
        
        public void GoToStoreClicked()
        {
            StorePanel.SetActive(true);

        }

        /// <summary>
        /// Filled only through RegisterButton; registering the same button twice throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private readonly Dictionary<OutfitButton, Shop.Accessories.Base.Accessory> _outfitButtons =
            new Dictionary<OutfitButton, Shop.Accessories.Base.Accessory>();

        /// <summary>
        /// Makes the clicked accessory the selection. It shows the token panel, clears every bundle
        /// selection and every other accessory button, then previews the accessory on the unlock
        /// player. The clicked button's own Equipped flag is not set here.
        /// </summary>
        public void AccessoryButtonClick(Shop.Accessories.Base.Accessory accessory, OutfitButton outfitButton, bool recalculateUnseenAccessoryNumbers)
        {
            TokenUnlockPanel.SetActive(true);
            AdvertUnlockPanel.SetActive(false);
            foreach (var button in _outfitButtons.Keys)
            {
                if (button.Equipped && button != outfitButton)
                {
                    // For another button still equipped, its accessory is sent to the unlock
                    // player again before that button is cleared.
                    var accessoryOnButton = _outfitButtons[button];
                    _outfitLoaderUnlockPlayer.AddAccessory(accessoryOnButton,true,false);
                }

                if (button != outfitButton)
                {
                    button.SetEquipped(false,false);
                }
            }

            foreach (var bundleButton in _bundleButtons.Keys)
            {
                bundleButton.SetEquipped(false);
            }
            _outfitLoaderUnlockPlayer.AddAccessory(accessory,true,false);
        }

        public void RegisterButton(Shop.Accessories.Base.Accessory accessory, OutfitButton outfitButton, bool accessorySeenBefore)
        {
            _outfitButtons.Add(outfitButton,accessory);
        }

        public void RegisterBundleButton(BundleButton bundleButton)
        {
        }
    }
}
