/*
 * Builds menu scenes for the store, outfit and reward screens from engine prefabs, with Fill
 * giving each empty inspector reference a new child, then drives them by clicks and direct calls.
 * Bundles and standalone accessories are registered as resources before StartGame. Ownership set
 * on GlobalControl reaches the screens after AllAccessories.Instance.Reset. Purchases run through
 * IAPButton events: Pay fires completion with a PaidProduct, and the Store wiring records failures
 * in _failed. Relaunches after EngineHost.Reset check what was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Base;
using Character;
using Enums;
using Game.Managers.MainMenu;
using Levels.Helpers;
using Shop.Accessories;
using Shop.Accessories.Adverts;
using Shop.Accessories.Base;
using Shop.Accessories.Bundle;
using Shop.Accessories.UnlockMechanism;
using Shop.IAP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Enums.ProductIAPStrings;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>A product the store hands back after a payment: only tests make one.</summary>
    internal class PaidProduct : Product
    {
        public PaidProduct(string id) : base(id) { }
        /// <summary>
        /// A plain Product, as sent for EverythingIAP further down, is expected to grant nothing;
        /// this receipt is what makes the payment count.
        /// </summary>
        public override string receipt => "paid";
    }

    /// <summary>Jobs 24-26: store and purchases, outfits, advert rewards.</summary>
    public class StoreAndOutfitsTests : EngineTest, IDisposable
    {
        /// <summary>The catalogue outlives the engine's reset: leave the screens as a scene change does, so it drops them.</summary>
        void IDisposable.Dispose()
        {
            EngineHost.RegisterScene("End", () => { });
            EngineHost.LoadScene("End");
            Dispose();
        }

        private const OutfitTypeEnum Head = OutfitTypeEnum.Head, Body = OutfitTypeEnum.Body,
            Arms = OutfitTypeEnum.Arms, Shoes = OutfitTypeEnum.Shoes;

        // ---------- placeholder prefabs and scenes ----------

        /// <summary>Sets each empty inspector reference to a new child holding what the field asks for.</summary>
        private static T Fill<T>(T c, bool deep = false) where T : Component
        {
            // Only public instance fields are set. A field holding a live object is left alone,
            // and Unity's != null treats a destroyed one as empty.
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) is Object o && o != null) continue;
                // A GameObject field gets a child of the same name. A component field gets a child
                // holding that component, filled in turn. Without deep, only engine types such as
                // Button or Text are built. The nested Fill always runs without deep, so it fills
                // just the engine-type fields of the new component.
                if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && (deep || f.FieldType.Assembly == typeof(Component).Assembly))
                    f.SetValue(c, Fill(Child(c.gameObject, f.Name).AddComponent(f.FieldType)));
            }
            return c;
        }

        private static GameObject PrefabWith<T>(string name) where T : Component => Fill(EngineHost.Prefab(name).AddComponent<T>()).gameObject;

        /// <summary>The outfit button prefab: its button calls its own HandleClick, as set in the inspector.</summary>
        private static GameObject OutfitButtonPrefab()
        {
            // The listener does what the inspector wiring would, so that EngineHost.Click on the
            // button runs HandleClick.
            var button = PrefabWith<OutfitButton>("OutfitButton").GetComponent<OutfitButton>();
            button.ButtonComponent.onClick.AddListener(button.HandleClick);
            return button.gameObject;
        }

        private static GameObject Part(string name, OutfitTypeEnum type)
        {
            var go = EngineHost.Prefab(name);
            var accessory = go.AddComponent<Accessory>();
            accessory._name = name;
            accessory.OutfitTypeLocation = type;
            // Arms and Shoes each get two SubAccessory children. The sub type is the child's
            // index, offset by 2 for Shoes, so the four limbs use values 0 to 3.
            if (type == Arms || type == Shoes)
                for (var i = 0; i < 2; i++)
                    Child(go, name + i).AddComponent<SubAccessory>().OutfitSubType = (OutfitSubTypeEnum)(i + (type == Shoes ? 2 : 0));
            return go;
        }

        private static AccessoryBundle Bundle(string name, BundleTypeEnum type, DLCPackEnum pack = DLCPackEnum.None)
        {
            var bundle = EngineHost.Prefab(name).AddComponent<AccessoryBundle>();
            bundle.Name = name;
            bundle.BundleType = type;
            bundle.DLCPack = pack;
            bundle.HeadAccessory = Part(name + "Hat", Head);
            bundle.BodyAccessory = Part(name + "Suit", Body);
            bundle.ArmsAccessory = Part(name + "Gloves", Arms);
            bundle.LegsAccessory = Part(name + "Boots", Shoes);
            // The bundle is registered under the unlockable accessories location, where the
            // catalogue finds the bundles the tests check; Standalone does the same under the
            // standalone location.
            EngineHost.AddResource(ResourceLocationHelper.GetUnlockableAccessoriesResourceLocation() + name, bundle.gameObject);
            return bundle;
        }

        private static Accessory Standalone(string name) => EngineHost.AddResource(
            ResourceLocationHelper.GetUnlockableStandaloneAccessoriesResourceLocation() + name, Part(name, Head)).GetComponent<Accessory>();

        /// <summary>What a whole bundle puts on a rocket: hat, suit and both limbs of gloves and boots.</summary>
        private static string[] Dress(string b) => new[] { b + "Boots0", b + "Boots1", b + "Gloves0", b + "Gloves1", b + "Hat", b + "Suit" };

        /// <summary>
        /// Only cloned children are read, so the default parts a rocket is built with don't count.
        /// Names lose "(Clone)" and are sorted to compare with Dress.
        /// </summary>
        private static string[] Worn(GameObject rocket) => rocket.GetComponentsInChildren<Transform>()
            .Where(t => t.name.EndsWith("(Clone)")).Select(t => t.name.Replace("(Clone)", "")).OrderBy(n => n).ToArray();

        /// <summary>
        /// FPartOfBundle follows whether a bundle name is given; a standalone config names the
        /// accessory instead.
        /// </summary>
        private static IAccessoryUnlockConfig Config(string bundle, OutfitTypeEnum type, bool equipped = false, string name = null) =>
            new AccessoryUnlockConfigNonMono { FPartOfBundle = bundle != null, FBundleName = bundle, FOutfitType = type, FAccessoryName = name, Equipped = equipped };

        private static void Unlock(params IAccessoryUnlockConfig[] configs) => GlobalControl.Instance.UnlockAccessories(configs.ToList());

        private static GameObject Rocket()
        {
            // Fill supplies the spine's engine references. The default parts are separate
            // children, with two for the arms, so tests can see which ones are hidden.
            var rocket = Fill(new GameObject("Rocket").AddComponent<RocketSpine>()).gameObject;
            var parts = rocket.AddComponent<RocketDefaultParts>();
            parts.HeadParts = new[] { Child(rocket, "Head") };
            parts.BodyParts = new[] { Child(rocket, "Body") };
            parts.ArmParts = new[] { Child(rocket, "LeftArm"), Child(rocket, "RightArm") };
            parts.LegParts = new[] { Child(rocket, "Legs") };
            return rocket;
        }

        /// <summary>The menu scene holding one screen; its loaders read the level from the active scene.</summary>
        private static T MenuScreen<T>(Action<T> setup) where T : Component
        {
            T screen = null;
            EngineHost.RegisterScene(StringLiterals.MainMenuSceneName, () => setup(screen = new GameObject(typeof(T).Name).AddComponent<T>()));
            EngineHost.LoadScene(StringLiterals.MainMenuSceneName);
            // One frame lets the new scene's objects run their start-up before the test reads
            // them.
            Frames(1);
            return screen;
        }

        private static OutfitControlManager Outfits() => MenuScreen<OutfitControlManager>(m =>
        {
            // Three rockets show the outfit, and one OutfitButton prefab serves both the manager
            // and the bundle strip.
            m.OutfitPlayer = Rocket();
            m.PortalPlayer = Rocket();
            m.UnlockPlayer = Rocket();
            m.BundleButtonPrefab = PrefabWith<BundleButtonStrip>("Strip");
            var strip = m.BundleButtonPrefab.GetComponent<BundleButtonStrip>();
            strip.CostumeButtonPrefab = PrefabWith<BundleButton>("BundleButton");
            m.OutfitButton = strip.AccessoryButtonPrefab = OutfitButtonPrefab();
            // Fill runs after the prefabs are set, so it makes only the remaining references. The
            // promotion button then sells the discounted all-costumes product, granted through
            // IAPManager first and BuyAllOutfitPromotion second.
            Fill(m);
            m.PromotionIAPButton.productId = AllCostumesIAPDiscount;
            m.PromotionIAPButton.onPurchaseComplete.AddListener(Child(m.gameObject, "IAP").AddComponent<IAPManager>().SuccessfulTransaction);
            m.PromotionIAPButton.onPurchaseComplete.AddListener(_ => m.BuyAllOutfitPromotion());
            // Fill made the tabs plain GameObjects. Each one gets a Button so the tests can read
            // its interactable state.
            foreach (var tab in new[] { m.AllButtonGO, m.HeadButtonGO, m.BodyButtonGO, m.ArmsButtonGO, m.ShoesButtonGO }) tab.AddComponent<Button>();
        });

        private static AdvertRewardsManager Rewards() => MenuScreen<AdvertRewardsManager>(m =>
        {
            m.OutfitPlayer = Rocket();
            m.PortalPlayer = Rocket();
            m.CharacterPlayer = Rocket();
            m.RewardButtonPrefab = PrefabWith<BundleButton>("RewardButton");
            m.AccessoryButtonPrefab = OutfitButtonPrefab();
            Fill(m);
            // The result panels start hidden, so a test sees them open only through an unlock
            // attempt.
            foreach (var panel in new[] { m.SuccessPanel, m.FailurePanel, m.TokenErrorPanel, m.FusionErrorPanel }) panel.SetActive(false);
        });

        private static BundleButton[] BundleButtons(GameObject panel) => panel.GetComponentsInChildren<BundleButton>();
        private static OutfitButton Button(GameObject panel, string name) => panel.GetComponentsInChildren<OutfitButton>().First(b => b.Name == name);
        private static void Press(OutfitButton button) => EngineHost.Click(button.ButtonComponent);

        // ---------- job 24: store and purchases ----------

        private readonly Dictionary<string, IAPButton> _buy = new Dictionary<string, IAPButton>();
        /// <summary>
        /// _buy maps each product id to the purchase button that the latest Store call built, and
        /// _failed collects, in order, the ids whose purchase failed.
        /// </summary>
        private readonly List<string> _failed = new List<string>();

        /// <summary>The store panel with a purchase button per product, wired to IAPManager and to the store's Disable calls.</summary>
        private StoreManager Store() => MenuScreen<StoreManager>(store =>
        {
            // With deep set, Fill also builds the store's own component types.
            Fill(store, true);
            var iap = Child(store.gameObject, "IAP").AddComponent<IAPManager>();
            // Both all-costumes products turn off the same button. Products missing from this
            // table, such as the fusion cell packs, get no Disable call.
            var disable = new Dictionary<string, UnityAction>
            {
                [DoubleXP] = store.DisableXPButton, [DoubleTokens] = store.DisableTokenButton,
                [Unlimited2NdLives] = store.Disable2ndLifeButton, [EverythingIAP] = store.DisableEverything,
                [AllCostumesIAP] = store.DisableAllAccessoriesButton, [AllCostumesIAPDiscount] = store.DisableAllAccessoriesButton,
                [SciFiDLCPack] = store.DisableSciFiButton, [AdventureDLCPack] = store.DisableAdventureButton,
                [FuntopiaDLCPack] = store.DisableFuntopiaButton, [ThreeDLCPackBundle] = store.DisableSuperBundleButton
            };
            foreach (var id in ProductIAPList)
            {
                var button = _buy[id] = Child(store.gameObject, id).AddComponent<IAPButton>();
                button.productId = id;
                // The grant listener is added before the Disable call, so the Disable call runs
                // after IAPManager has granted the product.
                button.onPurchaseComplete.AddListener(iap.SuccessfulTransaction);
                if (disable.TryGetValue(id, out var call)) button.onPurchaseComplete.AddListener(_ => call());
                button.onPurchaseFailed.AddListener(iap.TransactionFailure);
                button.onPurchaseFailed.AddListener((product, reason) => _failed.Add(product.definition.id));
            }
        });

        /// <summary>
        /// A product counts as off only when its button can't be clicked and its price is hidden.
        /// </summary>
        private static bool Off(IAPButtonDisabler d) => !d.Button.interactable && !d.PriceGO.activeSelf;

        /// <summary>
        /// Fires the button's completion as a store would after a payment, with a product that
        /// carries a receipt.
        /// </summary>
        private void Pay(string id) => _buy[id].onPurchaseComplete.Invoke(new PaidProduct(id));

        /// <summary>One pass through the shuffled level order, sorted.</summary>
        private static string[] LevelOrder(GlobalControl control, int count) => Enumerable.Range(0, count)
            .Select(_ => { control.PrimeNextLevelToLoad(); return control.GetNextLevel(); }).Distinct().OrderBy(n => n).ToArray();

        [Fact]
        public void StoreTabsShowTheirPanelsOwnedItemsAreDisabledAndAnUnpaidPurchaseGrantsNothing()
        {
            var control = StartGame();
            control.XPMultiplier = true;
            control.AddDLCPack(DLCPackEnum.DLC1);
            var store = Store();

            // XPMultiplier and DLC1 are owned before the store opens, so their buttons start off
            // and the SciFi price can't be clicked. The token, Adventure and super-bundle buttons
            // stay on.
            Assert.True(Off(store.XPButtonDisabler));
            Assert.True(Off(store.SciFiButtonDisabler));
            Assert.False(store.SciFiPriceGO.interactable);
            Assert.False(Off(store.TokenButtonDisabler) || Off(store.AdventureButtonDisabler) || Off(store.SuperBundleButtonDisabler));

            var panels = new[] { store.DLCPanel, store.FusionCellPanel, store.MiscButtonPanel1, store.MiscButtonPanel2 };
            var images = new[] { store.AllButtonImage, store.DLCButtonImage, store.FusionCellButtonImage, store.MiscButtonImage };
            // Each tab shows its panels, read in the order DLC, fusion cells, misc 1, misc 2, and
            // lights only its own image. All shows the four panels and lights image 0.
            foreach (var (tab, shown, lit) in new (Action, string, int)[]
                     { (store.DLCPanelClicked, "1000", 1), (store.FusionCellClicked, "0100", 2), (store.MiscButtonClick, "0011", 3), (store.AllButtonClicked, "1111", 0) })
            {
                tab();
                Assert.Equal(shown, string.Concat(panels.Select(p => p.activeSelf ? "1" : "0")));
                Assert.Equal(lit, Array.FindIndex(images, i => i.enabled));
                Assert.Single(images, i => i.enabled);
            }
            // A real click reaches no payment, so the failure handler records DoubleTokens and
            // nothing is granted or turned off.
            EngineHost.Click(_buy[DoubleTokens].GetComponent<Button>());
            Assert.Equal(new[] { DoubleTokens }, _failed);
            Assert.False(control.GetTokenMultiplier);
            Assert.False(Off(store.TokenButtonDisabler));

            // DLC2 alone turns off only Adventure. The super bundle goes off once all three packs
            // are owned.
            control.AddDLCPack(DLCPackEnum.DLC2);
            store.DisableAdventureButton();
            Assert.True(Off(store.AdventureButtonDisabler) && !Off(store.FuntopiaButtonDisabler) && !Off(store.SuperBundleButtonDisabler));
            control.AddDLCPack(DLCPackEnum.DLC3);
            store.DisableFuntopiaButton();
            Assert.True(Off(store.FuntopiaButtonDisabler) && Off(store.SuperBundleButtonDisabler) && !store.FuntopiaPriceGO.interactable);
        }

        [Fact]
        public void PaidPurchasesGrantWhatEachProductSells()
        {
            var control = StartGame();
            var store = Store();
            // There are ten distinct levels without DLC, 13 after SciFi (including DLC1_Neon), and
            // 16 with all three packs, even from 17 draws.
            Assert.Equal(10, LevelOrder(control, 10).Length);

            Pay(FusionCells10);
            Pay(FusionCells25);
            Pay(FusionCells50);
            // The three packs add up to 10 + 25 + 50 = 85 from an empty balance.
            Assert.Equal(85, control.FusionCellBalance);
            Pay(DoubleXP);
            Pay(DoubleTokens);
            Pay(Unlimited2NdLives);
            Pay(AllCostumesIAPDiscount);
            // The discounted all-costumes product unlocks the accessories but doesn't set
            // EverythingUnlocked, and each paid product's button goes off.
            Assert.True(control.XPMultiplier && control.GetTokenMultiplier && control.DisableAds && control.GetAllAccessoriesUnlocked());
            Assert.False(control.EverythingUnlocked);
            Assert.True(new[] { store.XPButtonDisabler, store.TokenButtonDisabler, store.SecondLifeButtonDisabler, store.AllAccessoriesButtonDisabler }.All(Off));

            Pay(SciFiDLCPack);
            var order = LevelOrder(control, 13);
            Assert.Equal(13, order.Length);
            Assert.Contains("DLC1_Neon", order);
            Assert.True(Off(store.SciFiButtonDisabler) && !Off(store.AdventureButtonDisabler));
            Pay(AdventureDLCPack);
            Pay(FuntopiaDLCPack);
            Assert.Equal(new[] { DLCPackEnum.DLC1, DLCPackEnum.DLC2, DLCPackEnum.DLC3 }, control.GetDLCPacks());
            Assert.Equal(16, LevelOrder(control, 17).Length);
            Assert.True(Off(store.FuntopiaButtonDisabler) && Off(store.SuperBundleButtonDisabler));

            // Deleting the save after the reset makes the next launch start from nothing.
            EngineHost.Reset();
            System.IO.File.Delete(SaveFile);
            control = StartGame();
            store = Store();
            // A plain Product, without the paid receipt, leaves everything as it was.
            _buy[EverythingIAP].onPurchaseComplete.Invoke(new Product(EverythingIAP));
            Assert.False(control.EverythingUnlocked || control.XPMultiplier || control.GetAllAccessoriesUnlocked());
            // The three-pack bundle adds all three packs and the same 16 levels. Everything then
            // also sets the multipliers and ad removal and turns off the Everything, XP and
            // super-bundle buttons.
            Pay(ThreeDLCPackBundle);
            Assert.Equal(3, control.GetDLCPacks().Count);
            Assert.Equal(16, LevelOrder(control, 16).Length);
            Pay(AllCostumesIAP);
            Assert.True(control.GetAllAccessoriesUnlocked());
            Pay(EverythingIAP);
            Assert.True(control.EverythingUnlocked && control.XPMultiplier && control.GetTokenMultiplier && control.DisableAds);
            Assert.True(Off(store.EverythingButtonDisabler) && Off(store.XPButtonDisabler) && Off(store.SuperBundleButtonDisabler));
        }

        // ---------- job 25: outfits ----------

        [Fact]
        public void OutfitScreenEquipsAWholeBundleOnTheThreeRocketsAndSavesTheChoice()
        {
            var pirate = Bundle("Pirate", BundleTypeEnum.Normal);
            var cap = Standalone("Cap");
            var control = StartGame();
            // Pirate is unlocked as by an advert, and Cap is owned and equipped.
            // AllAccessories.Instance.Reset makes the catalogue read this state again when the
            // screen loads.
            control.AddAdvertUnlockedBundle(pirate, false);
            control.UnlockedStandaloneAccessories.Add("Cap");
            control.EquipAccessory(cap, true);
            AllAccessories.Instance.Reset();

            var m = Outfits();
            var rockets = new[] { m.OutfitPlayer, m.PortalPlayer, m.UnlockPlayer };
            // All three rockets show the equipped Cap. The strip holds a button per bundle part,
            // and the accessories panel, counting hidden buttons, lists Cap and Pirate's four
            // parts.
            Assert.All(rockets, r => Assert.Equal(new[] { "Cap" }, Worn(r)));
            var strip = m.CostumePanel.GetComponentInChildren<BundleButtonStrip>();
            Assert.Equal(4, strip.OutfitButtons.Count);
            Assert.Equal(new[] { "Cap", "PirateBoots", "PirateGloves", "PirateHat", "PirateSuit" },
                m.AllAccessoriesPanel.GetComponentsInChildren<OutfitButton>(true).Select(b => b.Name).OrderBy(n => n));

            // Pressing the equipped Cap takes it off: no clones are worn, the default head shows
            // again, and nothing stays equipped.
            Press(Button(m.gameObject, "Cap"));
            Frames(1);
            Assert.All(rockets, r => Assert.Empty(Worn(r)));
            Assert.True(m.OutfitPlayer.GetComponent<RocketDefaultParts>().HeadParts[0].activeSelf);
            Assert.Empty(control.EquippedAccessories);

            var bundleButton = strip.GetComponentInChildren<BundleButton>();
            // The bundle button puts on all four parts, with both limbs of gloves and boots, on
            // every rocket and hides the default head.
            EngineHost.Click(bundleButton.ButtonComponent);
            Frames(1);
            Assert.All(rockets, r => Assert.Equal(Dress("Pirate"), Worn(r)));
            Assert.False(m.OutfitPlayer.GetComponent<RocketDefaultParts>().HeadParts[0].activeSelf);
            Assert.True(bundleButton.Equipped && bundleButton.EquippedImage.activeSelf);

            EngineHost.Reset();
            // The choice is saved, so the next launch has the four Pirate parts equipped.
            Assert.Equal(new[] { "PirateBoots", "PirateGloves", "PirateHat", "PirateSuit" }, StartGame().EquippedAccessories.Values.OrderBy(n => n));
        }

        [Fact]
        public void CatalogueSortsBundlesAndAccessoriesByTypeOwnershipAndSave()
        {
            // There are bundles of each type, an Elf bundle whose hat and suit are day 3 rewards,
            // a Crown given at rank 5, and an Antenna that belongs to DLC1.
            Bundle("Pirate", BundleTypeEnum.Normal);
            foreach (var name in new[] { "Robot", "Ninja" }) Bundle(name, BundleTypeEnum.Advert);
            foreach (var name in new[] { "Knight", "Wizard", "Viking" }) Bundle(name, BundleTypeEnum.Tokens);
            Bundle("Alien", BundleTypeEnum.DLC, DLCPackEnum.DLC1);
            Bundle("Mummy", BundleTypeEnum.DLC, DLCPackEnum.DLC2);
            var daily = Bundle("Elf", BundleTypeEnum.Tokens);
            daily.gameObject.AddComponent<DailyBonusUnlock>();
            foreach (var part in new[] { daily.HeadAccessory, daily.BodyAccessory })
            {
                part.AddComponent<DailyBonusUnlock>().Day = 3;
                part.AddComponent<AccessoryUnlockConfig>();
            }
            var crown = Standalone("Crown");
            crown.gameObject.AddComponent<RankUnlock>().RankToUnlock = 5;
            crown.gameObject.AddComponent<AccessoryUnlockConfig>();
            var cap = Standalone("Cap");
            Standalone("Tophat");
            var antenna = Standalone("Antenna");
            antenna.DLCAccessory = true;
            antenna.DLCPack = DLCPackEnum.DLC1;
            var control = StartGame();
            // Owned: Ninja by advert, one Wizard part, every Viking part, the DLC1 pack, and Cap,
            // which is also equipped.
            control.AddAdvertUnlockedBundle(AllAccessories.Instance.AdvertBundles.Single(b => b.Name == "Ninja"), false);
            control.AddInGameUnlockedBundlePart("Wizard", Head, false);
            foreach (var type in new[] { Head, Body, Arms, Shoes }) control.AddInGameUnlockedBundlePart("Viking", type, false);
            control.AddDLCPack(DLCPackEnum.DLC1);
            Unlock(Config(null, Head, name: "Cap"));
            control.EquipAccessory(cap, true);
            AllAccessories.Instance.Reset();

            string Names(IEnumerable<Object> items) => string.Join(",", items.Select(i => (i as Accessory)?.Name ?? ((AccessoryBundle)i).Name));
            var all = AllAccessories.Instance;
            // BundlesList takes the Normal bundle, the bundles with any owned part and the DLC
            // bundles of owned packs, so Mummy from DLC2 is absent. The partly owned Wizard stays
            // in TokenBundles as well, while the fully owned Viking leaves it.
            Assert.Equal("Pirate,Ninja,Wizard,Viking,Alien", Names(all.BundlesList));
            Assert.Equal("Robot", Names(all.AdvertBundles));
            Assert.Equal("Knight,Wizard,Elf", Names(all.TokenBundles));
            Assert.Equal("Crown,Tophat", Names(all.LockedStandaloneAccessories));
            // Antenna counts as unlocked because its DLC1 pack is owned.
            Assert.Equal("Cap,Antenna", Names(all.UnlockedStandaloneAccessories));
            Assert.Equal("PirateHat,NinjaHat,WizardHat,VikingHat,AlienHat,Crown,Cap,Tophat,Antenna", Names(all.OutfitAccessories.Where(a => a.OutfitType == Head)));
            // PirateHat is listed among the head accessories but isn't unlocked.
            Assert.Equal("NinjaHat,WizardHat,VikingHat,AlienHat,Cap", Names(all.OutfitAccessories.Where(a => a.Unlocked && a.OutfitType == Head)));
            Assert.True(cap.Equipped);
            // Day 3 holds the Elf hat and suit, and rank 5 holds only the Crown's config.
            Assert.Equal(2, all.DailyBonusAccessories[3].Count);
            Assert.Same(crown.GetComponent<AccessoryUnlockConfig>(), Assert.Single(all.RankBonusAccessories[5]));

            Unlock(Config(null, Head, name: "Tophat"));
            // Unlocking Tophat by config takes it off the locked list.
            Assert.Equal("Crown", Names(AllAccessories.Instance.LockedStandaloneAccessories));

            // After UnlockAllAccessories and a rebuild, every bundle except DLC2's Mummy is in
            // BundlesList, and the advert, token, locked and rank lists are empty.
            control.UnlockAllAccessories();
            AllAccessories.Instance.Reset();
            all = AllAccessories.Instance;
            Assert.Equal("Pirate,Robot,Ninja,Knight,Wizard,Viking,Alien,Elf", Names(all.BundlesList));
            Assert.Empty(all.AdvertBundles);
            Assert.Empty(all.TokenBundles);
            Assert.Empty(all.LockedStandaloneAccessories);
            Assert.Empty(all.RankBonusAccessories);
        }

        [Fact]
        public void OutfitScreenFollowsUnlocksTabsAndUnseenCounts()
        {
            Bundle("Pirate", BundleTypeEnum.Normal);
            Bundle("Knight", BundleTypeEnum.Tokens);
            Bundle("Wizard", BundleTypeEnum.Tokens);
            var control = StartGame();
            control.AddInGameUnlockedBundlePart("Knight", Head, false);
            AllAccessories.Instance.Reset();
            var m = Outfits();

            // Knight has only its hat, so its icon is faded to 0.2 alpha. The one unseen item
            // counts on the head tab, the All tab and the main menu's character button, but not on
            // the body tab.
            var knight = BundleButtons(m.CostumePanel).Single(b => b.Item.Name == "Knight");
            Assert.Equal(0.2f, knight.CostumeIcon.color.a);
            Assert.Equal(new[] { "1", "1", "1" }, new[] { m.HeadButtonNotificationText, m.AllButtonNotificationText, m.MmCharacterNotificationText }.Select(t => t.text));
            Assert.False(m.BodyButtonNotification.activeSelf);

            m.HeadOutfitsClicked();
            // The head tab switches to the accessories panel, lights its own image and can't be
            // clicked while chosen. It lists the head parts KnightHat and PirateHat.
            Assert.True(m.AllAccessoriesParentPanel.activeSelf && !m.CostumePanel.activeSelf && m.HeadButtonImage.enabled && !m.AllButtonImage.enabled);
            Assert.False(m.HeadButtonGO.GetComponent<Button>().interactable);
            var shown = m.AllAccessoriesPanel.GetComponentsInChildren<OutfitButton>().Select(b => b.Name).OrderBy(n => n);
            Assert.Equal(new[] { "KnightHat", "PirateHat" }, shown);
            m.AllOutfitsCLicked();
            Assert.True(m.CostumePanel.activeSelf && !m.AllAccessoriesParentPanel.activeSelf && m.AllButtonImage.enabled);

            // Pressing the unseen hat clears every count and dresses the portal rocket.
            Press(knight.BundleButtonStrip.OutfitButtons[Head]);
            Frames(1);
            Assert.False(m.HeadButtonNotification.activeSelf || m.MmCharacterButtonNotification.activeSelf || m.AllButtonNotification.activeSelf);
            Assert.Equal(new[] { "KnightHat" }, Worn(m.PortalPlayer));

            // Unlocking the other Knight parts as equipped gives the icon full alpha, marks the
            // bundle equipped and dresses the rocket fully. Clicking the bundle button then takes
            // everything off.
            Unlock(new[] { Body, Arms, Shoes }.Select(t => Config("Knight", t, true)).ToArray());
            Frames(1);
            Assert.Equal(1f, knight.CostumeIcon.color.a);
            Assert.True(knight.Equipped);
            Assert.Equal(Dress("Knight"), Worn(m.OutfitPlayer));
            EngineHost.Click(knight.ButtonComponent);
            Frames(1);
            Assert.Empty(Worn(m.OutfitPlayer));

            // A newly unlocked bundle moves to the front, and its head part adds one to the head
            // count.
            Unlock(Config("Wizard", Head));
            Assert.Equal("Wizard", BundleButtons(m.CostumePanel)[0].Item.Name);
            Assert.Equal("1", m.HeadButtonNotificationText.text);

            // An equipped unlock while the screen is open updates that part's button and the
            // unlock rocket.
            Unlock(Config("Pirate", Head, true));
            Frames(1);
            Assert.True(BundleButtons(m.CostumePanel).Single(b => b.Item.Name == "Pirate").BundleButtonStrip.OutfitButtons[Head].Unlocked);
            Assert.Contains("PirateHat", Worn(m.UnlockPlayer));
        }

        [Fact]
        public void OutfitScreenSpinsRandomisesAndRebuildsAfterThePromotion()
        {
            var pirate = Bundle("Pirate", BundleTypeEnum.Normal);
            Bundle("Ghost", BundleTypeEnum.Normal);
            Bundle("Knight", BundleTypeEnum.Tokens);
            Standalone("Cap");
            var control = StartGame();
            control.AddAdvertUnlockedBundle(pirate, false);
            AllAccessories.Instance.Reset();
            var m = Outfits();

            // Five frames held left turn the rocket to 5 degrees, and the five frames after
            // release add nothing. Two frames held right take 2 back.
            m.SpintCharacterLeftDown();
            Frames(5);
            m.SpintCharacterLeftUp();
            Frames(5);
            Assert.Equal(5f, m.OutfitPlayer.transform.rotation.eulerAngles.y, 3);
            m.SpinCharacterRightDown();
            Frames(2);
            m.SpinCharacterRightUp();
            Assert.Equal(3f, m.OutfitPlayer.transform.rotation.eulerAngles.y, 3);
            m.ResetCharacterToFront();
            Assert.Equal(new Quaternion(0, 200, 0, -0.2f), m.OutfitPlayer.transform.rotation);

            // With Pirate as the only owned bundle, randomising dresses the rocket in it and
            // equips four parts.
            m.RandomiseOutfit();
            Frames(1);
            Assert.Equal(Dress("Pirate"), Worn(m.OutfitPlayer));
            Assert.Equal(4, control.EquippedAccessories.Count);

            var promotion = m.PromotionIAPButton;
            // Clicking the promotion's IAP button without a payment leaves the panel open, and two
            // bundle buttons show before buying.
            m.OpenPromotionPanel();
            EngineHost.Click(promotion.GetComponent<Button>());
            Frames(1);
            Assert.True(m.PromotionPanel.activeSelf);
            Assert.Equal(2, BundleButtons(m.CostumePanel).Length);

            // The paid promotion closes the panel, hides its button, disables the IAP button and
            // rebuilds the screen. All three bundles are at full alpha and Cap is unlocked, while
            // the Pirate outfit and its four equipped parts are kept.
            promotion.onPurchaseComplete.Invoke(new PaidProduct(promotion.productId));
            Frames(1);
            Assert.False(m.PromotionPanel.activeSelf || m.PromotionButton.activeSelf || promotion.enabled);
            Assert.Equal(new[] { 1f, 1f, 1f }, BundleButtons(m.CostumePanel).Select(b => b.CostumeIcon.color.a));
            Assert.True(Button(m.AllAccessoriesPanel, "Cap").Unlocked);
            Assert.Equal(Dress("Pirate"), Worn(m.OutfitPlayer));
            Assert.Equal(4, control.EquippedAccessories.Count);
            // Unlocks after the rebuild still reach the outfit rocket.
            Unlock(Config("Knight", Head, true));
            Frames(1);
            Assert.Contains("KnightHat", Worn(m.OutfitPlayer));
        }

        [Fact]
        public void OutfitScreenOpenedAfterBuyingAllCostumesEquipsAWholeBundle()
        {
            Bundle("Ghost", BundleTypeEnum.Normal);
            // Everything is unlocked before the screen opens, and the first bundle button still
            // equips the whole bundle.
            StartGame().UnlockAllAccessories();
            var ghost = BundleButtons(Outfits().CostumePanel)[0];
            EngineHost.Click(ghost.ButtonComponent);
            Frames(1);
            Assert.True(ghost.Equipped);
        }

        [Fact]
        public void TakingOffAnAccessoryThatHidABodyPartShowsItAgainAndPuttingItOnSounds()
        {
            var cap = Standalone("Cap");
            // DisableBody makes the Cap hide the rocket's default body while it's worn. The
            // EquippingSound clip set below plays through the rocket's AudioSource when the Cap
            // goes on.
            cap.DisableBody = true;
            StartGame().UnlockedStandaloneAccessories.Add("Cap");
            AllAccessories.Instance.Reset();
            var m = Outfits();
            m.OutfitPlayer.GetComponent<Levels.Characters.OutfitLoader>().EquippingSound = new AudioClip("Click", 1);
            var body = m.OutfitPlayer.GetComponent<RocketDefaultParts>().BodyParts[0];
            Press(Button(m.gameObject, "Cap"));
            Frames(1);
            Assert.False(body.activeSelf);
            Assert.True(m.OutfitPlayer.GetComponent<AudioSource>().isPlaying);
            Press(Button(m.gameObject, "Cap"));
            Frames(1);
            Assert.True(body.activeSelf);
        }

        // ---------- job 26: advert rewards ----------

        [Fact]
        public void RewardsScreenUnlocksAnAdvertBundleByAdvertAndDressesTheRockets()
        {
            // The Robot hat is also a rank 2 reward, and the advert unlock is expected to leave it
            // in the rank list.
            var hat = Bundle("Robot", BundleTypeEnum.Advert).HeadAccessory;
            hat.AddComponent<RankUnlock>().RankToUnlock = 2;
            hat.AddComponent<AccessoryUnlockConfig>();
            Bundle("Knight", BundleTypeEnum.Tokens);
            Standalone("Cap");
            var control = StartGame();
            control.AddInGameUnlockedBundlePart("Knight", Head, false);
            AllAccessories.Instance.Reset();
            var m = Rewards();

            // Robot is the only reward bundle. The token panel offers Cap and the Knight parts not
            // yet owned.
            var robot = Assert.Single(BundleButtons(m.RewardsPanel));
            Assert.Equal(new[] { "KnightSuit", "KnightGloves", "KnightBoots", "Cap" },
                m.TokenRewardAccPanel.GetComponentsInChildren<OutfitButton>().Select(b => b.Name));
            // Choosing the bundle opens the advert panel and tries the bundle on the outfit rocket
            // only.
            EngineHost.Click(robot.ButtonComponent);
            Assert.True(m.AdvertUnlockPanel.activeSelf && !m.TokenUnlockPanel.activeSelf);
            Frames(1);
            Assert.Equal(Dress("Robot"), Worn(m.OutfitPlayer));
            Assert.Empty(Worn(m.CharacterPlayer));

            // The advert unlock shows success, hides the bundle's button and logs the analytics
            // event with the bundle name.
            m.AdvertUnlockClick();
            Assert.True(m.SuccessPanel.activeSelf && !m.FailurePanel.activeSelf && !robot.gameObject.activeSelf);
            Assert.Contains("Analytics BundleUnlocked {BundleName=Robot}", EngineHost.Log);
            // Confirming closes the success panel and dresses all three rockets, and a second
            // advert click shows no success.
            m.UnlockAccessoryEvent(true);
            Frames(1);
            Assert.False(m.SuccessPanel.activeSelf);
            Assert.All(new[] { m.OutfitPlayer, m.PortalPlayer, m.CharacterPlayer }, r => Assert.Equal(Dress("Robot"), Worn(r)));
            Assert.Single(AllAccessories.Instance.RankBonusAccessories[2]);
            m.AdvertUnlockClick();
            Assert.False(m.SuccessPanel.activeSelf);

            EngineHost.Reset();
            control = StartGame();
            // The unlock and Robot's hat on the head slot are both saved.
            Assert.True(control.UnlockedBundles["Robot"].BundleFullyUnlocked());
            Assert.Equal("RobotHat", control.EquippedAccessories[Head]);
        }

        [Fact]
        public void AnAdvertUnlocksABundleThatHasAPartWonInALevel()
        {
            var robot = Bundle("Robot", BundleTypeEnum.Advert);
            var control = StartGame();
            // A part already won in a level doesn't stop the advert from unlocking the whole
            // bundle.
            control.AddInGameUnlockedBundlePart("Robot", Head, false);
            control.AddAdvertUnlockedBundle(robot, false);
            EngineHost.Reset();
            Assert.True(StartGame().UnlockedBundles["Robot"].BundleFullyUnlocked());
        }

        [Fact]
        public void RewardsUnlockForTokensOrFusionCellsAndReportWhatIsShort()
        {
            Bundle("Robot", BundleTypeEnum.Advert);
            Bundle("Knight", BundleTypeEnum.Tokens);
            Standalone("Cap");
            var control = StartGame();
            control.TokenBalance = 100;
            control.FusionCellBalance = 1;
            // With adverts unsupported, the advert unlock fails.
            Advertisement.isSupported = false;
            var m = Rewards();
            Assert.Equal(new[] { "100", "1" }, new[] { m.TokensBalanceText.text, m.FusionCellsBalanceText.text });

            var robot = BundleButtons(m.RewardsPanel)[0];
            EngineHost.Click(robot.ButtonComponent);
            m.AdvertUnlockClick();
            Assert.True(m.FailurePanel.activeSelf && !m.SuccessPanel.activeSelf);
            // Asking for 5 fusion cells against a balance of 1 shows the error and takes nothing.
            m.FusionCellUnlockAdvert(5);
            Assert.True(m.FusionErrorPanel.activeSelf);
            Assert.Equal(1, control.FusionCellBalance);
            m.CloseFusionCellErrorPanel();

            Press(Button(m.TokenRewardAccPanel, "Cap"));
            Assert.True(m.TokenUnlockPanel.activeSelf && !m.AdvertUnlockPanel.activeSelf);
            Assert.DoesNotContain(AllAccessories.Instance.OutfitAccessories, a => a.Equipped);
            // Cap at 350 against 100 tokens is 250 short, shown as X1. At 351 it is 251 short,
            // shown as X2.
            m.TokenUnlock(350);
            Assert.True(m.TokenErrorPanel.activeSelf);
            Assert.Equal("Buy the missing 250 tokens.", m.TokenShortText.text);
            Assert.Equal("X1", m.TokenShortButtonText.text);
            m.TokenUnlock(351);
            Assert.Equal("X2", m.TokenShortButtonText.text);
            // Buying the shortfall costs the X count in fusion cells. With one cell for X2 the
            // fusion error shows and the tokens stay at 100.
            m.BuyTokensButtonClicked();
            Assert.True(m.FusionErrorPanel.activeSelf && !m.TokenErrorPanel.activeSelf && !m.SuccessPanel.activeSelf);
            Assert.Equal(100, control.TokenBalance);

            control.FusionCellBalance = 2;
            Assert.Equal("2", m.FusionCellsBalanceText.text);
            m.TokenUnlock(351);
            m.BuyTokensButtonClicked();
            Assert.True(m.SuccessPanel.activeSelf);
            // Two cells cover the shortfall, and 100 + 2 × 250 − 351 leaves 249 tokens and no
            // cells.
            Assert.Equal(new[] { "249", "0" }, new[] { m.TokensBalanceText.text, m.FusionCellsBalanceText.text });
            m.CloseSuccessPanel();
            Assert.Contains("Cap", control.UnlockedStandaloneAccessories);
            // Cap is unlocked but not equipped, and a further TokenUnlock(100) leaves the balance
            // at 249.
            Assert.Empty(control.EquippedAccessories);
            m.TokenUnlock(100);
            Assert.Equal(249, control.TokenBalance);

            control.FusionCellBalance = 8;
            Press(Button(m.TokenRewardAccPanel, "KnightHat"));
            // Three of the 8 cells unlock the Knight hat, which the character rocket then wears.
            // The Robot takes the other 5, leaving 0, and the head slot keeps KnightHat.
            m.FusionCellUnlockToken(3);
            m.UnlockAccessoryEvent(true);
            Frames(1);
            Assert.True(control.UnlockedBundles["Knight"].HeadAccessoryUnlocked);
            Assert.Equal(new[] { "KnightHat" }, Worn(m.CharacterPlayer));

            EngineHost.Click(robot.ButtonComponent);
            m.FusionCellUnlockAdvert(5);
            m.CloseSuccessPanel();
            Assert.Equal(0, control.FusionCellBalance);
            Assert.True(control.UnlockedBundles["Robot"].BundleFullyUnlocked());
            Assert.Equal("KnightHat", control.EquippedAccessories[Head]);
        }
    }
}
