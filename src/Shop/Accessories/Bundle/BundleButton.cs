/*
 * Drives one bundle's button in the shop: it shows the bundle's image, dims the icon while the
 * bundle is locked, and shows an equipped marker. Clicks are forwarded either to the owning strip
 * or to the accessory manager.
 */
using Shop.Accessories.Base;
using Shop.Accessories.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Shop.Accessories.Bundle
{
    public class BundleButton : MonoBehaviour
    {

        public Button ButtonComponent;
        public GameObject EquippedImage;
        public Image CostumeIcon;
        public Image BackgroundImage;
        private bool _unlocked;

        /// <summary>
        /// An Advert bundle always counts as unlocked, whatever SetUnlocked stored.
        /// </summary>
        private bool Unlocked
        {
            get { return _unlocked || Item.BundleType == Enums.BundleTypeEnum.Advert; }
            set { _unlocked = value; }
        }

        public bool Equipped { get; set; }

        public AccessoryBundle Item;
        public BundleButtonStrip BundleButtonStrip;
        private IAccessoryControlManager _rewardsManager;

        private void Start()
        {
            //HandleClick ignores the click while the bundle is locked, so a bundle unlocked later responds
            ButtonComponent.onClick.AddListener(HandleClick);
        }

        public void Setup(AccessoryBundle currentItem, BundleButtonStrip bundleButtonStrip, bool unlockOverride, IAccessoryControlManager rewardsManager = null)
        {
            // Item is assigned before SetUnlocked below because the Unlocked getter reads
            // Item.BundleType.
            Item = currentItem;
            _rewardsManager = rewardsManager;

            if (currentItem.ChangeSelectedIconBackground)
            {
                BackgroundImage.color = currentItem.BackgroundColour;
            }

            if (Item.BundleImage != null)
            {
                CostumeIcon.sprite = Item.BundleImage;
            }

            SetEquipped(false);
            SetUnlocked(unlockOverride);
            this.BundleButtonStrip = bundleButtonStrip;
        }

        public void SetEquipped(bool equipped)
        {
            Equipped = equipped;
            EquippedImage.SetActive(equipped);
        }

        public void SetUnlocked(bool unlocked)
        {
            Unlocked = unlocked;
            // Only the alpha changes: 1 when unlocked and 0.2 when locked, keeping the icon's own
            // colour.
            CostumeIcon.color = new Color(CostumeIcon.color.r, CostumeIcon.color.g, CostumeIcon.color.b, Unlocked ? 1.0f : 0.2f);
        }

        public void HandleClick()
        {
            if (!Unlocked)
            {
                return;
            }

            // A strip takes priority; without one, the click goes to the manager passed to Setup.
            if (BundleButtonStrip != null)
            {
                BundleButtonStrip.BundleButtonClicked();
            }
            else
            {
                _rewardsManager.BundleClick(this);
            }
        }
    }
}
