/*
 * Runs the main menu: an optional tap-to-start screen, live token, fusion cell and rank readouts,
 * an editor-only level picker, and panels that open either directly or after a camera path
 * arrives. Start skips the waiting screen when GlobalControl reports that a level has already been
 * played, then fills the readouts once. After that, the balance labels follow GlobalControl
 * through its update events until the menu is destroyed. Leaving the waiting screen also opens the limited-time offer, but
 * only while a flag on GlobalControl is unset.
 */
using System;
using System.IO;
using Base;
using Game.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

namespace Game.Managers
{
    public class MainMenuManagerV3 : MonoBehaviour
    {
        public GameObject WaitingScreenPanel;
        public GameObject TapToStartText;
        public GameObject MainMenuPanel;
        public GameObject RankProgressionBar;
        public GameObject SettingsPanel;
        public GameObject StatsPanel;
        public GameObject CommunityPanel;
        public GameObject CharacterPanel;
        public GameObject UnlockablesPanel;
        public GameObject StorePanel;
        public GameObject RankPanel;
        public GameObject LimitedBonusOfferPanel;

        public CPC_CameraPath OpenOutfits;
        public CPC_CameraPath CloseOutfits;
        public CPC_CameraPath OpenUnlockPanel;
        public CPC_CameraPath CloseUnlockPanel;
        public CPC_CameraPath MoveToOutfitFromUnlock;

        public GameObject LevelSelectPanel;
        public GameObject LevelSelectParent;
        public GameObject LevelSelectButtonPrefab;
        public GameObject LevelSelectButton;

        public Text TokenBalancetext;

        public Text FusionCellText;
        public Text RankNumberText;


        /// <summary>
        /// True while the tap-to-start screen is up; Update watches for input and pulses the prompt
        /// only while it is set.
        /// </summary>
        private bool _waitingScreenActive;

        void Start()
        {
            if (GlobalControl.Instance.PlayedALevel)
            {
                DeactivateWaitingScreen();
            }
            else
            {
                _waitingScreenActive = true;
            }

            // Runs whether or not the waiting screen shows, so the readouts are ready behind it.
            SetupScreen();
        }

        private void SetupScreen()
        {
            SetTokenValue();
            SetConsumableValue();
            SetRank();
            SetLevelSelect();
        }

       

        private void CheckLimitedBonusOffer()
        {
            // The flag is set before the panel opens, so later calls return early even if the
            // player closes the offer straight away.
            if (GlobalControl.Instance.UserSeenLimitedTimeOffer) return;
            GlobalControl.Instance.UserSeenLimitedTimeOffer = true;
            LimitedOfferOpenClick();
        }
        
        private void SetLevelSelect()
        {
            // Level buttons are built only in the editor; in player builds the level select button
            // is hidden. Each button is labelled with a scene file name without extension, which
            // LoadLevel later passes to SceneManager.LoadScene.
            if (Application.isEditor)
            {
                for (int i = 0; i < SceneManager.sceneCountInBuildSettings ; i++)
                {
                    string sceneName = Path.GetFileNameWithoutExtension (SceneUtility.GetScenePathByBuildIndex (i));
                    var goLevelButton = Instantiate(LevelSelectButtonPrefab, LevelSelectParent.transform);
                    goLevelButton.GetComponentInChildren<Text>().text = sceneName;
                }

                LevelSelectButton.SetActive(true);
            }
            else
            {
                LevelSelectButton.SetActive(false);
            }
        }

        private void SetRank()
        {
            var rank = GlobalControl.Instance.CurrentPlayerState.PlayerXP.CurrentLevel;
            // N0 formats with group separators and no decimals, so rank 1234 shows as 1,234 in an
            // English culture.
            this.RankNumberText.text = rank.ToString("N0");
            var percentageRank = GlobalControl.Instance.CurrentPlayerState.PlayerXP
                .CalculatePercentageThroughCurrentLevel();

            // Anchors are fractions of the parent, so moving the bar's right anchor to the
            // fraction through the rank stretches it to that share; 0.4 fills 40 percent.
            RankProgressionBar.GetComponent<RectTransform>().anchorMax =
                new Vector2(percentageRank, 1);
        }

        private void SetConsumableValue()
        {
            FusionCellText.text = GlobalControl.Instance.FusionCellBalance.ToString();
            // The handler checks IsDestroyed, so an update that arrives after the label is gone
            // does not write to it.
            GlobalControl.Instance.FusionCellBalanceUpdated += PlayerDataOnFusionCellBalanceUpdated;
        }

        private void PlayerDataOnFusionCellBalanceUpdated(object sender, EventArgs eventArgs)
        {
            if (!FusionCellText.IsDestroyed())
            {
                FusionCellText.text = GlobalControl.Instance.FusionCellBalance.ToString();
            }
        }

        private void SetTokenValue() 
        {
            var tokenBalance = GlobalControl.Instance.TokenBalance;
            // Same pattern as the fusion cell label: read once now, then refresh on each balance
            // event.
            GlobalControl.Instance.TokensBalanceUpdated += PlayerDataOnTokensBalanceUpdated;

            TokenBalancetext.text = tokenBalance.ToString("N0");
        }

        private void PlayerDataOnTokensBalanceUpdated(object sender, EventArgs eventArgs)
        {
            if (!TokenBalancetext.IsDestroyed())
            {
                TokenBalancetext.text = GlobalControl.Instance.TokenBalance.ToString("N0");
            }
        }

