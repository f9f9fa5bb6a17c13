/*
 * Handlers for the settings panel: slider changes are routed to per-slider methods, the panel can
 * be closed, and progress can be reset.
 */
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Managers.MainMenu
{
    public class SettingsManager : MonoBehaviour
    {
        public Slider MusicSlider;
        public Slider SFXSlider;
        public GameObject SettingsPanel;
        private void Start()
        {
            MusicSlider.onValueChanged.AddListener(a => { MusicValueChanged(); });
            SFXSlider.onValueChanged.AddListener(a => { SFXValeChanged(); });
        }
        private void MusicValueChanged()
        {
            
        }
        private void SFXValeChanged()
        {

        }
        public void RestartProgressClicked()
        {
            GlobalControl.Instance.ResetProgress();
            // Reloading the active scene by name rebuilds it, so what it shows comes from the
            // just-reset progress.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void CloseSettingsPanel()
        {
            SettingsPanel.SetActive(false);
        }
    }
}
