using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Levels.Helpers;
using Levels.PrefabSpawning;
using Position;
using UnityEngine;

namespace Levels.Background
{
	/// <summary>
	/// Spawns in the procedural background assets for each level as the player approaches
	/// </summary>
	public class BackgroundSpawning : MonoBehaviour
	{
		public BackgroundSpawningRowConfiguration[] BackgroundSpawningRowConfiguration;
		
		/// <summary>
		/// A list of a assets put in
		/// </summary>
		private List<ISpawnedAsset> _spawnedBackgroundAssets;
		private List<ISpawnedAsset> _spawnedForegroundAssets;
		public GameLevelType GameLevel;
		private Dictionary<BackgroundSpawningRowConfiguration, float> _xPosToNextSpawn;
		private GameObject _player;
		private double _timer;
		private double _timeBetweenUpdates = 0.25D;

		// Use this for initialization
		void Start ()
		{
			//Initialisation
			{
				_spawnedBackgroundAssets = new List<ISpawnedAsset>();
				_spawnedForegroundAssets = new List<ISpawnedAsset>();
				_xPosToNextSpawn = new Dictionary<BackgroundSpawningRowConfiguration, float>();

				//Get player object
				_player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
			}

			//Start spawning background assets
			SpawnBackgroundAssets();
		}

		/// <summary>
		/// Spawns in the assets for the background
		/// </summary>
		private void SpawnBackgroundAssets()
		{
			foreach (BackgroundSpawningRowConfiguration backgroundSpawningRowConfiguration in BackgroundSpawningRowConfiguration)
			{
				while (ShouldSpawn(backgroundSpawningRowConfiguration))
				{
					// Pick a random asset for this row
					GameObject assetToSpawn = (backgroundSpawningRowConfiguration.AssetsToSpawn[
						Random.Range(0, backgroundSpawningRowConfiguration.AssetsToSpawn.Length)]);

					// Stop spawning when an inactive asset is picked
					if(!assetToSpawn.activeSelf)
						return;

					// Grab some of the background prefab configuration
					BackgroundPrefabConfiguration backgroundPrefabConfiguration = assetToSpawn.GetComponent<BackgroundPrefabConfiguration>();
					
					// Set the position that we will spawn at
					float xModifier = _xPosToNextSpawn[backgroundSpawningRowConfiguration] + Random.Range(backgroundPrefabConfiguration.MinMaxXSpawnPoint.x, backgroundPrefabConfiguration.MinMaxXSpawnPoint.y + backgroundPrefabConfiguration.HalfLength);

					Vector3 positionToSpawn = new Vector3(xModifier, 
						backgroundSpawningRowConfiguration.StartingSpawnLineOffset.y + Random.Range(backgroundPrefabConfiguration.MinMaxYSpawnPoint.x, backgroundPrefabConfiguration.MinMaxYSpawnPoint.y),
						backgroundSpawningRowConfiguration.StartingSpawnLineOffset.z + Random.Range(backgroundPrefabConfiguration.MinMaxZSpawnPoint.x, backgroundPrefabConfiguration.MinMaxZSpawnPoint.y));

					// Instantiate the game object at that position; and set it as a child of the SpawnPoint
					GameObject newGameObject = Object.Instantiate(assetToSpawn, positionToSpawn,assetToSpawn.transform.rotation, gameObject.transform);

					AssetPointInSpace assetPointInSpace = new AssetPointInSpace(positionToSpawn, Vector3.zero);
					
					if (backgroundSpawningRowConfiguration.GarbageCollect)
					{
						switch (backgroundSpawningRowConfiguration.SpawnLineType)
						{
							case BackgroundAssetTypeEnum.Background:
								_spawnedBackgroundAssets.Add(new SpawnedTerrain(assetPointInSpace, newGameObject));
								break;
							default:
								_spawnedForegroundAssets.Add(new SpawnedTerrain(assetPointInSpace, newGameObject));
								break;
						}
					}

					// So we can check next time around if we should spawn another one
					_xPosToNextSpawn[backgroundSpawningRowConfiguration] = xModifier + backgroundPrefabConfiguration.PrefabLength / 2 + Random.Range(backgroundSpawningRowConfiguration.MinMaxBetweenSpawns.x, backgroundSpawningRowConfiguration.MinMaxBetweenSpawns.y);
				}
			}
		}

		/// <summary>
		/// Checks to see if the #BackgroundSpawningRowConfiguration should spawn another asset
		/// </summary>
		/// <param name="rowConfig">The configuration for the row of terrain to spawn</param>
		/// <returns>If it should or shouldn't</returns>
		private bool ShouldSpawn(BackgroundSpawningRowConfiguration rowConfig)
		{
			//Ensure we are adding terrain to the correct dictionary at the correct location
			if (!_xPosToNextSpawn.ContainsKey(rowConfig))
			{
				_xPosToNextSpawn.Add(rowConfig, rowConfig.StartingSpawnLineOffset.x);
			}


			// Return whether the next spawn position is less than the prefetch distance
			return (_xPosToNextSpawn[rowConfig] - _player.transform.position.x) < rowConfig.SpawnPreloadDistance;
		}


		// Update is called once per frame
		void Update () 
		{ 
			//Timer Before Spawning
			_timer += Time.deltaTime;
			if(_timer >= _timeBetweenUpdates)
			{
				//Start spawning background assets
				SpawnBackgroundAssets();
				RemoveOldBackgroundAssets();
				//resetting the timer
				_timer = 0;
			}
		}

		/// <summary>
		/// Removes all old background assets off screen.
		/// </summary>
		private void RemoveOldBackgroundAssets()
		{
			// Set the player as the pivot for comparison when garbage collecting
			float pivotXPosition = _player.transform.position.x;

			//Pass through new pivot point incase it has changed

			RemoveOldBackgroundAssets(pivotXPosition);
		}

		/// <summary>
		/// Removes all old background assets off screen.
		/// </summary>
		/// <param name="pivotXPosition">The pivot x position.</param>
		private void RemoveOldBackgroundAssets(float pivotXPosition)
		{
			//Checks to see if any assets are offscreen and need removing
			SpawningHelper.GarbageCollectPassedAssets(_spawnedBackgroundAssets, pivotXPosition, StaticNumbers.MinDistanceForBackgroundBackgroundSpawning, false, false);
			SpawningHelper.GarbageCollectPassedAssets(_spawnedForegroundAssets, pivotXPosition, StaticNumbers.MinDistanceForBackgroundForegroundSpawning, false, false);
		}

		void OnBecameInvisible() 
		{
			Destroy(gameObject);
		}
	}



	/// <summary>
	/// This class is used as wrapper to allow the inspector to
	/// display arrays of arrays of assets to spawn
	/// </summary>
	[System.Serializable]
	public class BackgroundSpawningRowConfiguration
	{ 
		public BackgroundAssetTypeEnum SpawnLineType;
		public Vector2 MinMaxBetweenSpawns;
		public Vector3 StartingSpawnLineOffset; // defines offset from the parent
		public float SpawnPreloadDistance;
		public GameObject[] AssetsToSpawn;
		public bool GarbageCollect = true;
	}
}
