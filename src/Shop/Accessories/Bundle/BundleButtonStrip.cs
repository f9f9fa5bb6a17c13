/*
 * Builds a shop row for one accessory bundle: a bundle button followed by one outfit button per
 * slot, in head, body, arms, legs order. It keeps two maps keyed by outfit type, one for unlocked
 * and one for equipped. Both are seeded from each accessory and then updated from the accessories'
 * Unlocked and Equipped events. After every change, the bundle button is shown unlocked only when
 * every entry is unlocked, and equipped only when every entry is equipped. SetupButton must run
 * before the other methods, since it creates the maps and the bundle button.
 */
using System.Collections.Generic;
using System.Linq;
using Base;
using UnityEngine;
using Shop.Accessories.Base;
using Shop.Accessories.Managers;

namespace Shop.Accessories.Bundle
{
    public class BundleButtonStrip : MonoBehaviour
    {

        public GameObject CostumeButtonPrefab;
        public GameObject AccessoryButtonPrefab;
        private Dictionary<Enums.OutfitTypeEnum, bool> _bundleAssetsEquipped;
        private Dictionary<Enums.OutfitTypeEnum, bool> _bundleAssetsUnlocked;
        private BundleButton _bundleButton;

        public Dictionary<Enums.OutfitTypeEnum, OutfitButton> OutfitButtons;

        /// <summary>
        /// Checks the name against the user's applied-accessory list in GlobalControl; the result
        /// is passed to each outfit button's Setup.
        /// </summary>
        private bool HasAppliedAccessoryBefore(string name)
        {
            return GlobalControl.Instance.GetUserAppliedAccessory.Contains(name);
        }

