/*
 * Builds the character's accessories at Start. It loads every accessory prefab from the base
 * resources folder, drops the ones excluded for the current GameLevel, and instantiates the rest
 * under PlayerBase. _accessoryCollection keeps one live instance per outfit type, so a later
 * prefab of the same type destroys and replaces the earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Levels.Helpers;
using Shop.Accessories.Base;
using UnityEngine;

namespace Character
{
    public class PlayerAssetSetup : MonoBehaviour
    {
        public GameObject PlayerBase;
        private Dictionary<OutfitTypeEnum, GameObject> _accessoryCollection;
        public GameLevelType GameLevel;
        private GameObject[] _baseAccessories;

        private void Start()
        {
            // Created before the setup calls because AddAccessory reads and writes it.
            _accessoryCollection = new Dictionary<OutfitTypeEnum, GameObject>();
            SetupBaseCharacter();
            AddBaseAccessories();
            AddCustomAccessories();
        }

        private void AddCustomAccessories()
        {
        }

        private void AddBaseAccessories()
        {
            _baseAccessories = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetBaseAccessoriesResourceLocation());

            foreach (var baseAccessory in _baseAccessories)
            {
                var accessory = baseAccessory.GetComponent<Accessory>();
                // A prefab whose exceptions include GameLevelType.All is excluded on every level.
                if (!accessory.GameLevelExceptions.Contains(GameLevel) && !accessory.GameLevelExceptions.Contains(GameLevelType.All))
                {
                    AddAccessory(accessory.OutfitType, baseAccessory);
                }
            }
        }

        /// <summary>
        /// Example: two loaded prefabs share an outfit type; the first is instantiated, then
        /// destroyed when the second arrives, leaving only the second under PlayerBase.
        /// </summary>
        private void AddAccessory(OutfitTypeEnum accessoryLocation, GameObject baseAccessory)
        {
            if (_accessoryCollection.ContainsKey(accessoryLocation))
            {
                Destroy(_accessoryCollection[accessoryLocation]);
                _accessoryCollection.Remove(accessoryLocation);
            }
            _accessoryCollection.Add(accessoryLocation, Instantiate(baseAccessory, PlayerBase.transform));
        }

        private void SetupBaseCharacter()
        {

        }
    }
}
