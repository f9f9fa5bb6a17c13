/*
 * Builds and runs the outfit screen: bundle strips go into the costume panel, standalone accessory
 * buttons are created here, and every button that registers gets a twin in the all-accessories
 * panel, grouped by outfit type for the part tabs. Clicks come back through AccessoryButtonClick,
 * which keeps one equipped button per outfit type in _equippedButtons and passes the accessory to
 * the three outfit loaders. Counts of unseen accessories per type and of unseen bundle items drive
 * the notification badges. Unlock events from AllAccessories add or update buttons, and BuildView
 * can tear everything down and rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Events;
using Levels.Characters;
using Shop.Accessories.Base;
using Shop.Accessories.Bundle;
using Shop.Accessories.Managers;
using Shop.Helpers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Shop.Accessories
{
    public class OutfitControlManager : MonoBehaviour, IAccessoryControlManager
    {
        public GameObject OutfitPlayer;
        public GameObject PortalPlayer;
        public GameObject UnlockPlayer;
        public GameObject BundleButtonPrefab;
        
        public GameObject AllButtonGO;
        public Image AllButtonImage;
        public GameObject AllButtonNotification;
        public Text AllButtonNotificationText;
        
        public GameObject HeadButtonGO;
        public Image HeadButtonImage;
        public GameObject HeadButtonNotification;
        public Text HeadButtonNotificationText;
        
        public GameObject ArmsButtonGO;
        public Image ArmsButtonImage;
        public GameObject ArmsButtonNotification;
        public Text ArmsButtonNotificationText;
        
        public GameObject BodyButtonGO;
        public Image BodyButtonImage;
        public GameObject BodyButtonNotification;
        public Text BodyButtonNotificationText;
        
        public GameObject ShoesButtonGO;
        public Image ShoesButtonImage;
        public GameObject ShoesButtonNotification;
        public Text ShoesButtonNotificationText;
        
        public GameObject CostumePanel;
        public GameObject AllAccessoriesPanel;

        public GameObject CostumeParentPanel;
        public GameObject AllAccessoriesParentPanel;
        
        public GameObject MmCharacterButtonNotification;
        public Text MmCharacterNotificationText;
        
        
        public GameObject PromotionPanel;
        public GameObject PromotionButton;
        public IAPButton PromotionIAPButton;
        
        [FormerlySerializedAs("_rotationSpeed")]
        public float RotationSpeed = 50;
        
        /// <summary>
        /// These are set by the hold-down and release handlers; Update turns the player while each
        /// is true, and both together cancel out.
        /// </summary>
        private bool _spinLeft;
        private bool _spinRight;
        
        /// <summary>
        /// Every GameObject this manager instantiates, twins included, so that a rebuild can
        /// destroy them all.
        /// </summary>
        private List<GameObject> _allButtons;
        private OutfitLoader _outfitLoaderForCustomRocket;
        private OutfitLoader _outfitLoaderForPortalRocket;
        private OutfitLoader _outfitLoaderForUnlockRocket;

        /// <summary>
        /// Holds twin buttons only, keyed by outfit type; the part tabs, the ordering and the
        /// randomising all work on these.
        /// </summary>
        private Dictionary<Enums.OutfitTypeEnum, List<OutfitButton>> _outfitButtons;
        private List<BundleButton> _bundleButtons;
        /// <summary>
        /// At most one equipped original button per outfit type.
        /// </summary>
        private Dictionary<Enums.OutfitTypeEnum, OutfitButton> _equippedButtons;
        private Dictionary<Enums.OutfitTypeEnum,int> _unseenAccessories;
        private int _unseenBundleButtons;
        /// <summary>
        /// Read from GlobalControl on each build and handed to every bundle strip.
        /// </summary>
        private bool _unlockOverride;

        public GameObject OutfitButton;

        private void Awake()
        {
            BuildView();
        }

        public void BuildView()
        {
            // A rebuild first resets AllAccessories and destroys the buttons from the last build.
            if (_allButtons != null && _allButtons.Count>0)
            {
                AllAccessories.Instance.Reset();
                foreach (var goDeleteButton in _allButtons)
                {
                    Destroy(goDeleteButton);    
                }
            }

            // Only these four keys exist, and RegisterButton and AccessoryButtonClick change
            // entries with += and -=, which need the key to be present already.
            _unseenAccessories = new Dictionary<Enums.OutfitTypeEnum, int>
            {
                {Enums.OutfitTypeEnum.Head,0},
                {Enums.OutfitTypeEnum.Arms,0},
                {Enums.OutfitTypeEnum.Body,0},
                {Enums.OutfitTypeEnum.Shoes,0}
                
            };
            _unlockOverride = GlobalControl.Instance.GetAllAccessoriesUnlocked();
            PromotionButton.SetActive(!_unlockOverride);
                
            _unseenBundleButtons = 0;
            // Fresh collections must exist before PopulateOutfit, since each button's Setup calls
            // RegisterButton into them.
            _allButtons = new List<GameObject>();
            _bundleButtons = new List<BundleButton>();
            _outfitButtons = new Dictionary<Enums.OutfitTypeEnum, List<OutfitButton>>();
            _equippedButtons = new Dictionary<Enums.OutfitTypeEnum, OutfitButton>();
             
            PopulateOutfit();

            //A rebuild keeps the loaders, which already wear the equipped outfit: applying it again would take it off
            var rebuild = _outfitLoaderForCustomRocket != null;
            _outfitLoaderForCustomRocket = OutfitLoader.CreateComponent(OutfitPlayer, OutfitPlayer);
            _outfitLoaderForPortalRocket = OutfitLoader.CreateComponent(PortalPlayer, PortalPlayer);
            _outfitLoaderForUnlockRocket = OutfitLoader.CreateComponent(UnlockPlayer, UnlockPlayer);
            if (!rebuild)
            {
                _outfitLoaderForCustomRocket.SetupEquippedOutfit();
                _outfitLoaderForPortalRocket.SetupEquippedOutfit();
                _outfitLoaderForUnlockRocket.SetupEquippedOutfit();
            }

            AllAccessoriesParentPanel.SetActive(false);

            // Removing the handlers before adding them keeps a rebuild from subscribing twice.
            AllAccessories.Instance.UnlockedBundleEvent -= InstanceOnUnlockedBundleEvent;
            AllAccessories.Instance.UnlockedAccessoryEvent -= InstanceOnUnlockedAccessoryEvent;
            AllAccessories.Instance.UnlockedBundleEvent += InstanceOnUnlockedBundleEvent;
            AllAccessories.Instance.UnlockedAccessoryEvent += InstanceOnUnlockedAccessoryEvent;
            
            // Badges are computed after all buttons have registered, and the view opens on the All
            // tab.
            CalculateUnseenNumbers();
            AllOutfitsCLicked();

        }
        private bool _pigicornEnabled;
        private OutfitButton _pigicornButton;
       
        

        /// <summary>
        /// Unhooks the handlers so AllAccessories no longer calls into a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            AllAccessories.Instance.UnlockedBundleEvent -= InstanceOnUnlockedBundleEvent;
            AllAccessories.Instance.UnlockedAccessoryEvent -= InstanceOnUnlockedAccessoryEvent;
        }

        /// <summary>
        /// A newly unlocked standalone accessory gets its button and twin added to the current
        /// view, and then the badges are refreshed.
        /// </summary>
        private void InstanceOnUnlockedAccessoryEvent(object sender, AccessoryUnlockedEventArgs e)
        {
            ProcessStandaloneAccessory(e.Accessory);
            CalculateUnseenNumbers();
        }

        void Update()
        {
            // This is polled every frame, so the promotion closes as soon as everything is
            // unlocked, however that happened.
            if (GlobalControl.Instance.GetAllAccessoriesUnlocked() && PromotionPanel.activeSelf)
            {
                ClosePromotionPanel();
            }
            if (_spinLeft)
            {
                // Rotate takes degrees, so with RotationSpeed 50, holding for 2 seconds turns the
                // player 100 degrees about Y.
                OutfitPlayer.transform.Rotate(new Vector3 (0, Time.deltaTime,0) * RotationSpeed);
            }
            if (_spinRight)
            {
                OutfitPlayer.transform.Rotate(-1 * new Vector3 (0, Time.deltaTime,0) * RotationSpeed);
            }
        }

        private void InstanceOnUnlockedBundleEvent(object sender, AccessoryBundleUnlockedEvertArgs e)
        {
            // Bundle unlocks are ignored while this object is inactive.
            if (!gameObject.activeSelf)
            {
                return;
            }
            // The strip is matched by bundle name; if none matches, a new strip is built at the
            // top of the costume panel, and otherwise only the unlocked part is updated.
            BundleButton btnToUpdate= _bundleButtons.FirstOrDefault(x => x.Item.Name == e.BundleName);
            if (btnToUpdate == null)
            {
                ProcessBundle(e.UnlockedAccessory, true);
            }
            else
            {
                btnToUpdate.BundleButtonStrip.UnlockAccessory(e.OutfitType, e.Equipped);    
            }
            CalculateUnseenNumbers();
        }



        /// <summary>
        /// Bundles come first, then the unlocked standalone accessories.
        /// </summary>
        private void PopulateOutfit()
        {
            foreach (var bundle in AllAccessories.Instance.BundlesList)
            {
                ProcessBundle(bundle);
            }

            foreach (var standaloneAccessory in AllAccessories.Instance.UnlockedStandaloneAccessories)
            {
                ProcessStandaloneAccessory(standaloneAccessory);
            }
        }

        private void ProcessStandaloneAccessory(Accessory standaloneAccessory)
        {
            var btn = Instantiate(OutfitButton,transform);
            // Standalone buttons pass unlockedOverride as true, so they always show as unlocked
            // and count as unseen until first applied.
            btn.GetComponent<OutfitButton>().Setup(standaloneAccessory, this,HasAppliedAccessoryBefore(standaloneAccessory.Name),false,true);
            _allButtons.Add(btn);
        }
        private bool HasAppliedAccessoryBefore(string accName)
        {
            // Applied-before is a membership test on the names GlobalControl has recorded.
            return GlobalControl.Instance.GetUserAppliedAccessory.Contains(accName);

        }
        private void ProcessBundle(AccessoryBundle bundle, bool setAsFirstSibling = false)
        {
            // A null bundle is skipped and gets no button.
            if (bundle != null)
            {
                var btn = Instantiate(BundleButtonPrefab,CostumePanel.transform);
                if (setAsFirstSibling)
                {
                    // Bundles unlocked at run time are placed first in the panel.
                    btn.transform.SetAsFirstSibling();
                }
                btn.GetComponent<BundleButtonStrip>().SetupButton(bundle,this, _unlockOverride);
                _allButtons.Add(btn);
            }
        }

        /// <summary>
        /// Re-enables every tab and hides every highlight, and the caller then disables and
        /// highlights its own tab. Only the part tabs reorder, since the All tab shows the bundle
        /// strips rather than the twins.
        /// </summary>
        private  void ResetAllButtons(bool allButtonClicked)
        {
            AllButtonGO.GetComponent<Button>().interactable = true;
            HeadButtonGO.GetComponent<Button>().interactable = true;
            BodyButtonGO.GetComponent<Button>().interactable = true;
            ArmsButtonGO.GetComponent<Button>().interactable = true;
            ShoesButtonGO.GetComponent<Button>().interactable = true;
            
            HeadButtonImage.enabled = false;
            AllButtonImage.enabled = false;
            BodyButtonImage.enabled = false;
            ArmsButtonImage.enabled = false;
            ShoesButtonImage.enabled = false;
            if (!allButtonClicked)
            {
                OrderButtons();
            }
        }

        public void AllOutfitsCLicked()
        {
            ResetAllButtons(true);
            AllButtonImage.enabled =true;
            // The active tab is made non-interactable, so it can't be clicked again.
            AllButtonGO.GetComponent<Button>().interactable = false;
            EnableButtons(Enums.OutfitTypeEnum.All);
        }
        
        private void OrderButtons()
        {
            // Equipped twins come first, then the rest by name; for example, an equipped Wig with
            // an unequipped Cap and Boots orders as Wig, Boots, Cap. Indices span all types, and
            // twins of the other types are hidden anyway.
            var orderedOutfits = _outfitButtons.Values.SelectMany(i => i).OrderBy(x=>x.Equipped?0:1).ThenBy(y=>y.Name).ToList();
            for (int i = 0; i < orderedOutfits.Count; i++)
            {
                orderedOutfits[i].gameObject.transform.SetSiblingIndex(i);
            }
        }

        public void HeadOutfitsClicked()
        {
            ResetAllButtons(false);
            HeadButtonImage.enabled =true;
            HeadButtonGO.GetComponent<Button>().interactable = false;
            EnableButtons(Enums.OutfitTypeEnum.Head);
        }

        public void BodyOutfitsClicked()
        {
            ResetAllButtons(false);
            BodyButtonImage.enabled =true;
            BodyButtonGO.GetComponent<Button>().interactable = false;
            EnableButtons(Enums.OutfitTypeEnum.Body);
        }
        
        public void ArmsOutfitsClicked()
        {
            ResetAllButtons(false);
            ArmsButtonImage.enabled =true;
            ArmsButtonGO.GetComponent<Button>().interactable = false;
            EnableButtons(Enums.OutfitTypeEnum.Arms);
        }
        
        public void ShoesOutfitsClicked()
        {
            ResetAllButtons(false);
            ShoesButtonImage.enabled =true;
            ShoesButtonGO.GetComponent<Button>().interactable = false;
            EnableButtons(Enums.OutfitTypeEnum.Shoes);
        }

        private void EnableButtons(Enums.OutfitTypeEnum outfitTypeEnum)
        {
            // A part tab shows the twin panel with only that type's twins active, while All shows
            // the bundle strips instead.
            if (outfitTypeEnum != Enums.OutfitTypeEnum.All)
            {
                AllAccessoriesParentPanel.SetActive(true);
                CostumePanel.SetActive(false);
                CostumeParentPanel.SetActive(false);
                foreach (var k in _outfitButtons.Keys)
                {
                    var outfitListActive = k == outfitTypeEnum;
                    foreach (var outfitButton in _outfitButtons[k])
                    {
                        outfitButton.gameObject.SetActive(outfitListActive);
                    }
                }
            } else
            {
                AllAccessoriesParentPanel.SetActive(false);
                CostumePanel.SetActive(true);
                CostumeParentPanel.SetActive(true);
            }
        }

        public void AccessoryButtonClick(Accessory accessory, OutfitButton outfitButton, bool recalculateUnseenAccessoryNumbers)
        {
            // _pigicornEnabled follows the Pigicorn item's Equipped value as it stands after the
            // click, and its button is kept for later.
            if (accessory.Name == "Pigicorn")
            {
                _pigicornEnabled = accessory.Equipped;
                _pigicornButton = outfitButton;
            }
            // Clicking any other accessory while the Pigicorn is on first clicks the Pigicorn
            // button again, which toggles it back through this same method.
            if (_pigicornEnabled && accessory.Name != "Pigicorn")
            {
                _pigicornButton.HandleClick();
            }
            // The loaders get the accessory on both equip and unequip clicks.
            _outfitLoaderForCustomRocket.AddAccessory(accessory);
            _outfitLoaderForPortalRocket.AddAccessory(accessory);
            _outfitLoaderForUnlockRocket.AddAccessory(accessory);
            AccessoryEquipped(accessory, outfitButton);
            
            // Only a first-ever apply lowers the unseen counts, so each item leaves the badge
            // once.
            if (recalculateUnseenAccessoryNumbers)
            {
                _unseenAccessories[accessory.OutfitType] -= 1;    
                if (outfitButton.BundleButton)
                {
                    _unseenBundleButtons--;
                }

                CalculateUnseenNumbers();
            }
        }
        /// <summary>
        /// Example: with Head 2, Arms 1, Body and Shoes 0 and one unseen bundle item, Head shows 2,
        /// Arms shows 1, All shows 1 and the character badge shows 3.
        /// </summary>
        private void CalculateUnseenNumbers()
        {
            int unseenHatCount = _unseenAccessories[Enums.OutfitTypeEnum.Head];
            if (unseenHatCount > 0)
            {
                HeadButtonNotification.SetActive(true);
                HeadButtonNotificationText.text = unseenHatCount.ToString();    
            }
            else
            {
                HeadButtonNotification.SetActive(false); 
            }
            
            int unseenBodyCount = _unseenAccessories[Enums.OutfitTypeEnum.Body];
            if (unseenBodyCount > 0)
            {
                BodyButtonNotification.SetActive(true);
                BodyButtonNotificationText.text = unseenBodyCount.ToString();    
            }
            else
            {
                BodyButtonNotification.SetActive(false); 
            }
            
            
            int unseenArmsCount = _unseenAccessories[Enums.OutfitTypeEnum.Arms];
            if (unseenArmsCount > 0)
            {
                ArmsButtonNotification.SetActive(true);
                ArmsButtonNotificationText.text = unseenArmsCount.ToString();    
            }
            else
            {
                ArmsButtonNotification.SetActive(false); 
            }
            
            int unseenShoesCount = _unseenAccessories[Enums.OutfitTypeEnum.Shoes];
            if (unseenShoesCount > 0)
            {
                ShoesButtonNotification.SetActive(true);
                ShoesButtonNotificationText.text = unseenShoesCount.ToString();    
            }
            else
            {
                ShoesButtonNotification.SetActive(false); 
            }
            
            
            // The All badge counts unseen bundle items only.
            if (_unseenBundleButtons > 0)
            {
                AllButtonNotification.SetActive(true);
                AllButtonNotificationText.text = _unseenBundleButtons.ToString();
            }
            else
            {
                AllButtonNotification.SetActive(false);
            }
     
            
            // The character badge sums the four part counts; when that sum is zero, the All badge
            // is hidden too, whatever the bundle count.
            int totalUnseenNumber = unseenHatCount + unseenBodyCount + unseenArmsCount + unseenShoesCount;
            if (totalUnseenNumber > 0)
            {
                MmCharacterButtonNotification.SetActive(true);
                MmCharacterNotificationText.text = totalUnseenNumber.ToString();
            }
            else
            {
                MmCharacterButtonNotification.SetActive(false);
                AllButtonNotification.SetActive(false);
            }
        }

        /// <summary>
        /// Unequips the button currently held for this outfit type, which also updates its twin,
        /// then holds the new button if its accessory ended up equipped. Clicking the held button
        /// again leaves the type empty.
        /// </summary>
        private void AccessoryEquipped(Accessory accessory, OutfitButton outfitButton)
        {
            if (_equippedButtons.ContainsKey(accessory.OutfitType))
            {
                _equippedButtons[accessory.OutfitType].GetComponent<OutfitButton>().SetEquipped(false);
                _equippedButtons.Remove(accessory.OutfitType);
            }

            // Removing first means Add never meets an existing key.
            if (accessory.Equipped)
            {
                _equippedButtons.Add(accessory.OutfitType,outfitButton);
                
            }

        }

        

        /// <summary>
        /// Called from each button's Setup. A button counts as unseen when accessorySeenBefore is
        /// false, and a bundle button also adds to the bundle count.
        /// </summary>
        public void RegisterButton(Accessory accessory, OutfitButton outfitButton, bool accessorySeenBefore)
        {
            if (!accessorySeenBefore)
            {
            
                _unseenAccessories.ContainsKey(accessory.OutfitType);
                _unseenAccessories[accessory.OutfitType] += 1;
                if (outfitButton.BundleButton)
                {
                    _unseenBundleButtons++;
                }
            }

           
            // The twin is stored per type, while the original is what goes into _equippedButtons,
            // and its SetEquipped reaches the twin.
            OutfitButton twin = CreateTwin(outfitButton);
             if (_outfitButtons.ContainsKey(accessory.OutfitType))
            {
                _outfitButtons[accessory.OutfitType].Add(twin);    
            }
            else
            {
                _outfitButtons.Add(accessory.OutfitType, new List<OutfitButton>{twin});
            }

            if (accessory.Equipped)
            {
                AccessoryEquipped(accessory, outfitButton.GetComponent<OutfitButton>());            
            }
            
            
        }
        

        private OutfitButton CreateTwin(OutfitButton outfitButton)
        {
            // The clone sits in the all-accessories panel and is linked both ways, original first,
            // so the twin copies the original's state; it joins _allButtons so that a rebuild
            // destroys it.
            var newGo = Instantiate(outfitButton.gameObject,AllAccessoriesPanel.transform);
            OutfitButton twin = newGo.GetComponent<OutfitButton>();
            outfitButton.SetTwin(twin,false);
            twin.SetTwin(outfitButton,true);
            
            _allButtons.Add(newGo);
            return twin;
        }

        /// <summary>
        /// Entries here are what InstanceOnUnlockedBundleEvent searches by bundle name.
        /// </summary>
        public void RegisterBundleButton(BundleButton bundleButton)
        {
            _bundleButtons.Add(bundleButton);
        }

        public void BundleClick(BundleButton selectedBundleButton)
        {
        }

        public void SpintCharacterLeftDown()
        {
            _spinLeft = true;
        }

        public void SpintCharacterLeftUp()
        {
            _spinLeft = false;
        }

        public void SpinCharacterRightDown()
        {
            _spinRight = true;
        }

        public void SpinCharacterRightUp()
        {
            _spinRight = false;
        }

        public void ResetCharacterToFront()
        {
            OutfitPlayer.transform.rotation = new Quaternion(0,200,0,-0.2f);
        }

        public void OpenPromotionPanel()
        {
            PromotionPanel.SetActive(true);
        }

        /// <summary>
        /// Turns off the IAP button component as well as hiding the panel and the button that opens
        /// it.
        /// </summary>
        public void ClosePromotionPanel()
        {
            PromotionIAPButton.enabled = false;
            PromotionPanel.SetActive(false);
            PromotionButton.SetActive(false);
        }
        

        public void BuyAllOutfitPromotion()
        {
            // On a successful purchase, the buttons are destroyed and Awake rebuilds the view,
            // reading the unlock-all flag again.
            if (StoreTransactions.PurchaseAllOutfitPromotion())
            {
                foreach (var goDeleteButton in _allButtons)
                {
                    Destroy(goDeleteButton);    
                }
                Awake();
            }
        }

        public void RandomiseOutfit()
        {
            foreach (var outfitButtons in _outfitButtons.Values)
            {
                // Each outfit type gets one random click among its unlocked twins; Range with int
                // bounds excludes the top, so with 3 unlocked the index is 0 to 2. A click
                // toggles, so picking the already equipped twin takes it off.
                var outfitButtonsUnlocked = outfitButtons.Where(x => x.Unlocked).ToList();
                if (outfitButtonsUnlocked.Count <= 0)
                {
                    // Types with nothing unlocked are left as they are.
                    continue;
                }
                int randomOutfit = UnityEngine.Random.Range(0, outfitButtonsUnlocked.Count);
                outfitButtonsUnlocked[randomOutfit].HandleClick();   
            }
        }
    }
}