        public void SetupButton(AccessoryBundle bundle, IAccessoryControlManager manager, bool unlockOverride)
        {
            // Fresh maps are created on every call, so a repeated setup starts its slot state from
            // empty.
            _bundleAssetsEquipped = new Dictionary<Enums.OutfitTypeEnum, bool>();
            _bundleAssetsUnlocked = new Dictionary<Enums.OutfitTypeEnum, bool>();
            OutfitButtons = new Dictionary<Enums.OutfitTypeEnum, OutfitButton>();

            var bundleButton = Instantiate(CostumeButtonPrefab, transform);
            _bundleButton = bundleButton.GetComponent<BundleButton>();

            // The bundle button is registered with the manager before its own Setup runs at the
            // end of this method.
            manager.RegisterBundleButton(_bundleButton);

            if (bundle.HeadAccessory != null)
            {
                OutfitButton accessoryButton = Instantiate(AccessoryButtonPrefab, transform).GetComponent<OutfitButton>();
                Accessory headAc = bundle.HeadAccessory.GetComponent<Accessory>();
                // A slot counts as unlocked if the accessory already is or the override is set;
                // the equipped map takes the accessory's current flag with no override.
                _bundleAssetsUnlocked.Add(Enums.OutfitTypeEnum.Head, headAc.Unlocked || unlockOverride);
                headAc.EquipedItemEvent += AccessoryEquippedItemEvent;
                headAc.UnlockedItemEvent += AccessoryOnUnlockedItemEvent;
                AddEquippedItem(Enums.OutfitTypeEnum.Head, headAc.Equipped);
                accessoryButton.Setup(headAc, manager, HasAppliedAccessoryBefore(headAc.Name), true, unlockOverride);
                OutfitButtons.Add(Enums.OutfitTypeEnum.Head, accessoryButton);
            }
            else
            {
                // An empty child holds the slot's place among the strip's children when the bundle
                // has no item for it; the other three slots do the same.
                GameObject emptyGameObject = new GameObject();
                emptyGameObject.transform.parent = transform;
            }

            if (bundle.BodyAccessory != null)
            {
                OutfitButton accessoryButton = Instantiate(AccessoryButtonPrefab, transform).GetComponent<OutfitButton>();
                Accessory bodyAc = bundle.BodyAccessory.GetComponent<Accessory>();
                _bundleAssetsUnlocked.Add(Enums.OutfitTypeEnum.Body, bodyAc.Unlocked || unlockOverride);
                bodyAc.EquipedItemEvent += AccessoryEquippedItemEvent;
                bodyAc.UnlockedItemEvent += AccessoryOnUnlockedItemEvent;
                AddEquippedItem(Enums.OutfitTypeEnum.Body, bodyAc.Equipped);
                accessoryButton.Setup(bodyAc, manager, HasAppliedAccessoryBefore(bodyAc.Name), true, unlockOverride);
                OutfitButtons.Add(Enums.OutfitTypeEnum.Body, accessoryButton);
            }
            else
            {
                GameObject emptyGameObject = new GameObject();
                emptyGameObject.transform.parent = transform;
            }

            if (bundle.ArmsAccessory != null)
            {
                OutfitButton accessoryButton = Instantiate(AccessoryButtonPrefab, transform).GetComponent<OutfitButton>();
                Accessory armAc = bundle.ArmsAccessory.GetComponent<Accessory>();
                _bundleAssetsUnlocked.Add(Enums.OutfitTypeEnum.Arms, armAc.Unlocked || unlockOverride);
                armAc.EquipedItemEvent += AccessoryEquippedItemEvent;
                armAc.UnlockedItemEvent += AccessoryOnUnlockedItemEvent;
                AddEquippedItem(Enums.OutfitTypeEnum.Arms, armAc.Equipped);
                accessoryButton.Setup(armAc, manager, HasAppliedAccessoryBefore(armAc.Name), true, unlockOverride);
                OutfitButtons.Add(Enums.OutfitTypeEnum.Arms, accessoryButton);
            }
            else
            {
                GameObject emptyGameObject = new GameObject();
                emptyGameObject.transform.parent = transform;
            }

            if (bundle.LegsAccessory != null)
            {
                OutfitButton accessoryButton = Instantiate(AccessoryButtonPrefab, transform).GetComponent<OutfitButton>();
                Accessory legAc = bundle.LegsAccessory.GetComponent<Accessory>();
                // The legs slot is stored under OutfitTypeEnum.Shoes, which is also the key
                // UnlockAccessory uses for it.
                _bundleAssetsUnlocked.Add(Enums.OutfitTypeEnum.Shoes, legAc.Unlocked || unlockOverride);
                legAc.EquipedItemEvent += AccessoryEquippedItemEvent;
                legAc.UnlockedItemEvent += AccessoryOnUnlockedItemEvent;
                AddEquippedItem(Enums.OutfitTypeEnum.Shoes, legAc.Equipped);
                accessoryButton.Setup(legAc, manager, HasAppliedAccessoryBefore(legAc.Name), true, unlockOverride);
                OutfitButtons.Add(Enums.OutfitTypeEnum.Shoes, accessoryButton);
            }
            else
            {
                GameObject emptyGameObject = new GameObject();
                emptyGameObject.transform.parent = transform;
            }

            // Setup first applies unlockOverride, then CheckForFullyUnlockedBundle replaces that
            // with the combined slot state. For example, head unlocked and body locked gives All
            // false, so the icon is dimmed unless the bundle is an Advert one. With no accessories
            // both maps are empty and All returns true, so the bundle shows as unlocked and
            // equipped.
            _bundleButton.Setup(bundle, this, unlockOverride, manager);
            CheckForFullyUnlockedBundle();
            CheckForFullyEquippedBundle();
        }

