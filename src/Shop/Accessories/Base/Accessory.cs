/*
 * Holds the data for one wearable accessory as a Unity component: the public serialized fields are
 * set in the inspector, and the properties below read and write those same fields. Setting
 * Unlocked or Equipped stores the flag and then raises the matching event with the accessory's
 * outfit type and the new value. Listeners such as a bundle strip use these events to keep their
 * own state in step with the accessory.
 */
using System;
using Events;
using Shop.Accessories.UnlockMechanism;
using UnityEngine;

namespace Shop.Accessories.Base
{
    [Serializable]
    public class Accessory : MonoBehaviour, IAccessory
    {
        public string _name;
        public Enums.GameLevelType[] _gameLevelExceptions;
        public string DescriptionStr;
        public Enums.OutfitTypeEnum OutfitTypeLocation;
        public Sprite IconSprite;
        public AccessorySpineLocationOverride SpineOverrideEnum;
        /// <summary>
        /// _unlocked and _equipped are private and not serialized, so both start false on each load
        /// until something assigns them through the properties.
        /// </summary>
        private bool _unlocked;
        private bool _equipped;
        public bool DisableHead;
        public bool DisableBody;
        public bool DisableArms;
        public bool DisableFeet;
        public bool DLCAccessory;
        public Enums.DLCPackEnum DLCPack;
        public Color BackgroundColour = Color.white; //Set this to white to disable. This highlights selected icons with a colour
        public bool ChangeSelectedIconBackground;

        /// <summary>
        /// Does the item belong to a bundle. E.g. a level unlock spotlight
        /// </summary>
        public bool PartOfBundle { get; set; }

        private string _bundleName = string.Empty;

        public string BundleName
        {
            get { return _bundleName; }
            set { _bundleName = value; }
        }

        public event EquippedItemEvent EquipedItemEvent;
        public event UnlockedItemEvent UnlockedItemEvent;

        /// <summary>
        /// Null until the first read; IsRankAccessory fills it once and reuses it afterwards.
        /// </summary>
        private bool? _isRankAccessory;

        public bool IsRankAccessory
        {
            get
            {
                if (!_isRankAccessory.HasValue)
                {
                    // The RankUnlock lookup on the same GameObject runs only on the first read, so
                    // a RankUnlock added or removed later does not change the cached answer.
                    _isRankAccessory = gameObject.GetComponent<RankUnlock>() != null;
                }

                return _isRankAccessory.Value;
            }
        }

        public bool Unlocked
        {
            get { return _unlocked; }
            // The field is stored before the event fires, so handlers that read Unlocked see the
            // new value; the event fires on every assignment, even when the value is unchanged.
            set
            {
                _unlocked = value;

                if (UnlockedItemEvent != null)
                {
                    UnlockedItemEvent(this, new UnlockedItemEventArgs(OutfitType, _unlocked));
                }
            }
        }

        public bool Equipped
        {
            get { return _equipped; }
            // Same order as Unlocked: store first, then notify with OutfitType, which reads
            // OutfitTypeLocation at the moment of the call.
            set
            {
                _equipped = value;

                if (EquipedItemEvent != null)
                {
                    EquipedItemEvent(this, new EquippedItemEventArgs(OutfitType, _equipped));
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Enums.GameLevelType[] GameLevelExceptions
        {
            get
            {
                return _gameLevelExceptions;
            }
            set { _gameLevelExceptions = value; }
        }

        public string Description
        {
            get
            {
                return DescriptionStr;
            }
            set { DescriptionStr = value; }
        }

        public Enums.OutfitTypeEnum OutfitType
        {
            get { return OutfitTypeLocation; }
            set { OutfitTypeLocation = value; }
        }

        public Sprite Icon
        {
            get { return IconSprite;}
            set { IconSprite = value; }
        }

        public AccessorySpineLocationOverride SpineOverride
        {
            get { return SpineOverrideEnum; }
            set { SpineOverrideEnum = value; }
        }
    }
}
