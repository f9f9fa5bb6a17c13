/*
 * Dresses the player's rocket character by attaching accessory prefabs to attach points from
 * RocketSpine, hiding or showing the default parts from RocketDefaultParts, and applying a level's
 * particles, addons and material. A loader has to be built through CreateComponent, because that
 * is where the collections and component references read by the other methods are filled.
 * SetupEquippedOutfit loads the outfit already marked as equipped, while AddAccessory toggles one
 * accessory: adding an accessory whose copy is already worn in its slot removes it. Per-slot
 * instances live in _accessoryCollection, slots hidden by other accessories live in
 * _disabledAreas, and the last non-preview accessory per slot lives in _previewHolder.
 */
using System.Collections.Generic;
using System.Linq;
using Enums;
using Base;
using Levels.Helpers;
using Shop.Accessories;
using Shop.Accessories.Base;
using UnityEngine;

namespace Levels.Characters
{
    public class OutfitLoader : MonoBehaviour
    {
        public AudioClip EquippingSound;
        public AudioClip UnequippingSound;

        /// <summary>
        /// Instantiated accessory objects per outfit slot. The Arms and Shoes slots can hold
        /// several limb instances.
        /// </summary>
        private Dictionary<OutfitTypeEnum, List<GameObject>> _accessoryCollection;
        /// <summary>
        /// The last accessory equipped outside preview in each slot, re-added when a previewed item
        /// is toggled off.
        /// </summary>
        private Dictionary<OutfitTypeEnum, Accessory> _previewHolder;

        private GameObject[] _baseAccessories;
        private GameObject _player;
        /// <summary>
        /// Slots currently hidden by some accessory's Disable flags. Each slot appears at most
        /// once.
        /// </summary>
        private List<OutfitTypeEnum> _disabledAreas;
        private Character.RocketSpine _rocketSpine;
        private Character.RocketDefaultParts _rocketDefaultParts;

        /// <summary>
        /// One loader per host object, shared by all instances. The property creates the dictionary
        /// on first use.
        /// </summary>
        private static Dictionary<GameObject, OutfitLoader> _outfitLoaders;

        private static Dictionary<GameObject, OutfitLoader> OutfitLoaders
        {
            get
            {
                return _outfitLoaders ??
                       (_outfitLoaders = new Dictionary<GameObject, OutfitLoader>());
            }
        }

        /// <summary>
        /// A second call for the same host returns the cached loader and ignores the player
        /// argument, so the player from the first call stays bound.
        /// </summary>
        public static OutfitLoader CreateComponent(GameObject where, GameObject player)
        {
            if (OutfitLoaders.ContainsKey(where))
            {
                return OutfitLoaders[where];
            }
            
            var autoLoader = where.AddComponent<OutfitLoader>();

            autoLoader._player = player;
            autoLoader._disabledAreas = new List<OutfitTypeEnum>();
            autoLoader._accessoryCollection = new Dictionary<OutfitTypeEnum, List<GameObject>>();
            autoLoader._previewHolder = new Dictionary<OutfitTypeEnum, Accessory>();
            autoLoader._rocketSpine = player.GetComponent<Character.RocketSpine>();
            autoLoader._rocketDefaultParts = player.GetComponent<Character.RocketDefaultParts>();

            OutfitLoaders.Add(where, autoLoader);

            return autoLoader;
        }

        public void SetupEquippedOutfit()
        {
            ApplyLevelParticles();
            AddEquippedAccessories();
            AddAddons();
            // The material is applied last so that it also reaches the accessories
            // AddEquippedAccessories has just placed in _accessoryCollection.
            ApplyLevelMaterial();
        }

        private void AddEquippedAccessories()
        {
            // Each accessory already flagged as equipped is added as a normal, non-preview equip.
            var equippedAccessories = AllAccessories.Instance.OutfitAccessories.Where(x => x.Equipped);

            foreach (var equippedAccessory in equippedAccessories)
            {
                AddAccessory(equippedAccessory, false);
            }
        }

        private void AddAddons()
        {
            // Every prefab in the current level's addons folder is spawned as a child of the
            // player. Resources.LoadAll gives an empty array when the folder has none.
            var addons = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetAddonsResourceFolder(GlobalControl.Instance.CurrentGameLevel));

            foreach (var addon in addons)
            {
                Instantiate(addon, _player.transform);
            }
        }

