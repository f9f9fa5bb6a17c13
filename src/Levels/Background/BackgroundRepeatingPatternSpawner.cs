/*
 * Builds an endless row of background pieces ahead of the player. A divider is placed every
 * DistanceBetweenDividers units from StartingXOffset, with the next RepeatingPattern entry centred
 * between dividers. The work runs at most once every five seconds: it spawns until the row reaches
 * DistanceToPreSpawn past the player, then destroys pieces that are left behind and not visible.
 */
using System.Collections.Generic;
using Base;
using Levels.Helpers;
using UnityEngine;

namespace Levels.Background
{
    public class BackgroundRepeatingPatternSpawner : MonoBehaviour
    {
        public float StartingXOffset;

        public GameObject DividerGO;
        public float DistanceBetweenDividers;

        public GameObject[] RepeatingPattern;

        public float DistanceToPreSpawn;
        
        
        private float? _triggerPoint;
        private float? _nextSpawnPoint;
        private GameObject _playerGO;
        private int _patternIndex;
        private List<GameObject> _spawnedGOs;
        private float _time;

        private void Start()
        {
            _spawnedGOs = new List<GameObject>();
            // Starting at the five-second threshold makes the first Update spawn at once.
            _time = 5f;
            _playerGO = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
            _nextSpawnPoint = StartingXOffset;
            _patternIndex = 0;
        }

        private void Update()
        {
            _time += Time.deltaTime;

            if (_time < 5f)
                return;
            
            // Example: with StartingXOffset 0, spacing 10, pre-spawn 25 and the player at x 0,
            // dividers go at 0, 10 and 20 and patterns at 5, 15 and 25, and the next spawn point
            // becomes 30.
            while (_nextSpawnPoint <= _playerGO.transform.position.x + DistanceToPreSpawn)
            {
                _spawnedGOs.Add(Instantiate(DividerGO, new Vector3(_nextSpawnPoint.Value, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity, gameObject.transform));
                _spawnedGOs.Add(Instantiate(GetNextPattern(), new Vector3(_nextSpawnPoint.Value + DistanceBetweenDividers/2, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity, gameObject.transform));
                _nextSpawnPoint += DistanceBetweenDividers;
            }

            _time = 0;
            
            CleanUpOldGOs();
        }

        private void CleanUpOldGOs()
        {
            var toClean = new List<GameObject>();
            foreach (var spawnedGo in _spawnedGOs)
            {
                // Only pieces whose pivot is left of the player and whose Renderer, on itself or a
                // child, is not visible are removed. Pieces without any Renderer stay in the list.
                if (spawnedGo.transform.position.x < _playerGO.transform.position.x)
                {
                    var renderer = spawnedGo.GetComponent<Renderer>();
                    if (renderer == null)
                        renderer = spawnedGo.GetComponentInChildren<Renderer>();
                    
                    if (renderer != null)
                    {
                        if (!renderer.isVisible)
                        {
                            toClean.Add(spawnedGo);
                        }
                    }
                }
            }

            // Removal is a second pass because the list cannot change while it is being
            // enumerated.
            foreach (var go in toClean)
            {
                _spawnedGOs.Remove(go);
                Destroy(go);
            }
        }

        private GameObject GetNextPattern()
        {
            // Cycles through the array: with three patterns the indices go 0, 1, 2, 0.
            var patternGO = RepeatingPattern[_patternIndex];
            _patternIndex++;
            if (_patternIndex == RepeatingPattern.Length)
            {
                _patternIndex = 0;
            }

            return patternGO;
        }
    }
}
