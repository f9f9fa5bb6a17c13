/*
 * Drives the loading screen. On Start it unloads the scene at build index 1 if that scene is
 * loaded and asks GlobalControl for the next level. It records that a level was played unless the
 * next level is the main menu, then loads it while filling a progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Levels.Helpers.Loading
{
    public class LevelLoader : MonoBehaviour
    {
        public Image LoadingBar;

        private void Start()
        {
            if (SceneManager.GetSceneByBuildIndex(1).isLoaded)
            {
                SceneManager.UnloadSceneAsync(1);
            }
            var sceneName = GlobalControl.Instance.GetNextLevel(false);

            if (sceneName != StringLiterals.MainMenuSceneName)
            {
                GlobalControl.Instance.PlayedALevel = true;
            }
            
             
            StartCoroutine(LoadAsynchronously(sceneName));
        }

        private IEnumerator LoadAsynchronously(string sceneName)
        {
            var operation = SceneManager.LoadSceneAsync(sceneName);
            while (!operation.isDone)
            {
                // Async loading reports at most 0.9 until activation, so dividing by 0.9 maps that
                // to a full bar; for example, 0.45 shows as 0.5.
                var progress = Mathf.Clamp01(operation.progress / .9f);
                LoadingBar.fillAmount = progress;
                yield return null;
            }

        }
    }
}