        private void ApplyLevelMaterial()
        {
            var materials = Resources.LoadAll<Material>(ResourceLocationHelper.GetMaterialsFolder(GlobalControl.Instance.CurrentGameLevel));
            // A level tints the character only when its folder holds exactly one material. None or
            // several leave the default look.
            if (materials != null && materials.Length == 1)
            {
                var material = materials[0];
                var allParts = new List<GameObject>();
                
                allParts.AddRange(_rocketDefaultParts.ArmParts);
                allParts.AddRange(_rocketDefaultParts.BodyParts);
                allParts.AddRange(_rocketDefaultParts.HeadParts);
                allParts.AddRange(_rocketDefaultParts.LegParts);
                allParts.AddRange(_accessoryCollection.SelectMany(x => x.Value).ToList());
                
                // A part with no children gets the material directly. A part with children gets it
                // on each direct child instead, and ApplyMaterial may search further down from
                // there.
                foreach (var bodyPart in allParts)
                {
                    if(bodyPart.transform.childCount == 0)
                        ApplyMaterial(bodyPart, material);
                    else
                    {
                        foreach(Transform child in bodyPart.transform)
                            ApplyMaterial(child.gameObject, material);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers a SkinnedMeshRenderer, then a MeshRenderer, and recurses into children only when
        /// the object has neither.
        /// </summary>
        private void ApplyMaterial(GameObject childPart, Material characterMaterial)
        {
            var skinnedMeshRenderer = childPart.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer == null)
            {
                var mr = childPart.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    if (mr.materials.Length == 1)
                        mr.material = characterMaterial;
                    else
                    {
                        // Every slot of a multi-material renderer gets the same material: a
                        // renderer with three slots receives a three-element array of that one
                        // material.
                        var materials = new Material[mr.materials.Length];
                        for (var i = 0; i < mr.materials.Length; i++)
                        {
                            materials[i] = characterMaterial;
                        }

                        mr.materials = materials;
                    }
                }
                else
                {
                    if (childPart.transform.childCount > 0)
                    {
                        foreach (Transform child in childPart.transform)
                            ApplyMaterial(child.gameObject, characterMaterial);
                    }
                }
                return;
            }

            if (skinnedMeshRenderer.materials.Length == 1)
                skinnedMeshRenderer.material = characterMaterial;
            else
            {
                var materials = new Material[skinnedMeshRenderer.materials.Length];
                for (var i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    materials[i] = characterMaterial;
                }

                skinnedMeshRenderer.materials = materials;
            }
        }

        private bool RemoveExistingAccessory(GameObject baseAccessory, OutfitTypeEnum accessoryLocation, bool revertToDefault)
        {
            var wasRemovalAction = false;
            // The non-short-circuit | evaluates both sides. The block runs when the slot is
            // occupied or a full revert was asked for.
            if (_accessoryCollection.ContainsKey(accessoryLocation) | revertToDefault)
            {
                var accessoryName = new List<string>();

                // Arms and Shoes accessories are matched by the names of their child limbs. Other
                // slots are matched by the accessory's own name.
                if ((accessoryLocation == OutfitTypeEnum.Arms || accessoryLocation == OutfitTypeEnum.Shoes))
                {
                    foreach (Transform limb in baseAccessory.transform)
                    {
                        accessoryName.Add(limb.gameObject.name);
                    }
                }
                else
                {
                    accessoryName.Add(baseAccessory.name);
                }

                // Worn instances are Unity clones whose names keep the prefab name plus a
                // "(Clone)" suffix, so Contains finds them. For example, prefab Hat worn as
                // Hat(Clone) makes this true, which turns the call into an unequip.
                wasRemovalAction = _accessoryCollection.ContainsKey(accessoryLocation) && _accessoryCollection[accessoryLocation]
                                       .Select(x => x.name).ToList().Any(x => accessoryName.Any(x.Contains));


                var toProcess = new List<GameObject>();
                // A revert clears every slot. Otherwise only this slot is cleared, and the
                // condition above guarantees its key exists.
                if (revertToDefault)
                {
                    toProcess.AddRange(_accessoryCollection.Values.SelectMany(x => x.ToList()).ToList());
                }
                else
                {
                    toProcess = _accessoryCollection[accessoryLocation];
                }

                foreach (var accessory in toProcess)
                {
                    var accessoryComponennt = accessory.GetComponent<Accessory>();
                    if (accessoryComponennt != null)
                    {
                        // Instances carrying an Accessory component first undo their Disable
                        // flags, so the parts they hid come back.
                        ProcessDisablements(accessoryComponennt, true);
                    }

                    Destroy(accessory);
                }

                // After this step _accessoryCollection no longer holds accessoryLocation,
                // whichever branch ran.
                if (revertToDefault)
                {
                    _accessoryCollection = new Dictionary<OutfitTypeEnum, List<GameObject>>();
                }
                else
                {
                    _accessoryCollection.Remove(accessoryLocation);
                }
            }

            return wasRemovalAction;
        }

        public void AddAccessory(GameObject accessoryGO, bool preview)
        {
            // Objects without an Accessory component are ignored.
            var accessory = accessoryGO.GetComponent<Accessory>();
            if (accessory != null)
            {
                AddAccessory(accessory, preview);
            }
        }
        
        /// <summary>
        /// With preview true the accessory is shown but is neither recorded nor reported to
        /// GlobalControl. With revertToDefault every slot is cleared before this accessory is
        /// applied.
        /// </summary>
        public void AddAccessory(Accessory accessory, bool preview = false, bool revertToDefault = false)
        {
            var accessoryLocation = accessory.OutfitType;
            var baseAccessory = accessory.gameObject;
            var isRemovalAction = RemoveExistingAccessory(baseAccessory, accessoryLocation, revertToDefault);

            // An AudioSource is added to the host the first time one is needed.
            var audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            // The unequip sound plays only for a removal and only when it is set. Otherwise the
            // equip sound plays, including for a removal when there is no unequip sound.
            if (isRemovalAction && UnequippingSound != null)
            {
                audioSource.clip = UnequippingSound;
                audioSource.Play();
            }
            else if (EquippingSound != null)
            {
                audioSource.clip = EquippingSound;
                audioSource.Play();
            }

            if (_accessoryCollection.ContainsKey(accessoryLocation))
            {
                var accessoryTypeList = _accessoryCollection[accessoryLocation];
                var toRemove = new List<GameObject>();
                foreach (var accessoryType in accessoryTypeList)
                {
                    if (isRemovalAction & preview)
                    {
                        accessoryType.SetActive(true);
                    }
                    else if (preview)
                    {
                        accessoryType.SetActive(false);
                    }
                    else if (isRemovalAction)
                    {
                        toRemove.Add(accessoryType);
                    }
                }

                foreach (var accessoryType in toRemove)
                {
                    accessoryTypeList.Remove(accessoryType);
                    Destroy(accessoryType);
                }
            }

            // Shoes and Arms count their limb children. An arm accessory with one part makes
            // ToggleDefaultBodyPartys hide only the last default arm part.
            var numberOfParts = 1;
            if (accessory.OutfitType == OutfitTypeEnum.Shoes || accessory.OutfitType == OutfitTypeEnum.Arms)
            {
                numberOfParts = baseAccessory.transform.childCount;
            }

            ToggleDefaultBodyPartys(accessory.OutfitType, isRemovalAction, revertToDefault, numberOfParts);

            // Applies this accessory's Disable flags when equipping and lifts them when removing.
            ProcessDisablements(accessory, isRemovalAction);

            if (isRemovalAction)
            {
                // Removing a preview restores the slot's last real accessory, which re-enters this
                // method with preview false and is equipped again.
                if (preview)
                {
                    if (_previewHolder.ContainsKey(accessoryLocation))
                    {
                        AddAccessory(_previewHolder[accessoryLocation], false);
                    }

                    return;
                }

                // A real removal clears the equipped flag and reports the unequip. Nothing new is
                // instantiated.
                accessory.Equipped = false;
                GlobalControl.Instance.EquipAccessory(accessory, false);
                return;
            }

            if (accessory.OutfitType == OutfitTypeEnum.Shoes || accessory.OutfitType == OutfitTypeEnum.Arms)
            {
                // Limbs come from AccessoryLimbHolder when present, otherwise from the direct
                // children. A limb without a SubAccessory or a matching attach point is skipped.
                var limbHolder = baseAccessory.GetComponent<AccessoryLimbHolder>();

                if (limbHolder != null)
                {
                    foreach (var accessorySubLimb in limbHolder.Limbs)
                    {
                        GameObject spine = null;
                        var subAccessory = accessorySubLimb.GetComponent<SubAccessory>();
                        if (subAccessory != null)
                        {
                            spine = GetSpineForSubAccessory(subAccessory.OutfitSubType, subAccessory.SpineOverride);
                        }

                        if (spine != null)
                        {
                            ApplyAccessory(accessorySubLimb, spine, accessoryLocation);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < baseAccessory.transform.childCount; i++)
                    {
                        GameObject spine = null;
                        var subAccessoryContainer = baseAccessory.transform.GetChild(i).gameObject;
                        var subAccessory = subAccessoryContainer.GetComponent<SubAccessory>();
                        if (subAccessory != null)
                        {
                            spine = GetSpineForSubAccessory(subAccessory.OutfitSubType, subAccessory.SpineOverride);
                        }

                        if (spine != null)
                        {
                            ApplyAccessory(subAccessoryContainer, spine, accessoryLocation);
                        }
                    }
                }
            }
            else
            {
                // Non-limb slots attach the whole accessory object. Slots other than Head and Body
                // need a SpineOverride, or nothing is placed.
                var spine = GetSpineLocation(accessory, accessory.SpineOverride);
                if (spine != null)
                {
                    ApplyAccessory(baseAccessory, spine, accessoryLocation);
                }
            }

            // Previews stop here, so _previewHolder keeps pointing at the last real equip.
            if (preview)
            {
                return;
            }

            if (_previewHolder.ContainsKey(accessoryLocation))
            {
                _previewHolder[accessoryLocation] = accessory;
            }
            else
            {
                _previewHolder.Add(accessoryLocation, accessory);
            }

            GlobalControl.Instance.EquipAccessory(accessory, true);
        }

        /// <summary>
        /// Each affected part becomes active when a revert touches an area other than outfitType,
        /// or when removing while outfitType is not disabled. Example: equipping a Head accessory
        /// sets every head part inactive, and removing it sets them active again unless Head is in
        /// _disabledAreas.
        /// </summary>
        private void ToggleDefaultBodyPartys(OutfitTypeEnum outfitType, bool removeAction, bool revertToDefault, int numberOfParts)
        {
            if (outfitType == OutfitTypeEnum.Head || revertToDefault)
            {
                foreach (var head in _rocketDefaultParts.HeadParts)
                {
                    head.SetActive((revertToDefault && outfitType != OutfitTypeEnum.Head) ||
                                   (removeAction && !_disabledAreas.Contains(outfitType)));
                }
            }

            if (outfitType == OutfitTypeEnum.Body || revertToDefault)
            {
                foreach (var body in _rocketDefaultParts.BodyParts)
                {
                    body.SetActive((revertToDefault && outfitType != OutfitTypeEnum.Body) ||
                                   (removeAction && !_disabledAreas.Contains(outfitType)));
                }
            }

            if (outfitType == OutfitTypeEnum.Arms || revertToDefault)
            {
                var toToggle = _rocketDefaultParts.ArmParts.ToList();
                // Equipping a one-part arm accessory keeps the first default arm part active and
                // toggles only the last one.
                if (!removeAction && numberOfParts == 1)
                {
                    toToggle = new List<GameObject> { _rocketDefaultParts.ArmParts.Last() };
                    _rocketDefaultParts.ArmParts.First().SetActive(true);
                }

                foreach (var arm in toToggle)
                {
                    arm.SetActive((revertToDefault && outfitType != OutfitTypeEnum.Arms) ||
                                   (removeAction && !_disabledAreas.Contains(outfitType)));
                }
            }

            if (outfitType == OutfitTypeEnum.Shoes || revertToDefault)
            {
                foreach (var leg in _rocketDefaultParts.LegParts)
                {
                    leg.SetActive((revertToDefault && outfitType != OutfitTypeEnum.Shoes) ||
                                  (removeAction && !_disabledAreas.Contains(outfitType)));
                }
            }
        }

        private void ProcessDisablements(Accessory accessory, bool removeAction)
        {
            if (accessory.DisableHead)
            {
                DisableBodyPart(OutfitTypeEnum.Head, removeAction);
            }

            if (accessory.DisableBody)
            {
                DisableBodyPart(OutfitTypeEnum.Body, removeAction);
            }

            if (accessory.DisableArms)
            {
                DisableBodyPart(OutfitTypeEnum.Arms, removeAction);
            }

            if (accessory.DisableFeet)
            {
                DisableBodyPart(OutfitTypeEnum.Shoes, removeAction);
            }
        }

        /// <summary>
        /// Equipping adds the area once and removing takes it out, so the list holds no duplicates.
        /// </summary>
        private void AddDisabledArea(OutfitTypeEnum outfitTypeEnum, bool removeAction)
        {
            if (!removeAction)
            {
                if (!_disabledAreas.Contains(outfitTypeEnum))
                {
                    _disabledAreas.Add(outfitTypeEnum);
                }
            }
            else
            {
                if(_disabledAreas.Contains(outfitTypeEnum))
                    _disabledAreas.Remove(outfitTypeEnum);
            }
        }

        private void DisableBodyPart(OutfitTypeEnum disableBodyPart, bool removeAction)
        {
            // The area list is updated first so that, on restore, the ToggleDefaultBodyPartys call
            // below no longer sees the area as disabled and can reactivate its parts.
            AddDisabledArea(disableBodyPart, removeAction);

            if (_accessoryCollection.ContainsKey(disableBodyPart))
            {
                // Accessories in the area are hidden while it is disabled and shown again when the
                // disabling accessory is removed.
                foreach (var accessory in _accessoryCollection[disableBodyPart])
                {
                    accessory.SetActive(removeAction);
                }
            }
            else
            {
                // Passing 2 parts avoids the single-part arm case, so every default arm part is
                // toggled.
                ToggleDefaultBodyPartys(disableBodyPart, removeAction, false, 2);
            }
        }

        private GameObject GetSpineForSubAccessory(OutfitSubTypeEnum subAccessoryOutfitSubType, AccessorySpineLocationOverride spineOverride)
        {
            // An override always takes precedence over the limb's subtype.
            if (spineOverride != AccessorySpineLocationOverride.None)
            {
                return GetSpineOverrideGO(spineOverride);
            }

            // Feet map to the lower leg attach points. Any other subtype yields null and the limb
            // is not placed.
            switch (subAccessoryOutfitSubType)
            {
                case OutfitSubTypeEnum.LeftFoot:
                    return _rocketSpine.SpineLFLower;
                case OutfitSubTypeEnum.RightFoot:
                    return _rocketSpine.SpineRFLower;
                case OutfitSubTypeEnum.LeftArm:
                    return _rocketSpine.LeftArmSpine;
                case OutfitSubTypeEnum.RightArm:
                    return _rocketSpine.RightArmSpine;
            }

            return null;
        }

        private GameObject GetSpineOverrideGO(AccessorySpineLocationOverride spineOverride)
        {
            // None and any unlisted value return null.
            switch (spineOverride)
            {
                    case AccessorySpineLocationOverride.LeftArmUpper:
                        return _rocketSpine.SpineLAUpper;
                    case AccessorySpineLocationOverride.LeftArmLower:
                        return _rocketSpine.SpineLALower;
                    case AccessorySpineLocationOverride.RightArmUpper:
                        return _rocketSpine.SpineRAUpper;
                    case AccessorySpineLocationOverride.RightArmLower:
                        return _rocketSpine.SpineRALower;
                    case AccessorySpineLocationOverride.LeftLegLower:
                        return _rocketSpine.SpineLFLower;
                    case AccessorySpineLocationOverride.RightLegLower:
                        return _rocketSpine.SpineRFLower;
                    case AccessorySpineLocationOverride.SpineHead:
                        return _rocketSpine.SpineHead;
                    case AccessorySpineLocationOverride.SpineMiddle:
                        return _rocketSpine.SpineMiddle;                    
                    case AccessorySpineLocationOverride.SpineLower:
                        return _rocketSpine.SpineLower;
                    case AccessorySpineLocationOverride.RightFoot:
                        return _rocketSpine.SpineRightFoot;
                    case AccessorySpineLocationOverride.LeftFoot:
                        return _rocketSpine.SpineLeftFoot;
            }

            return null;
        }
        
        /// <summary>
        /// Parents the copy to the attach point and hides it at once if its slot is disabled, so a
        /// later ProcessDisablements can show it again. Ignores a null attach point.
        /// </summary>
        private void ApplyAccessory(GameObject asset, GameObject spine, OutfitTypeEnum accessoryLocation)
        {
            if (spine == null)
                return;

            var accessory =  Instantiate(asset, spine.transform);

            if (_disabledAreas.Contains(accessoryLocation))
            {
                accessory.SetActive(false);
            }
            
            if (_accessoryCollection.ContainsKey(accessoryLocation))
            {
                _accessoryCollection[accessoryLocation].Add(accessory);
            }
            else
            {
                _accessoryCollection.Add(accessoryLocation, new List<GameObject> { accessory });
            }
        }
        
        private GameObject GetSpineLocation(Accessory accessory, AccessorySpineLocationOverride spineOverride)
        {
            OutfitTypeEnum accessoryLocation = accessory.OutfitType;

            if (spineOverride != AccessorySpineLocationOverride.None)
            {
                return GetSpineOverrideGO(spineOverride);
            }
            
            // Without an override, only Head and Body have a default attach point.
            switch (accessoryLocation)
            {
                case OutfitTypeEnum.Head:
                    return _rocketSpine.HeadSpine;
                case OutfitTypeEnum.Body:
                    return _rocketSpine.BodySpine;
            }

            return null;
        }

        private void ApplyLevelParticles()
        {
            // Every particle prefab for the current level is spawned under the player, before any
            // accessory is added.
            var particles = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetParticleFolder(GlobalControl.Instance.CurrentGameLevel));

            if (particles != null)
            {
                foreach (var particle in particles)
                {
                        Instantiate(particle, _player.transform);
                }
            }
        }
    }
}
