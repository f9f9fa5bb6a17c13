/*
 * Controls the main-menu store. Tab buttons switch which product panels are visible, and pack
 * buttons open and close detail panels. Purchase buttons for items already owned are disabled from
 * ownership flags read from GlobalControl. Awake builds the tab lists and runs SetupView, so
 * GlobalControl.Instance must exist by then. The DLC disable methods all re-run the same ownership
 * check rather than disabling a single button.
 */
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Shop.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Managers.MainMenu
{
    public class StoreManager : MonoBehaviour
    {
        public Image AllButtonImage;
        public Image DLCButtonImage;
        public Image FusionCellButtonImage;
        public Image MiscButtonImage;

        public GameObject DLCPanel;
        public GameObject FusionCellPanel;
        public GameObject MiscButtonPanel1;
        public GameObject MiscButtonPanel2;

        public GameObject SciFiPanel;
        public GameObject AdventurePanel;
        public GameObject FuntopiaPanel;

        public Button SciFiPriceGO;
        public Button AdventurePriceGO;
        public Button FuntopiaPriceGO;

        public IAPButtonDisabler XPButtonDisabler;
        public IAPButtonDisabler TokenButtonDisabler;
        public IAPButtonDisabler SecondLifeButtonDisabler;
        public IAPButtonDisabler AllAccessoriesButtonDisabler;
        public IAPButtonDisabler EverythingButtonDisabler;
        public IAPButtonDisabler SciFiButtonDisabler;
        public IAPButtonDisabler AdventureButtonDisabler;
        public IAPButtonDisabler FuntopiaButtonDisabler;
        public IAPButtonDisabler SuperBundleButtonDisabler;

        /// <summary>
        /// The four tab content panels, which ResetPanels hides before a tab shows its own.
        /// </summary>
        private List<GameObject> _panels;
        /// <summary>
        /// Highlight images for the four tab buttons, cleared together with the panels.
        /// </summary>
        private List<Image> _buttonsImages;
        void Awake()
        {
            _panels = new List<GameObject>() { DLCPanel, FusionCellPanel, MiscButtonPanel1, MiscButtonPanel2 };
            _buttonsImages = new List<Image>() { AllButtonImage, DLCButtonImage, FusionCellButtonImage, MiscButtonImage };
            SetupView();
        }

        /// <summary>
        /// SetupView only disables buttons, so calling it again just re-applies the current flags.
        /// </summary>
        void SetupView()
        {
            if (GlobalControl.Instance.XPMultiplier)
            {
                DisableXPButton();
            }
            if (GlobalControl.Instance.GetTokenMultiplier)
            {
                DisableTokenButton();
            }
            if (GlobalControl.Instance.DisableAds)
            {
                Disable2ndLifeButton();
            }
            if (GlobalControl.Instance.GetAllAccessoriesUnlocked())
            {
                DisableAllAccessoriesButton();
            }
            if (GlobalControl.Instance.EverythingUnlocked)
            {
                DisableEverythingButton();
            }

            DisableDLCButtons();
        }

        /// <summary>
        /// Re-applies every ownership check from the current GlobalControl state.
        /// </summary>
        public void DisableEverything()
        {
            SetupView();
        }
        private void DisableDLCButtons()
        {
            var dlc = GlobalControl.Instance.GetDLCPacks();
            // Owning all three packs also disables the super bundle. With fewer, only the owned
            // packs' buy and price buttons are disabled and the bundle stays available; owning
            // DLC1 and DLC3, for example, disables only the Sci-Fi and Funtopia buttons.
            if (dlc.Count() == 3)
            {
                SuperBundleButtonDisabler.DisableButton();
                SciFiButtonDisabler.DisableButton();
                SciFiPriceGO.interactable = false;

                AdventureButtonDisabler.DisableButton();
                AdventurePriceGO.interactable = false;

                FuntopiaButtonDisabler.DisableButton();
                FuntopiaPriceGO.interactable = false;
                return;
            }
            
            foreach (var dlcpack in dlc)
            {
                switch (dlcpack)
                {
                    case DLCPackEnum.DLC1:
                        SciFiButtonDisabler.DisableButton();
                        SciFiPriceGO.interactable = false;
                        break;
                    case DLCPackEnum.DLC2:
                        AdventureButtonDisabler.DisableButton();
                        AdventurePriceGO.interactable = false;
                        break;
                    case DLCPackEnum.DLC3:
                        FuntopiaButtonDisabler.DisableButton();
                        FuntopiaPriceGO.interactable = false;
                        break;
                }
            }
        }
        public void DisableEverythingButton()
        {
            EverythingButtonDisabler.DisableButton();
        }
        /// <summary>
        /// All four DLC-related disable methods re-read ownership, so buying a pack that completes
        /// the set also disables the bundle.
        /// </summary>
        public void DisableFuntopiaButton()
        {
            DisableDLCButtons();
        }

        public void DisableAdventureButton()
        {
            DisableDLCButtons();
        }

        public void DisableSciFiButton()
        {
            DisableDLCButtons();
        }

        public void DisableSuperBundleButton()
        {
            DisableDLCButtons();
        }

        public void DisableAllAccessoriesButton()
        {
            AllAccessoriesButtonDisabler.DisableButton();
        }

        public void Disable2ndLifeButton()
        {
            SecondLifeButtonDisabler.DisableButton();
        }

        public void DisableTokenButton()
        {
            TokenButtonDisabler.DisableButton();
        }

        public void DisableXPButton()
        {
            XPButtonDisabler.DisableButton();
        }
        /// <summary>
        /// Only the four tab panels and highlights are reset; the pack detail panels opened below
        /// keep their state.
        /// </summary>
        private void ResetPanels()
        {
            foreach (var panel in _panels)
            {
                panel.SetActive(false);
            }

            foreach (var buttonImage in _buttonsImages)
            {
                buttonImage.enabled = false;
            }
        }
        /// <summary>
        /// The All tab shows every content panel at once and highlights only its own button.
        /// </summary>
        public void AllButtonClicked()
        {
            ResetPanels();
            DLCPanel.SetActive(true);
            FusionCellPanel.SetActive(true);
            MiscButtonPanel1.SetActive(true);
            MiscButtonPanel2.SetActive(true);

            AllButtonImage.enabled = true;
        }

        public void DLCPanelClicked()
        {
            ResetPanels();
            DLCPanel.SetActive(true);
            DLCButtonImage.enabled = true;
        }

        public void FusionCellClicked()
        {
            ResetPanels();
            FusionCellPanel.SetActive(true);
            FusionCellButtonImage.enabled = true;
        }

        /// <summary>
        /// The misc tab spans two panels, so both are shown together.
        /// </summary>
        public void MiscButtonClick()
        {
            ResetPanels();
            MiscButtonPanel1.SetActive(true);
            MiscButtonPanel2.SetActive(true);
            MiscButtonImage.enabled = true;
        }

        /// <summary>
        /// Pack detail panels open and close independently of the tabs.
        /// </summary>
        public void SciFiDLCPackClicked()
        {
            SciFiPanel.SetActive(true);
        }

        public void SciFiPanelCloseClicked()
        {
            SciFiPanel.SetActive(false);
        }

        public void AdventPackClicked()
        {
            AdventurePanel.SetActive(true);
        }
        public void AdventPackCloseClicked()
        {
            AdventurePanel.SetActive(false);
        }
        public void FuntopiaPackClicked()
        {
            FuntopiaPanel.SetActive(true);
        }
        public void FuntopiaPackCloseClicked()
        {
            FuntopiaPanel.SetActive(false);
        }
    
    }
}
