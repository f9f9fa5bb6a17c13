/*
 * Builds a shuffled play order from active normal levels plus active DLC levels in packs the
 * player can access, and hands out the next scene name from it. The constructor fills the lists,
 * appends DLC, shuffles with the current level moved to the front, and then finds that level's
 * index. Because of this, the pre-increment in GetNextGameLevelSceneName never returns the level
 * just played. Bonus levels sit in a separate list and are drawn at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Levels;
using Levels.Helpers;
using Levels.Procedural;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Managers
{
    public class LevelLoadingManager
    {
        private readonly List<GameLevel> _levelLoadingOrder;
        private readonly List<GameLevel> _bonusLevels;
        private int _currentLevelIndex;
        /// <summary>
        /// Index of the last entry, recomputed whenever DLC levels are added.
        /// </summary>
        private int _maxLevels;
        private string _nextLevelToLoad;

        public LevelLoadingManager(GameLevelType currentLevelName)
        {
            _levelLoadingOrder = (GameLevels.GetListOfGameLevels()
                .Where(x => x.Active && x.LevelDefinition == GameLevelDefinitionEnum.Normal)
                .ToList());
            _bonusLevels = (GameLevels.GetListOfGameLevels()
                .Where(x => x.Active && x.LevelDefinition == GameLevelDefinitionEnum.Bonus)
                .ToList());
            AddDlcPacksToLevelLoading();

           
            Shuffle(currentLevelName);
            // From the menu, the current level is not in the list, so FindIndex gives -1 and the
            // first next-level call returns entry 0. Otherwise the current level sits at 0 and
            // play starts at entry 1.
            _currentLevelIndex = _levelLoadingOrder.FindIndex(x => x.GameLevelType == currentLevelName);
        }

        public void AddDlcPacksToLevelLoading()
        {
            var userAccessibleDLCPacks = GlobalControl.Instance.GetDLCPacks();
            if (userAccessibleDLCPacks.Count > 0)
            {
                // The Contains check keeps a level from being added twice if this runs again.
                _levelLoadingOrder.AddRange(GameLevels.GetListOfGameLevels().Where(x =>
                    x.Active && x.LevelDefinition == GameLevelDefinitionEnum.DLC &&
                    userAccessibleDLCPacks.Contains(x.DlcPack) && !(_levelLoadingOrder.Contains(x))));
            }

            _maxLevels = _levelLoadingOrder.Count - 1;
        }
        private void Shuffle(GameLevelType currentLevelName)
        {
            _levelLoadingOrder.Shuffle();
            if (_levelLoadingOrder.Exists(x => x.GameLevelType == currentLevelName))
            {
                //move the current level to position 0 so we don't replay the same level next time;
                int index = _levelLoadingOrder.FindIndex(x => x.GameLevelType == currentLevelName);
                GameLevel currentLevel = _levelLoadingOrder[index];
                _levelLoadingOrder.Remove(currentLevel);
                _levelLoadingOrder.Insert(0, currentLevel);
            }
        }

        public GameLevelType GetCurrentLevel()
        {
            return GetCurrentGameLevelFromScene();
        }

        private GameLevelType GetCurrentGameLevelFromScene()
        {
            // The active scene name must match a GameLevelType member name, or Enum.Parse throws.
            return (GameLevelType) Enum.Parse(typeof(GameLevelType), SceneManager.GetActiveScene().name);
        }

        private string GetNextGameLevelSceneName()
        {
            // At the end of the order, the list is reshuffled with the current level at index 0
            // and the index reset, so after the increment play resumes at index 1. With 4 levels,
            // indices run 1, 2, 3, then a reshuffle gives 1 again.
            if (_currentLevelIndex == _maxLevels)
            {
                var currentLevel = GetCurrentLevel();
                _currentLevelIndex = 0;
                Shuffle(currentLevel);
            }

            _currentLevelIndex++;
            return _levelLoadingOrder[_currentLevelIndex].GameLevelType.ToString();
        }

        public GameLevel GetBonusLevel()
        {
            // The integer Random.Range excludes its upper bound, so any index of the list can come
            // back; the list needs at least one bonus level.
            return _bonusLevels[UnityEngine.Random.Range(0, _bonusLevels.Count)];
        }

        public string NextLevelToLoad => _nextLevelToLoad;

        public void SetNextLevelToLoad(string nextLevel)
        {
            // A null argument advances the shuffled order; any other name is used as given.
            _nextLevelToLoad = nextLevel ?? GetNextGameLevelSceneName();
        }
    }
}