        private void OnDestroy()
        {
            GlobalControl.Instance.TokensBalanceUpdated -= PlayerDataOnTokensBalanceUpdated;
            GlobalControl.Instance.FusionCellBalanceUpdated -= PlayerDataOnFusionCellBalanceUpdated;
        }

        /// <summary>
        /// Shared by Start and the first tap: hides the waiting screen, shows the main menu, then
        /// may open the limited-time offer on top.
        /// </summary>
        private void DeactivateWaitingScreen()
        {
            WaitingScreenPanel.gameObject.SetActive(false);
            _waitingScreenActive = false;
            MainMenuPanel.SetActive(true);
            CheckLimitedBonusOffer();
        }

        void Update()
        {
            if (_waitingScreenActive && DetectInput())
            {
                DeactivateWaitingScreen();
            }
            else if (_waitingScreenActive)
            {
                Animation.PulseAnimation.DoPulse(TapToStartText.gameObject);
            }
        }

        private bool DetectInput()
        {
            if (Input.touchSupported)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).tapCount > 0)
                    {
                        return true;
                    }
                }
            }

            return Input.anyKeyDown;
        }

        public void PlayerButtonClicked()
        {
            GlobalControl.Instance.LoadNextLevel();
        }

        public void StoreButtonClicked()
        {
            StorePanel.SetActive(true);
        }

        public void StoreButtonClosedClicked()
        {
            StorePanel.SetActive(false);
        }

        /// <summary>
        /// The main menu hides at once, while the unlockables panel waits for the camera path's
        /// Arrived event.
        /// </summary>
        public void UnlockablesButtonClicked()
        {
            MainMenuPanel.SetActive(false);
            OpenUnlockPanel.Arrived += OpenUnlocksOnArrived;
            OpenUnlockPanel.PlayPath(2.5f);
        }

        public void CloseUnlockablesButtonClicked()
        {
            UnlockablesPanel.SetActive(false);
            CloseUnlockPanel.Arrived += CloseUnlockPanelOnArrived;
            CloseUnlockPanel.PlayPath(2.5f);
        }

        private void CloseUnlockPanelOnArrived(object sender, EventArgs eventArgs)
        {
            MainMenuPanel.SetActive(true);
        }

        private void OpenUnlocksOnArrived(object sender, EventArgs e)
        {
            UnlockablesPanel.SetActive(true);
        }

        public void CharacterButtonClicked()
        {
            MainMenuPanel.SetActive(false);
            OpenOutfits.Arrived += OpenOutfitsOnArrived;
            OpenOutfits.PlayPath(2.5f);
        }

        /// <summary>
        /// Moves straight from unlockables to outfits along its own path but reuses
        /// OpenOutfitsOnArrived, so the character panel opens just as it does from the main menu.
        /// </summary>
        public void CharacterOutfitsFromUnlockPanelClicked()
        {
            UnlockablesPanel.SetActive(false);
            MoveToOutfitFromUnlock.Arrived += OpenOutfitsOnArrived;
            MoveToOutfitFromUnlock.PlayPath(4f);
        }

        private void OpenOutfitsOnArrived(object sender, EventArgs e)
        {
            CharacterPanel.SetActive(true);
        }

        /// <summary>
        /// Closing a camera-path panel hides it first and shows the main menu only when the return
        /// path arrives.
        /// </summary>
        public void CloseCharacterButtonClicked()
        {
            CharacterPanel.SetActive(false);
            CloseOutfits.Arrived += CloseOutfitsOnArrived;
            CloseOutfits.PlayPath(2.5f);
        }

        private void CloseOutfitsOnArrived(object sender, EventArgs e)
        {
            MainMenuPanel.SetActive(true);
        }

        public void StatsButtonClicked()
        {
            StatsPanel.SetActive(true);
        }

        public void StatsButtonClosedClicked()
        {
            StatsPanel.SetActive(false);
        }

        public void CommunityButtonClicked()
        {
            CommunityPanel.SetActive(true);
        }

        public void CloseCommunityButtonClicked()
        {
            CommunityPanel.SetActive(false);
        }

        public void SettingsButtonClicked()
        {
            SettingsPanel.SetActive(true);
        }

        public void SettingsCloseButtonClicked()
        {
            SettingsPanel.SetActive(false);
        }

        public void RankButtonClicked()
        {
            RankPanel.SetActive(true);
        }

        public void RankCloseButtonClicked()
        {
            RankPanel.SetActive(false);
        }

        public void DailyBonusButtonClicked()
        {
        }

        public void LevelSelectOpenClicked()
        {
            LevelSelectPanel.SetActive(true);
        }

        public void LevelSelectCloseClicked()
        {
            LevelSelectPanel.SetActive(false);
        }

        /// <summary>
        /// Takes the Text of a level select button and loads the scene whose name it shows.
        /// </summary>
        public void LoadLevel(Text sceneNameText)
        {
            SceneManager.LoadScene(sceneNameText.text);
        }

        public void LimitedOfferOpenClick()
        {
            LimitedBonusOfferPanel.SetActive(true);
        }

        public void LimitedOfferClosedClick()
        {
            LimitedBonusOfferPanel.SetActive(false);
        }
    }
}
