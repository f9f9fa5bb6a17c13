/*
 * Preloads the next level in the background from the main menu with activation held back, then
 * lets the menu's play and tutorial handlers release it. PlayGame shows the tutorial panel until
 * the tutorial has been played or declined. Each tutorial choice is reported as a custom analytics
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Base;


namespace Levels.Helpers.Loading
{
    public class MainMenuLevelLoader : MonoBehaviour
    {
        public GameObject LoadingScreen;
        public Image LoadingBar;
        public GameObject TutorialPanel;

        private AsyncOperation _operation;
        private string _sceneName;

        private void Start()
        {
            GlobalControl.Instance.PlayedALevel = true;
            _sceneName = GlobalControl.Instance.GetNextLevel(true);
            StartCoroutine(LoadAsynchronously(_sceneName));
        }

        private IEnumerator LoadAsynchronously(string sceneName)
        {
            _operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            // With activation off, the operation stops at 0.9 progress and isDone stays false, so
            // the loop below keeps updating the bar until PlayGame or PlayTutorial allows
            // activation.
            _operation.allowSceneActivation = false;

            while (!_operation.isDone)
            {
                var progress = Mathf.Clamp01(_operation.progress / .9f);
                LoadingBar.fillAmount = progress;
                yield return null;
            }
        }

        public void PlayGame()
        {
            if(!GlobalControl.Instance.PlayedTutorial)
            {
                TutorialPanel.SetActive(true);
                return;
            }
            LoadingScreen.SetActive(true);
            // _operation is set in the coroutine started by Start, so this depends on Start having
            // run.
            _operation.allowSceneActivation = true;
        }

        public void PlayTutorial()
        {
            const string eventName = "Tutorial";
            var valuePairs = new Dictionary<string, object>();
            valuePairs.Add("TutorialOption", true);
            
            AnalyticsEvent.Custom(eventName, valuePairs);
            
            LoadingScreen.SetActive(true);
            // the preloaded level holds later loads behind it until it may activate
            _operation.allowSceneActivation = true;
            SceneManager.LoadScene("Tutorial");
        }

        public void DoNotPlayTutorial()
        {
            const string eventName = "Tutorial";
            var valuePairs = new Dictionary<string, object>();
            valuePairs.Add("TutorialOption", false);
            
            AnalyticsEvent.Custom(eventName, valuePairs);
            
            
            // Marking the tutorial as played first lets PlayGame get past the panel and activate
            // the preloaded level.
            GlobalControl.Instance.PlayedTutorial = true;
            PlayGame();
        }
    }
}
