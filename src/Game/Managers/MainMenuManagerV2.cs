/*
 * Runs a main menu that starts on a tap-to-start screen, flies the camera along path components to
 * each panel, and starts a level when the player clicks the portal. _waitingScreenActive splits
 * Update into three modes: catching the first tap, pulsing the prompt, or raycasting clicks.
 * Screen changes are chained through each path's Arrived event, so panels appear only after the
 * camera reaches its spot. Back navigation works out where to return by checking which panel is
 * active.
 */
using Base;
using Shop.Accessories;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Managers
{
    public class MainMenuManagerV2 : MonoBehaviour
    {
        public Text TapToStartText;
        public GameObject LogoGO;
        public GameObject HomePanel;
        public Button BackButton;
        public GameObject MainMenuPanel;
        public GameObject CustomisableRocket;
        public GameObject OutfitsPanel;
        public GameObject BackOutfitPathGO;
        public GameObject SettingsPanel;
        public GameObject RewardsPanel;
        public GameObject ConnectPanel;
        public GameObject AchievementsPanel;
        public GameObject StorePanel;

        public OutfitControlManager OutfitControlManager;
        
        /// <summary>
        /// True while the tap-to-start screen is up; ZoomPathOnArrived clears it.
        /// </summary>
        private bool _waitingScreenActive = true;

        void Start()
        {
            HomePanel.SetActive(false);
            OutfitsPanel.SetActive(false);
        }
        void Update()
        {
            if(_waitingScreenActive && DetectInput())
            {
                TapToStartText.gameObject.SetActive(false);
                LogoGO.SetActive(false);
                QueueAnimation();
            }
            else if (_waitingScreenActive)
            {
                Animation.PulseAnimation.DoPulse(TapToStartText.gameObject);
            }
            else if(!_waitingScreenActive && Input.GetMouseButtonUp(0)) 
            {
                RaycastHit hit;
                // Only a mouse release after the waiting screen is gone casts a ray from the main
                // camera under the pointer, up to 100 units. An object named exactly Portal starts
                // the game.
                if(Physics.Raycast( Camera.main.ScreenPointToRay( Input.mousePosition ), out hit, 100))
                {
                    if(hit.transform.gameObject.name == "Portal")
                    {
                        StartGame(hit.transform.gameObject);
                    }
                }
            }
        }

        private void StartGame(GameObject portalGO)
        {
            // The portal must carry its own camera path, or the click does nothing. The level
            // loads from the path's Arrived handler, after the fly-through.
            var zoomPath = portalGO.GetComponent<CPC_CameraPath>();
            if (zoomPath != null)
            {
                MainMenuPanel.SetActive(false);
                zoomPath.PlayPath(2f);
                zoomPath.Arrived += (sender, args) =>
                {
                    GlobalControl.Instance.LoadNextLevel();
                };
                
            }
        }

        /// <summary>
        /// Stops any path on the main camera before playing the zoom path on this object, which
        /// must exist. On arrival, ZoomPathOnArrived shows the home panel and ends the waiting
        /// mode.
        /// </summary>
        void QueueAnimation()
        {
            var mainCameraPath = Camera.main.GetComponent<CPC_CameraPath>();
            if (mainCameraPath != null)
            {
                mainCameraPath.StopPath();
            }
            var zoomPath = this.gameObject.GetComponent<CPC_CameraPath>();

            zoomPath.Arrived += ZoomPathOnArrived;
            zoomPath.PlayPath(2f);
        }

        private void ZoomPathOnArrived(object sender, System.EventArgs eventArgs)
        {
            HomePanel.SetActive(true);
            _waitingScreenActive = false;
        }

        /// <summary>
        /// A tap on the first touch counts on touch devices; otherwise it falls back to anyKeyDown,
        /// which in Unity also reports mouse button presses.
        /// </summary>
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

        public void MainMenuClicked()
        {
            BackButton.gameObject.SetActive(true);
            MainMenuPanel.SetActive(true);
            HomePanel.SetActive(false);
        }

        /// <summary>
        /// Checks the settings, rewards and outfits panels in that order and closes only the first
        /// active one; with none open it returns to the home panel. No branch goes back to the
        /// waiting mode.
        /// </summary>
        public void BackButtonClicked()
        {
            _waitingScreenActive = false;
            if (SettingsPanel.activeSelf)
            {
                SettingsPanel.SetActive(false);
                MainMenuPanel.SetActive(true);
            }
            else if(RewardsPanel.activeSelf)
            {
                RewardsPanel.SetActive(false);
                MainMenuPanel.SetActive(true);
                // Rewards and outfits are both reached along the CustomisableRocket path, so both
                // come back along the same back path.
                var path = BackOutfitPathGO.GetComponent<CPC_CameraPath>();
                path.PlayPath(3);
            }
            else if (OutfitsPanel.activeSelf)
            {
                OutfitsPanel.SetActive(false);
                MainMenuPanel.SetActive(true);
                var path = BackOutfitPathGO.GetComponent<CPC_CameraPath>();
                path.PlayPath(3);
            }
            else
            {
                BackButton.gameObject.SetActive(false);
                MainMenuPanel.SetActive(false);
                HomePanel.SetActive(true);
                _waitingScreenActive = false;
            }
        }

        public void OutfitsClicked()
        {
            MainMenuPanel.SetActive(false);
            // The outfits panel appears only once the camera reaches the customisable rocket.
            var path = CustomisableRocket.GetComponent<CPC_CameraPath>();
            path.Arrived -= RewardsArrived;
            path.Arrived -= CustomisableCameraPathOnArrived;
            path.Arrived += CustomisableCameraPathOnArrived;
            path.PlayPath(3);
        }

        public void SettingsClicked()
        {
            MainMenuPanel.SetActive(false);
            SettingsPanel.SetActive(true);
        }

        public void RewardsClicked()
        {
            MainMenuPanel.SetActive(false);
            var path = CustomisableRocket.GetComponent<CPC_CameraPath>();
            path.Arrived -= CustomisableCameraPathOnArrived;
            path.Arrived -= RewardsArrived;
            path.Arrived += RewardsArrived;
            path.PlayPath(3);
        }

        private void CustomisableCameraPathOnArrived(object o, System.EventArgs eventArgs)
        {
            OutfitsPanel.SetActive(true);
        }
        
        private void RewardsArrived(object o, System.EventArgs eventArgs)
        {
            RewardsPanel.SetActive(true);
        }
    }
}
