/*
 * Decides, for each level run, where along the x axis one kind of collectable may appear and
 * whether it should spawn now. The constructor precomputes a list of spawn x positions.
 * ShouldSpawnCollectable is then polled with the player's x. Each spawn or failed chance roll
 * advances a counter that indexes that list, and spawning is disabled once the counter reaches
 * MaxSpawnPerLevel.
 */
using System;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace Levels.Collectables
{
    public class InGameCollectableHolder
    {
        private bool _collectableEnabled;
        private int _numberOfCollectablesSpawned;
        
        private readonly LevelCollectable _levelCollectable;
        public LevelCollectable LevelCollectable => _levelCollectable;
        private List<float> _listOfSpawnPoints;

        private readonly System.Random _rand;

        public InGameCollectableHolder(LevelCollectable levelCollectable, float playerStartingXPosition, float
                levelLength, float startingPlatformLength)
        {
            _collectableEnabled = levelCollectable.MaxSpawnPerLevel > 0;
            _levelCollectable = levelCollectable;
            CalculatedSpawnPoints(levelLength, startingPlatformLength);
            _rand = new System.Random(DateTime.Now.Millisecond);
        }

        /// <summary>
        /// With a MaxSpawnPerLevel of 1, the single point is random between
        /// MinSpawnIntervalDistance and levelLength. Otherwise the points start past the largest of
        /// 20, the starting platform length and MinSpawnIntervalDistance, spaced by SpawnInterval;
        /// for example, platform 15, minimum 30, interval 2.5 and max 3 give 32.5, 35 and 37.5.
        /// </summary>
        private void CalculatedSpawnPoints(float levelLength, float startingPlatformLength)
        {
            _listOfSpawnPoints = new List<float>();
            if (_levelCollectable.MaxSpawnPerLevel == 1)
            {
                _listOfSpawnPoints.Add(UnityEngine.Random.Range(_levelCollectable.MinSpawnIntervalDistance, levelLength));
                return;
            }
            var interval = _levelCollectable.SpawnInterval;

            var startingSpawnPoint = startingPlatformLength < 20f ? 20f : startingPlatformLength;
            if (_levelCollectable.MinSpawnIntervalDistance > startingSpawnPoint)
            {
                startingSpawnPoint = _levelCollectable.MinSpawnIntervalDistance;
            }

            for (var i = 0; i < LevelCollectable.MaxSpawnPerLevel; i++)
            {
                startingSpawnPoint += interval;
                _listOfSpawnPoints.Add(startingSpawnPoint);
            }
        }

        public void CollectableSpawned()
        {
            _numberOfCollectablesSpawned++;
            if (_numberOfCollectablesSpawned >= LevelCollectable.MaxSpawnPerLevel)
            {
                _collectableEnabled = false;
            }
        }

        public void DisableSpawnCollectable()
        {
            _collectableEnabled = false;
        }

        public bool ShouldSpawnCollectable(float positionX)
        {
            if (!_collectableEnabled)
            {
                return false;
            }

            // It is too early while the next point lies more than XOffsetForSpawning ahead of the
            // player.
            if (GetNextSpawnPoint() - positionX > StaticNumbers.XOffsetForSpawning)
            {
                return false;
            }
            
            //Random between 0 and 1, if smaller than collectable percentage chance then spawn
            if (_rand.NextDouble() <= _levelCollectable.PercentageChanceOfSpawning)
            {
                return true;
            }
            // A lost chance roll uses up this spawn point just as a spawn does, so the next call
            // targets the following point.
            CollectableSpawned();
            return false;
        }

        /// <summary>
        /// This is only valid while spawning is enabled, because once the counter reaches
        /// MaxSpawnPerLevel the index is past the end of the list.
        /// </summary>
        public float GetNextSpawnPoint()
        {
            return _listOfSpawnPoints[_numberOfCollectablesSpawned];
        }
    }
}
