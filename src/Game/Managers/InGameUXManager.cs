/*
 * Drives the in-run overlays by watching the player's motion state each frame and setting the
 * game-over panel, the pause panel and Time.timeScale to match. Update calls ProcessMotionState,
 * which acts only when the state differs from the last one it handled and the pause panel is
 * hidden. The pause buttons and that logic share _paused, so a state change does not unfreeze a
 * paused game. Restart and quit first record the level end on the player state, then go through
 * the loading scene via GlobalControl.
 * While the last state handled is Dead, Update also runs the death timer each frame, so time
 * stops TimeToRunAfterDeath after the death.
 */
using Base;
using Levels.Procedural;
using State;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Game.Managers
{
    public class InGameUXManager : MonoBehaviour
    {
        /// <summary>
        /// Margin used by PauseControl to treat the float timeScale as exactly 0 or 1.
        /// </summary>
        private double TOLERANCE = 0.00001;

        /// <summary>
        /// Limit, in the same units as Time.deltaTime, that RunTimer compares the summed _time
        /// against before freezing time.
        /// </summary>
        public float TimeToRunAfterDeath = 5f;
        private GameObject[] _pauseObjects;
        public GameObject GameOverPanel;
        public GameObject PausePanel;
        public GameObject SettingsPanel;
        public GameObject RankMenuPanel;
        private MotionState _playerMotionState;

        /// <summary>
        /// Resets timeScale so a scene loaded after a frozen game over or pause starts running, and
        /// caches the player's MotionState; an object with the player tag must exist.
        /// </summary>
        void Start()
        {
            Time.timeScale = 1;
            var player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
            _playerMotionState = player.GetComponentInChildren<State.MotionState>();
            PausePanel.SetActive(false);
        }

        private float _time = 0;

        public void CloseRankMenu()
        {
            RankMenuPanel.SetActive(false);
        }

        /// <summary>
        /// Starts at Initialise so the first real state read from the player counts as a change.
        /// </summary>
        private Enums.BoomBotRunningStateEnum _lastMotionState = Enums.BoomBotRunningStateEnum.Initialise;

        void ProcessMotionState()
        {
            if (_playerMotionState != null)
            {
                // While the pause panel is shown no state is handled; a change made during the
                // pause is picked up after resume.
                if (!PausePanel.activeSelf && _lastMotionState != _playerMotionState.GetMotionState)
                {
                    switch (_playerMotionState.GetMotionState)
                    {
                        case Enums.BoomBotRunningStateEnum.Dead:
                        {
                            if (GameOverPanel != null)
                            {
                                GameOverPanel.SetActive(true);
                                GameOverActions gameOverActions = GameOverPanel.GetComponent<GameOverActions>();
                                if (gameOverActions != null)
                                {
                                    gameOverActions.SetupView();
                                }
                            }

                            PausePanel.SetActive(false);

                            break;
                        }
                        // Returning skips the _lastMotionState update below, so while the player
                        // stays Won this branch runs again every frame, keeping time frozen and
                        // both panels hidden.
                        case Enums.BoomBotRunningStateEnum.Won:
                        {
                            Time.timeScale = 0f;

                            GameOverPanel.SetActive(false);
                            PausePanel.SetActive(false);
                        }
                            return;
                        default:
                        {
                            // Any other state clears the death timer and, unless the pause menu
                            // holds the game, restores normal speed and hides the game-over panel.
                            _time = 0;
                            if (!_paused)
                            {
                                Time.timeScale = 1;
                                GameOverPanel.SetActive(false);
                            }
                        }
                            break;
                    }

                    _lastMotionState = _playerMotionState.GetMotionState;
                }
            }
        }

        /// <summary>
        /// Adds this frame's deltaTime to _time and sets timeScale to 0 once the total reaches
        /// TimeToRunAfterDeath.
        /// </summary>
        private void RunTimer()
        {
            _time += Time.deltaTime;

            if (_time >= TimeToRunAfterDeath)
            {
                Time.timeScale = 0;
            }
        }

        void Update()
        {
            ProcessMotionState();
            if (_lastMotionState == Enums.BoomBotRunningStateEnum.Dead)
            {
                RunTimer();
            }
        }


        public void Reload()
        {
            var levelSpawn = GameObject.FindGameObjectWithTag(StringLiterals.LevelConfiguration)
                .GetComponent<LevelSpawning>();
            if (levelSpawn != null)
            {
                levelSpawn.RestartSpawnLogic();
            }
        }

        /// <summary>
        /// Toggles by reading timeScale rather than _paused: 1 pauses and 0 resumes, while any
        /// other scale, such as 0.5, changes nothing.
        /// </summary>
        public void PauseControl()
        {
            if (Mathf.Abs(Time.timeScale - 1) < TOLERANCE)
            {
                Time.timeScale = 0;
                ShowPaused();
            }
            else if (Mathf.Abs(Time.timeScale) < TOLERANCE)
            {
                Time.timeScale = 1;
                HidePaused();
            }
        }

        private bool _paused = false;
        private bool _uxHidden = false;

        private void ShowPaused()
        {
            _paused = true;
            Time.timeScale = 0;
            PausePanel.SetActive(true);
        }

        private void HidePaused()
        {
            _paused = false;
            Time.timeScale = 1;
            PausePanel.SetActive(false);
        }

        public void PlayAgain()
        {
            EndOfLevel();
            Time.timeScale = 1;
            GlobalControl.Instance.LoadNextLevel();
        }

        public void QuitToMainMenu()
        {
            HidePaused();
            EndOfLevel();
            GlobalControl.Instance.PrimeNextLevelToLoad(StringLiterals.MainMenuSceneName);
            SceneManager.LoadScene(StringLiterals.LoadingScene);
        }

        public void NextLevel()
        {
            GlobalControl.Instance.LoadNextLevel();
        }

        /// <summary>
        /// Primes the active scene's own name, so the loading scene reloads the same level.
        /// </summary>
        public void RestartLevel()
        {
            HidePaused();
            EndOfLevel();
            GlobalControl.Instance.PrimeNextLevelToLoad(SceneManager.GetActiveScene().name);
            SceneManager.LoadScene(StringLiterals.LoadingScene);
        }
        
        public void OpenSettingsPanel()
        {
            SettingsPanel.SetActive(true);
        }

        public void CloseSettingsPanel()
        {
            SettingsPanel.SetActive(false);
        }

        private void EndOfLevel()
        {
            GlobalControl.Instance.CurrentPlayerState.LevelEnd(false);
        }
    }
}
