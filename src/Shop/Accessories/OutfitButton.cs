/*
 * Shows one accessory as a button and toggles it on click. Setup copies the accessory's unlock,
 * equip and applied-before state onto the images and registers with the control manager, which
 * clones a twin and links the pair through SetTwin. Each state change is echoed once to the twin,
 * and a click on a twin is forwarded to its original, so only the original toggles equipping and
 * reports to the manager.
 */
using Base;
using Shop.Accessories.Base;
using Shop.Accessories.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Shop.Accessories
{
    public class OutfitButton:MonoBehaviour
    {
        public Button ButtonComponent;
        public GameObject EquippedImage;
        public Image BackgroundImage;
        public bool Unlocked;
        public Image AccessoryImage;
        public Image NewImage;
        public bool Equipped { get; private set; }
        public GameObject UnlockStar;
        public string Name { get; private set; }
        public bool BundleButton{get;private set;}
        private Accessory _item;
        private IAccessoryControlManager _outfitManager;
        private OutfitButton _twin;
        private bool _isTwin;
        private bool _accessoryAppliedBefore;
        private bool _rewardsButton;
        private bool _unlockedOverride;
        /// <summary>
        /// Order matters: _item and _rewardsButton must be set before SetUnlocked and SetEquipped
        /// read them, Unlocked before the new badge is computed, and RegisterButton must come last
        /// because the manager clones this button and copies its finished state into the twin.
        /// </summary>
        public void Setup(Accessory currentItem, IAccessoryControlManager outfitManager, bool userAppliedAccessoryBefore, bool bundleButton, bool unlockedOverride, bool rewardsButton = false)
        {
            _item = currentItem;
            _rewardsButton = rewardsButton;
            BundleButton = bundleButton;
            _unlockedOverride = unlockedOverride;
            SetBackgroundColour(currentItem.ChangeSelectedIconBackground,currentItem.BackgroundColour);
            SetUnlocked(currentItem.Unlocked | unlockedOverride);
            SetEquipped(currentItem.Equipped);
            SetAccessoryAppliedBefore(userAppliedAccessoryBefore);

            if (_item.Icon != null)
            {
                AccessoryImage.sprite = _item.Icon;
            }

            Name = _item._name;
            _outfitManager = outfitManager;
            // The manager counts the item as unseen only when it is unlocked and has never been
            // applied.
            _outfitManager.RegisterButton(currentItem,this,!Unlocked || _accessoryAppliedBefore );
        }

        private bool _changeBackgroundColor;
        public void SetBackgroundColour(bool shouldChangeColour, Color color)
        {
            if (shouldChangeColour)
            {
                _changeBackgroundColor = true;
                BackgroundImage.color = color;
            }
        }
        public void SetEquipped(bool equipped, bool twinCall = false)
        {
            Equipped = equipped;
            //On the rewards screen equipped only marks the locked item picked for a preview
            if (_item != null && !_rewardsButton)
            {
                _item.Equipped = equipped;
            }
            EquippedImage.SetActive(equipped);
            
            // twinCall is true when the twin echoes back, so the pair updates each other once
            // instead of recursing.
            if (!twinCall && _twin != null)
            {
                
                _twin.SetEquipped(equipped, true);
            }
        }
        private void SetAccessoryAppliedBefore(bool accessoryApplied)
        {
            _accessoryAppliedBefore = accessoryApplied;
            // The new badge and star show only for unlocked items the user has never applied.
            bool newShouldBeActive = !accessoryApplied && Unlocked;
            NewImage.gameObject.SetActive(newShouldBeActive);
            UnlockStar.gameObject.SetActive(newShouldBeActive);
            
            // The inequality check ends the mutual call once the twin matches.
            if (_twin != null && _twin._accessoryAppliedBefore != accessoryApplied)
            {
                _twin.SetAccessoryAppliedBefore(accessoryApplied);
            }
        }
        private void SetUnlocked(bool unlocked)
        {
            Unlocked = unlocked;
            // Locked items are drawn at 0.2 alpha, except on the rewards screen, where every item
            // is fully opaque.
            AccessoryImage.color = new Color(AccessoryImage.color.r,AccessoryImage.color.g,AccessoryImage.color.b, unlocked || _rewardsButton ? 1 :0.2f);
        }
        public void HandleClick()
        {
            bool accessoryAppliedFirstTime = false;
            // The first click ever records the apply, even when the item is locked and the click
            // is refused below.
            if (!_accessoryAppliedBefore)
            {
                accessoryAppliedFirstTime = true;
                SetAccessoryAppliedBefore(true);
                if (_rewardsButton)
                {
                    GlobalControl.Instance.AddUserAppliedLockedAccessory(Name);
                }
                else
                {
                    GlobalControl.Instance.AddUserAppliedAccessory(Name);    
                }
            }
            // A twin only forwards the click, so the unlock check, the equip toggle and the
            // manager call all run on the original.
            if (_isTwin)
            {
                _twin.HandleClick();
                return;
            }

            if (!Unlocked && !_rewardsButton)
            {
                return;
            }

            // Clicking toggles equipping, and the manager then unequips any other button of the
            // same outfit type.
            SetEquipped(!Equipped);
            _outfitManager.AccessoryButtonClick(_item,this,accessoryAppliedFirstTime);
        }
        public void SetTwin(OutfitButton twin, bool isTwin)
        {
            _twin = twin;
            _isTwin = isTwin;
            // The twin copies the original's state; _twin is already set, so each setter's echo
            // back to the original carries the same value.
            if (isTwin)
            {
                SetEquipped(twin.Equipped);
                SetUnlocked(twin.Unlocked || twin._unlockedOverride);
                
                SetAccessoryAppliedBefore(twin._accessoryAppliedBefore);
                if (twin._changeBackgroundColor)
                {
                    SetBackgroundColour(true,twin.BackgroundImage.color);   
                }
                Name = twin._item._name;
            }
        }

        /// <summary>
        /// Marks the item unlocked on both buttons; when equipped is true it runs the normal click
        /// path, which toggles equipping.
        /// </summary>
        public void SetAccessoryUnlocked(bool equipped)
        {
            _item.Unlocked = true;
            SetUnlocked(true);
            if (_twin != null)
            {
                _twin.SetUnlocked(true);
            }
            if (equipped)
            {
                HandleClick();
            }
        }
    }
}