        /// <summary>
        /// Entries are keyed by the outfit type carried in the event, which is the accessory's
        /// OutfitType rather than the slot it was added under, so a missing key is added instead of
        /// assumed.
        /// </summary>
        private void AccessoryOnUnlockedItemEvent(object sender, Events.UnlockedItemEventArgs unlockedItemEventArgs)
        {
            if (_bundleAssetsUnlocked.ContainsKey(unlockedItemEventArgs.OutfitType))
            {
                _bundleAssetsUnlocked[unlockedItemEventArgs.OutfitType] = unlockedItemEventArgs.Unlocked;
            }
            else
            {
                _bundleAssetsUnlocked.Add(unlockedItemEventArgs.OutfitType, unlockedItemEventArgs.Unlocked);
            }

            CheckForFullyUnlockedBundle();
        }

        /// <summary>
        /// Runs whenever an accessory in this bundle has Equipped assigned, including repeated
        /// assignments of the same value.
        /// </summary>
        private void AccessoryEquippedItemEvent(object sender, Events.EquippedItemEventArgs equippedItemEventArgs)
        {
            AddEquippedItem(equippedItemEventArgs.OutfitType, equippedItemEventArgs.Equipped);
            CheckForFullyEquippedBundle();
        }

        private void AddEquippedItem(Enums.OutfitTypeEnum outfitType, bool equipped)
        {
            //Add all outfits on startup and update states when changed
            if (_bundleAssetsEquipped.ContainsKey(outfitType))
            {
                _bundleAssetsEquipped[outfitType] = equipped;
            }
            else
            {
                _bundleAssetsEquipped.Add(outfitType, equipped);
            }
        }

        private void CheckForFullyUnlockedBundle()
        {
            // Null only if the bundle prefab has no BundleButton component, in which case nothing
            // is shown.
            if (_bundleButton != null)
            {
                _bundleButton.SetUnlocked(_bundleAssetsUnlocked.All(x => x.Value));
            }
        }

        private void CheckForFullyEquippedBundle()
        {
            if (_bundleButton != null)
            {
                _bundleButton.SetEquipped(_bundleAssetsEquipped.All(x => x.Value));
            }
        }

        public void BundleButtonClicked()
        {
            // The target is the opposite of the bundle's shown state: if the bundle shows as
            // equipped, state is false and each outfit button still equipped is clicked. Buttons
            // already at the target are skipped, so with head equipped and body not, only the body
            // button is clicked.
            bool state = !_bundleButton.Equipped;

            foreach (var button in OutfitButtons.Values)
            {
                if (button.Equipped != state)
                {
                    button.HandleClick();
                }
            }
        }

        /// <summary>
        /// Passes the flag on to the matching outfit button's SetAccessoryUnlocked; a type with no
        /// button in this bundle, or any type outside the four cases, is ignored.
        /// </summary>
        public void UnlockAccessory(Enums.OutfitTypeEnum eOutfitType, bool equipped)
        {
            switch (eOutfitType)
            {
                case Enums.OutfitTypeEnum.Arms:
                    if (OutfitButtons.ContainsKey(Enums.OutfitTypeEnum.Arms))
                    {
                        OutfitButtons[Enums.OutfitTypeEnum.Arms].SetAccessoryUnlocked(equipped);
                    }

                    break;
                // Body		
                case Enums.OutfitTypeEnum.Body:
                    if (OutfitButtons.ContainsKey(Enums.OutfitTypeEnum.Body))
                    {
                        OutfitButtons[Enums.OutfitTypeEnum.Body].SetAccessoryUnlocked(equipped);
                    }

                    break;
                case Enums.OutfitTypeEnum.Head:
                    if (OutfitButtons.ContainsKey(Enums.OutfitTypeEnum.Head))
                    {
                        OutfitButtons[Enums.OutfitTypeEnum.Head].SetAccessoryUnlocked(equipped);
                    }

                    break;
                case Enums.OutfitTypeEnum.Shoes:
                    if (OutfitButtons.ContainsKey(Enums.OutfitTypeEnum.Shoes))
                    {
                        OutfitButtons[Enums.OutfitTypeEnum.Shoes].SetAccessoryUnlocked(equipped);
                    }
                    break;
            }
        }
    }
}
