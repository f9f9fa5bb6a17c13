/*
 * Builds a side-scrolling level along the x axis by instantiating prefabs that Start loads from
 * Resources for the chosen GameLevel. Start sorts terrain prefabs into distance bands, places the
 * start platform and the player, then forces one spawn pass. Update runs at most once a second.
 * Each pass chains terrain pieces onto the cursor _nextSpawnPoint until it is far enough ahead of
 * the player, spawns collectables and a single rocket letter, and removes assets the player has
 * passed. Once the cursor reaches LevelDistance, end platforms are placed and _endOfLevel stops
 * further spawning. RestartSpawnLogic clears assets around the player, lays a restart platform and
 * respawns the player there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Levels.Collectables;
using Levels.Helpers;
using Levels.Helpers.Global;
using Levels.PrefabSpawning;
using Motion.Player_Motion;
using Position;
using Enums;
using State;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Levels.Procedural {
	public class LevelSpawning : MonoBehaviour {
		/// <summary>
		/// Vertical offset added to every terrain spawn, to the restart platform's y and, plus 0.5,
		/// to the player's respawn height.
		/// </summary>
		public float RunningLineYOffset;
		public float RunningLineZOffset;
		public float RunningLineXOffsetPostSPlatform = 5;
		public float RunningLineXOffsetPostRPlatform = 5;
		/// <summary>
		/// Range for the random gap after ordinary terrain, with x as the minimum and y as the
		/// maximum; see GetSpawnOffsetForTerrainType for how the upper end is widened.
		/// </summary>
		public Vector2 MinMaxJumpDistanceBetweenTerrains;

		/// <summary>
		/// -1 means "not set": Start then replaces it with StaticNumbers.MaxLevelDistance.
		/// </summary>
		public double LevelDistance = -1;
		/// <summary>
		/// How many of the most recently spawned terrain prefabs ProcessTerrainToSpawn tries to
		/// avoid picking again.
		/// </summary>
		public int NumberNotToRepeat = 2;

		/// <summary>
		/// Used only to compare LevelDistance against the -1 sentinel, because it is a double.
		/// </summary>
		private double TOLERANCE = 0.001;
		
		// Private
		private GameObject _player;
		private GameObject[] _staticPrefabs;
		private GameObject[] _collectables;
		private GameObject _prefabParentGO;

		// terrain spawn helpers
		protected float _nextSpawnPoint;
		/// <summary>
		/// Sliding window of the last NumberNotToRepeat terrain prefabs chosen, oldest first.
		/// </summary>
		private List<GameObject> _previousTerrains;
		private Dictionary<RocketLetterCollectableEnum, GameObject> _rocketLettersPrefabCollection;
		public bool RocketLetterSpawningEnabled = true;

		// Configs
		public bool DisableJumpsBetweenPrefabs;

		// Spawned assets in the level
		private List<ISpawnedAsset> _spawnedTerrains;
		/// <summary>
		/// Collectables and rocket letters, trimmed once the player has passed them.
		/// </summary>
		private List<ISpawnedAsset> _spawnedCollectibles;
		/// <summary>
		/// End and portal platforms are kept apart from _spawnedTerrains, so the regular cleanup
		/// never removes them and RestartSpawnLogic can search them.
		/// </summary>
		private List<ISpawnedAsset> _spawnedStaticPlatforms;

		private List<InGameCollectableHolder> _collectableHolder;

		// Enums
		public GameLevelType GameLevel;

		// other
		private bool _endOfLevel;
		/// <summary>
		/// Seconds gathered since the last spawn pass; Update(bool) resets it only after a full
		/// pass.
		/// </summary>
		private float _updateTime;
		public bool CollectibleSpawningEnabled;

		/// <summary>
		/// Seconds after level load at which the rocket letter may appear; Start sets a whole
		/// number from 20 to 49.
		/// </summary>
		private double _rocketLetterSpawnPoint;
		private bool _rocketLetterSpawned;

		/// <summary>
		/// Grouping of prefabs by width in distance
		/// Maybe this should be better aligned with the levels progression
		/// rather than a generic horizontal distance
		/// The dictionary is populated in Start
		/// </summary>
		public Dictionary<TerrainPositionEnum, List<GameObject>> TerrainPositionHolder;

		private void Start() {
			// The tolerance check turns an unset LevelDistance into the global maximum distance.
			if (Math.Abs(LevelDistance - -1) < TOLERANCE)
			{
				LevelDistance = StaticNumbers.MaxLevelDistance;
			}
			// Every band key is created here, before any prefab is sorted, so the indexers in
			// ProcessTerrainToSpawn and GetTerrainsForSpawnLocation always find their list.
			TerrainPositionHolder = new Dictionary<TerrainPositionEnum, List<GameObject>> {
				{TerrainPositionEnum.Everywhere, new List<GameObject>()},
				{TerrainPositionEnum.M0To100, new List<GameObject>()},
				{TerrainPositionEnum.M100To200, new List<GameObject>()},
				{TerrainPositionEnum.M200To300, new List<GameObject>()},
				{TerrainPositionEnum.M300To400, new List<GameObject>()},
				{TerrainPositionEnum.M400To500, new List<GameObject>()},
				{TerrainPositionEnum.M500To600, new List<GameObject>()},
			};

			_player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
			LoadTerrainPrefabs();
			_staticPrefabs =
				Resources.LoadAll<GameObject>(ResourceLocationHelper.GetStaticPlatformsResourceDirectory(GameLevel));
			_collectables =
				Resources.LoadAll<GameObject>(ResourceLocationHelper.GetCollectableResourceDirectory(GameLevel));
			var rocketLetterCollectables = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetRocketLetterCollectables());
			CreateRocketLetterHolder(rocketLetterCollectables);
			// The int overload excludes the upper bound, so the letter becomes due somewhere from
			// 20 to 49 seconds after load.
			_rocketLetterSpawnPoint = UnityEngine.Random.Range(20, 50);
			_previousTerrains = new List<GameObject>();
			_spawnedTerrains = new List<ISpawnedAsset>();
			_spawnedCollectibles = new List<ISpawnedAsset>();
			_spawnedStaticPlatforms = new List<ISpawnedAsset>();
			_prefabParentGO = GameObject.FindWithTag(StringLiterals.PrefabParentStr);
			// Holders are built before the start platform moves the player, so each holder starts
			// from the player's initial scene x.
			CreateCollectableHolders();
			CreateStartingPlatform();
			// Forces a spawn pass now instead of waiting for the one-second timer, so terrain
			// exists ahead of the player on the first frame.
			Update(true);
		}

		// This should be removed into a seperate read part of the hierarchy
		private void LoadTerrainPrefabs() {
			var terrainPrefabs = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetLevelPlatformsResourceDirectory(GameLevel));
			ProcessTerrainPrefabs(terrainPrefabs);
		}

		/// <summary>
		/// Sorts each terrain prefab into one or more distance bands. A prefab with no
		/// TerrainPosition, or one marked CanBeUsedAnywhere, goes only into Everywhere. Otherwise
		/// it is added to every band whose flag is set. A prefab with no flags set lands in no list
		/// and is never spawned.
		/// </summary>
		protected virtual void ProcessTerrainPrefabs(GameObject[] terrainPrefabs) {
			foreach (var terrainPrefab in terrainPrefabs) {
				var terrainPosition = terrainPrefab.GetComponent<TerrainPosition>();
				if (terrainPosition == null || terrainPosition.CanBeUsedAnywhere) // add it to everywhere
				{
					TerrainPositionHolder[TerrainPositionEnum.Everywhere].Add(terrainPrefab);
				}
				else // spawn it in the correct area
				{
					if (terrainPosition.m_0To100m) {
						TerrainPositionHolder[TerrainPositionEnum.M0To100].Add(terrainPrefab);
					}

					if (terrainPosition.m_100To200m) {
						TerrainPositionHolder[TerrainPositionEnum.M100To200].Add(terrainPrefab);
					}

					if (terrainPosition.m_200To300m) {
						TerrainPositionHolder[TerrainPositionEnum.M200To300].Add(terrainPrefab);
					}

					if (terrainPosition.m_300To400m) {
						TerrainPositionHolder[TerrainPositionEnum.M300To400].Add(terrainPrefab);
					}

					if (terrainPosition.m_400To500m) {
						TerrainPositionHolder[TerrainPositionEnum.M400To500].Add(terrainPrefab);
					}

					if (terrainPosition.m_500To600m) {
						TerrainPositionHolder[TerrainPositionEnum.M500To600].Add(terrainPrefab);
					}
				}
			}
		}

		/// <summary>
		/// Maps each letter to its prefab, looking only at objects tagged as collectables.
		/// Dictionary.Add throws if two prefabs carry the same letter.
		/// </summary>
		private void CreateRocketLetterHolder(GameObject[] rocketLetters) {
			_rocketLettersPrefabCollection = new Dictionary<RocketLetterCollectableEnum, GameObject>();
			foreach (var rocketLetter in rocketLetters)
			{
				if (rocketLetter.CompareTag(StringLiterals.CollectableTag)) {
					var levelCollectableLite = rocketLetter.GetComponent<LevelCollectableLite>();
					_rocketLettersPrefabCollection.Add(levelCollectableLite.RocketLetter, rocketLetter);
				}
			}
		}

		// Spawns the starting GO platforms
		private void CreateStartingPlatform() {
			var startPlatform = GetStartPlatform();
			SpawnTerrain(startPlatform, PrefabTerrainType.StartPlatform);
			// Puts the player on the rightmost object tagged as a spawn position, or at (7, 1, 0)
			// if the scene has none.
			_player.transform.position = GetSpawnPoint() ?? new Vector3(7, 1);
		}

		/// <summary>
		/// Creates one holder for each collectable prefab that has a LevelCollectable component.
		/// Each holder gets the player x, the level length and the start platform length; prefabs
		/// without the component are skipped.
		/// </summary>
		private void CreateCollectableHolders() {
			_collectableHolder = new List<InGameCollectableHolder>();
			foreach (var collectable in _collectables) {
				var levelCollectable = collectable.GetComponent<LevelCollectable>();
				if (levelCollectable != null) {
					_collectableHolder.Add(new InGameCollectableHolder(levelCollectable, _player.transform.position.x,
						(float) LevelDistance,
						GetStartPlatform().GetComponent<RunningLinePrefabConfiguration>().PrefabLength));
				}
			}
		}

		// Update is called once per frame
		public void Update() {
			Update(false);
		}

		// Gets called either by timer or by command 
		private void Update(bool overrideTimer) {
			// The time is always added, even on forced calls, so a forced pass followed by a timed
			// one can come sooner than a second apart.
			_updateTime += Time.deltaTime;
			if (!overrideTimer && _updateTime < 1) {
				return;
			}

			// Runs once only. It returns before the reset at the end, so _updateTime keeps
			// growing, but _endOfLevel then stops all terrain and collectable spawning.
			if (_nextSpawnPoint >= LevelDistance && !_endOfLevel) {
				_endOfLevel = true;
				SpawnEndPlatforms();
				return;
			}

			// Each SpawnTerrain call moves _nextSpawnPoint forward, so this loop fills the gap
			// ahead of the player and then stops.
			while (ShouldSpawnTerrain()) {
				var terrainToSpawn = GetTerrainToSpawn();
				SpawnTerrain(terrainToSpawn, PrefabTerrainType.Ground);
			}

			CollectibleSpawning();
			RocketLetterSpawning();
			RemoveOldTerrain();
			RemoveMissedCollectables();
			_updateTime = 0;
		}

		/// <summary>
		/// The candidates are the Everywhere prefabs plus those in the band that holds the current
		/// cursor, so a prefab in both lists is twice as likely to be picked.
		/// </summary>
		protected virtual GameObject GetTerrainToSpawn() {
			var possibleTerrainPrefabs =
				new List<GameObject>(TerrainPositionHolder[TerrainPositionEnum.Everywhere]);
			possibleTerrainPrefabs.AddRange(GetTerrainsForSpawnLocation());
			return ProcessTerrainToSpawn(possibleTerrainPrefabs);
		}

		/// <summary>
		/// Picks a random prefab and redraws while it is one of the recent picks, giving up after
		/// five redraws. Example: with NumberNotToRepeat 2, recent picks [A, B] and candidates [A,
		/// B, C], it redraws until it gets C or runs out of tries; the result is saved and A leaves
		/// the window. The list must not be empty, or the indexer throws.
		/// </summary>
		protected GameObject ProcessTerrainToSpawn(List<GameObject> terrainPrefabs) {
			var terrainToSpawn = terrainPrefabs[Random.Range(0, terrainPrefabs.Count)];
			var breakLoop = 0;
			// checks that we have not just spawned one of these yet 
			while (_previousTerrains.Contains(terrainToSpawn)) {
				terrainToSpawn = terrainPrefabs[Random.Range(0, terrainPrefabs.Count)];
				breakLoop++;
				// fail safe, the levels just need more prefabs
				if (breakLoop >= 5) break;
			}

			SavePreviousTerrain(terrainToSpawn);
			return terrainToSpawn;
		}
		
		/// <summary>
		/// The band is chosen by the cursor, not by the player. A cursor at 150 uses M100To200, and
		/// any cursor at 500 or beyond, even past 600, uses M500To600.
		/// </summary>
		private IEnumerable<GameObject> GetTerrainsForSpawnLocation()
		{
			if (_nextSpawnPoint < 100) return TerrainPositionHolder[TerrainPositionEnum.M0To100];
			if (_nextSpawnPoint < 200) return TerrainPositionHolder[TerrainPositionEnum.M100To200];
			if (_nextSpawnPoint < 300) return TerrainPositionHolder[TerrainPositionEnum.M200To300];
			if (_nextSpawnPoint < 400) return TerrainPositionHolder[TerrainPositionEnum.M300To400];
			if (_nextSpawnPoint < 500) return TerrainPositionHolder[TerrainPositionEnum.M400To500];
			return TerrainPositionHolder[TerrainPositionEnum.M500To600];
		}

		private void RocketLetterSpawning() {
			// Spawns at most one letter per level load, and only once the timer has passed the
			// spawn point chosen in Start.
			if (!RocketLetterSpawningEnabled ||
				_rocketLetterSpawned || Time.timeSinceLevelLoad < _rocketLetterSpawnPoint) return;
			
			var randomRocketLetter = GetRocketLetterToSpawn();

			// Places the letter 25 units ahead of the player. If no ground is found below that
			// point, its height is drawn from 1 to 3.
			SpawnCollectable(randomRocketLetter, CollectableTypeEnum.RocketLetter, _player.transform.position.x + 25,
				new MinMax {Minimum = 1, Maximum = 3});
			_rocketLetterSpawned = true;
		}

		/// <summary>
		/// If every letter has been collected, the collection is reset, and the uncollected list is
		/// built again from the refreshed state. The chosen letter must have a prefab in
		/// _rocketLettersPrefabCollection, or the lookup throws.
		/// </summary>
		private GameObject GetRocketLetterToSpawn() {
			var playerState = GlobalControl.Instance.CurrentPlayerState;
			var toSpawn = playerState.RocketLetterCollectables.Where(x => !x.Collected).ToList();
			if (toSpawn.Count == 0) {
				playerState.ResetRocketLetterCollection();
			}

			toSpawn = playerState.RocketLetterCollectables.Where(x => !x.Collected).ToList();
			var indexChosen = UnityEngine.Random.Range(0, toSpawn.Count);
			var rocketLetterChosen = toSpawn[indexChosen].RocketLetter;
			return _rocketLettersPrefabCollection[rocketLetterChosen];
		}

		private void SavePreviousTerrain(GameObject terrainToSpawn) {
			// if we're above 2 then remove 1
			if (_previousTerrains.Count == NumberNotToRepeat) {
				_previousTerrains.RemoveAt(0);
			}

			_previousTerrains.Add(terrainToSpawn);
		}

		private void CollectibleSpawning() {
			if (!CollectibleSpawningEnabled || !ShouldSpawnCollectibles()) return;
			
			foreach (var collectableHolder in _collectableHolder) {
				// Each holder decides from the player x how many of its items are due; the inner
				// loop spawns them all in one pass.
				while (collectableHolder.ShouldSpawnCollectable(_player.transform.position.x)) {
					var nextSpawnPoint = collectableHolder.GetNextSpawnPoint();
					var collectable = collectableHolder.LevelCollectable;
					var collectablePrefab = collectable.GetCollectablePrefab();
					// A holder with no prefab left is switched off, and the loop moves on to the
					// next holder.
					if (collectablePrefab == null) {
						collectableHolder.DisableSpawnCollectable();
						break;
					}
					SpawnCollectable(collectablePrefab, collectable.CollectableType, nextSpawnPoint,
						collectable.SpawnHeight);
					collectableHolder.CollectableSpawned();
				}
			}
		}

		private bool ShouldSpawnCollectibles() {
			return !_endOfLevel;
		}

		private bool ShouldSpawnTerrain() {
			if (_endOfLevel) {
				return false;
			}

			// Spawns whenever the cursor is no more than StaticNumbers.XOffsetForSpawning ahead of
			// the player.
			var distanceBetweenLastSpawnAndPlayer = _nextSpawnPoint - _player.transform.position.x;
			return distanceBetweenLastSpawnAndPlayer <= StaticNumbers.XOffsetForSpawning;
		}

		private void SpawnEndPlatforms() {
			// The end platform is optional, but the portal platform is always spawned. Both are
			// spawned as EndPlatform, so they go into the static list.
			if (GetEndPlatform() != null) {
				SpawnTerrain(GetEndPlatform(), PrefabTerrainType.EndPlatform);
			}

			SpawnTerrain(GetPortalPlatform(), PrefabTerrainType.EndPlatform);
		}

		private void SpawnTerrain(GameObject terrain, PrefabTerrainType terrainType) {
			// A prefab without a configuration gets a default one. It is added before Instantiate,
			// so the new copy carries it too.
			var runningLinePrefabConfig = terrain.GetComponent<RunningLinePrefabConfiguration>();
			// this can be overriden in the specfic prefab implementation
			if (runningLinePrefabConfig == null) {
				runningLinePrefabConfig = terrain.AddComponent<RunningLinePrefabConfiguration>();
				runningLinePrefabConfig.SetDefaults();
			}

			var newTerrain = _prefabParentGO != null
				? Instantiate(terrain, _prefabParentGO.transform)
				: Instantiate(terrain);
			
			// The size is measured right after instantiation, before the move. Only differences
			// between x values are used later, so the later shift does not change them.
			var prefabMetrics = GetPrefabSize(newTerrain);
			runningLinePrefabConfig.SetSize = prefabMetrics.PrefabSize;

			// The piece's centre goes half its length past the cursor, plus a random offset from
			// the prefab's own range.
			var xSpawn = _nextSpawnPoint + runningLinePrefabConfig.HalfLength
			             + Random.Range(runningLinePrefabConfig.MinMaxXSpawnPoint.x,
				             runningLinePrefabConfig.MinMaxXSpawnPoint.y);
			var position = new Vector3(xSpawn,
				newTerrain.transform.position.y + RunningLineYOffset
				                                + Random.Range(runningLinePrefabConfig.MinMaxYSpawnPoint.x,
					                                runningLinePrefabConfig.MinMaxYSpawnPoint.y),
				newTerrain.transform.position.z + RunningLineZOffset
				                                + Random.Range(runningLinePrefabConfig.MinMaxZSpawnPoint.x,
					                                runningLinePrefabConfig.MinMaxZSpawnPoint.y));
			newTerrain.transform.position = position;
			var assetLength = new Vector3(runningLinePrefabConfig.PrefabLength, 0);
			var spawnedTerrain = new SpawnedTerrain(new AssetPointInSpace(position, assetLength), newTerrain);
			// End and portal platforms go into the static list; every other kind goes into the
			// list that the cleanup trims.
			if (terrainType == PrefabTerrainType.EndPlatform) {
				_spawnedStaticPlatforms.Add(spawnedTerrain);
			}
			else {
				_spawnedTerrains.Add(spawnedTerrain);
			}

			// The next cursor is the end of this piece's ground plus a gap. Example: the cursor is
			// 100, HalfLength is 10 and the offset is 0, so xSpawn is 110. If the ground ends 9
			// past the centre and the gap is 3, the new cursor is 110 + 9 + 3 = 122.
			_nextSpawnPoint = xSpawn + (prefabMetrics.LastXPositionOfGround - prefabMetrics.CentreXPosition) 
			                         + (DisableJumpsBetweenPrefabs ? 0.0f : GetSpawnOffsetForTerrainType(terrainType));
		}

		private float GetSpawnOffsetForTerrainType(PrefabTerrainType terrainType)
		{
			return terrainType switch
			{
				PrefabTerrainType.StartPlatform => RunningLineXOffsetPostSPlatform,
				PrefabTerrainType.RestartPlatform => RunningLineXOffsetPostRPlatform,
				_ => Random.Range(MinMaxJumpDistanceBetweenTerrains.x, MinMaxJumpDistanceBetweenTerrains.y + 1)
			};
		}

		/// <summary>
		/// Returns the x span of an object's child renderers as a Vector2, with x as the minimum
		/// and y as the maximum. A renderer that has children is measured through a recursive call;
		/// a leaf renderer uses its position plus or minus half its bounds width. It returns null
		/// if the object itself has a renderer or no span was found.
		/// </summary>
		private Vector2? GetGOMaxSize(GameObject gameObject) {
			Vector2? result = null;
			if (gameObject.GetComponent<Renderer>() == null) {
				float? minX = null;
				float? maxX = null;

				foreach (var item in gameObject.GetComponentsInChildren<Renderer>()) {
					if (item.gameObject.transform.childCount > 0) {
						var size = GetGOMaxSize(item.gameObject);
						if (size != null) {
							if (minX == null || size.Value.x < minX) {
								minX = size.Value.x;
							}

							if (maxX == null || size.Value.y > maxX) {
								maxX = size.Value.y;
							}
						}
					}
					else {
						var minXTemp = item.gameObject.transform.position.x - item.bounds.size.x / 2;
						if (minX == null || minXTemp < minX) {
							minX = minXTemp;
						}

						var maxXTemp = item.gameObject.transform.position.x + item.bounds.size.x / 2;
						if (maxX == null || maxXTemp > maxX) {
							maxX = maxXTemp;
						}
					}
				}

				if (minX != null && maxX != null) {
					result = new Vector2(minX.Value, maxX.Value);
				}
			}

			return result;
		}

		/// <summary>
		/// Measures a spawned piece in world x. With no renderer on the root, it joins the bounds
		/// of all child renderers except those tagged to be ignored. Example: children spanning -5
		/// to 15 give size 20 and centre 5. LastXPositionOfGround is the furthest right edge of any
		/// Ground-tagged child, and it is 0 if none exists.
		/// </summary>
		private PrefabMetrics GetPrefabSize(GameObject newTerrain) {
			float prefabSize = 0;
			float? minX = null;
			float? maxX = null;

			float? lastXPositionOfGround = null;
			float centreXPosition = 0;

			var newTerrainRenderer = newTerrain.GetComponent<Renderer>();
			if (newTerrainRenderer == null) {
				foreach (var item in newTerrain.GetComponentsInChildren<Renderer>()) {
					if (item.gameObject.CompareTag(StringLiterals.IgnoreTerrainStr)) {
						continue;
					}

					var minXTemp = item.bounds.min.x;
					if (minX == null || minXTemp < minX) {
						minX = minXTemp;
					}

					var maxXTemp = item.bounds.max.x;
					if (maxX == null || maxXTemp > maxX) {
						maxX = maxXTemp;
					}

					if (item.gameObject.CompareTag(StringLiterals.GroundStr)) {
						if (lastXPositionOfGround == null || maxXTemp > lastXPositionOfGround) {
							lastXPositionOfGround = maxXTemp;
						}
					}
				}

				if (maxX != null && minX != null) {
					prefabSize = maxX.Value - minX.Value;
					centreXPosition = maxX.Value - prefabSize / 2;
				}
			}
			else {
				// With a renderer on the root, only the root's bounds count, and the whole object
				// is treated as ground.
				prefabSize = newTerrainRenderer.bounds.size.x;
				lastXPositionOfGround = newTerrainRenderer.bounds.max.x;
				centreXPosition = newTerrainRenderer.bounds.center.x;
			}

			return new PrefabMetrics {
				PrefabSize = prefabSize, LastXPositionOfGround = lastXPositionOfGround ?? 0,
				CentreXPosition = centreXPosition
			};
		}

		private void RemoveOldTerrain() {
			RemoveOldTerrain(_player.transform.position.x, StaticNumbers.MinDistanceForGCTerrain, false, false);
		}

		/// <summary>
		/// Passes the list that holds normal terrain, never the static end platforms, to the shared
		/// cleanup helper.
		/// </summary>
		private void RemoveOldTerrain(float pivotXPosition, double minDistanceForGCTerrain, bool fromStartOfAsset,
			bool zeroDistanceOverride) {
			SpawningHelper.GarbageCollectPassedAssets(_spawnedTerrains, pivotXPosition, minDistanceForGCTerrain,
				fromStartOfAsset, zeroDistanceOverride);
		}

		private void RemoveMissedCollectables() {
			RemoveMissedCollectables(_player.transform.position.x, StaticNumbers.MinDistanceForGCCollectables);
		}

		private void RemoveMissedCollectables(float pivotXPosition, double minDistanceForGCCollectables) {
			SpawningHelper.GarbageCollectPassedAssets(_spawnedCollectibles, pivotXPosition, minDistanceForGCCollectables
				, false, false);
		}

		private void SpawnCollectable(GameObject collectableToSpawn, CollectableTypeEnum collectableType,
			float spawnPoint, MinMax heightSpawning) {
			// hack to use same code as in basic level spawner
			RaycastHit[] hits;
			// Casts a ray straight down from y 50, reaching as low as y -50, and keeps the highest
			// hit on an object tagged Ground.
			hits = Physics.RaycastAll(new Ray(new Vector3(spawnPoint, 50, 0), Vector3.down), 100.0F);
			float? heightFound = null;
			foreach (var hit in hits) {
				if (hit.transform.gameObject.CompareTag(StringLiterals.GroundStr)) {
					if (heightFound == null || heightFound < hit.point.y) {
						heightFound = hit.point.y;
					}
				}
			}

			if (heightFound == null) {
				heightFound = Random.Range(heightSpawning.Minimum, heightSpawning.Maximum);
			}

			// The item sits 1.2 above the found height, at the player's current z, so it lines up
			// with the player's lane.
			var position = new Vector3(spawnPoint, heightFound.Value + 1.2f, _player.transform.position.z);
			var collectable = _prefabParentGO != null
				? Instantiate(collectableToSpawn, position, collectableToSpawn.transform.rotation, _prefabParentGO.transform)
				: Instantiate(collectableToSpawn, position, collectableToSpawn.transform.rotation);
			var spawnedCollectable = new SpawnedCollectable(new AssetPointInSpace(position), collectable, collectableType);
			_spawnedCollectibles.Add(spawnedCollectable);
		}

		/// <summary>
		/// Returns the first normal terrain piece whose recorded span contains xPos, or null if
		/// none does.
		/// </summary>
		private SpawnedTerrain FindSpawnedTerrainAtPosition(float xPos) {
			SpawnedTerrain bestMatch = null;
			foreach (SpawnedTerrain asset in _spawnedTerrains) {
				if (asset.AssetPointInSpace.XStartPosition <= xPos &&
				    asset.AssetPointInSpace.XEndPosition >= xPos) {
					bestMatch = asset;
					break;
				}
			}

			return bestMatch;
		}

		public void RestartSpawnLogic() {
			var playerXPosition = _player.transform.position.x;
			// if at end of level and player go back avoid weirdness
			if (_endOfLevel) {
				var endPlatform = _spawnedStaticPlatforms.Find(x =>
					x.SpawnedTerrainGO.name.Contains(StringLiterals.EndPlatformStr) ||
					x.SpawnedTerrainGO.name.Contains(StringLiterals.PortalPlatformStr));
				if (endPlatform != null) {
					// When the end or portal platform starts less than 20 units ahead of the
					// player, the player is only moved back to the rightmost spawn point and
					// nothing is rebuilt.
					if (endPlatform.AssetPointInSpace.XStartPosition < playerXPosition + 20) {
						// teleport player to respawn position
						var spawnPoint = GetSpawnPoint();
						if (spawnPoint != null) {
							RespawnPlayerAtPosition(spawnPoint.Value);
						}

						return;
					}

					// Clears the flag so that the forced update at the end of this method can
					// spawn terrain again.
					_endOfLevel = false;
				}
			}

			var respawnPositionXPosition = playerXPosition;
			// A distance of 0 with both flags set clears the terrain and collectables around the
			// player's current x before the rebuild.
			RemoveOldTerrain(respawnPositionXPosition, 0, true, true);
			RemoveMissedCollectables(respawnPositionXPosition, 0);
			var restartPlatform = GetRestartPlatform();
			// Going through SpawnTerrain moves the cursor past the restart platform and adds the
			// post-restart gap.
			SpawnTerrain(restartPlatform, PrefabTerrainType.RestartPlatform);
			var runningLinePrefabConfig = restartPlatform.GetComponent<RunningLinePrefabConfiguration>();
			var prefabMetrics = GetPrefabSize(restartPlatform);
			runningLinePrefabConfig.SetSize = prefabMetrics.PrefabSize;
			// A second copy is placed with its pivot half its length behind the player, at the
			// base running height.
			var position = new Vector3(respawnPositionXPosition - (runningLinePrefabConfig.PrefabLength / 2),
				RunningLineYOffset);
			var newTerrain = _prefabParentGO != null
				? Instantiate(restartPlatform, position, Quaternion.identity, _prefabParentGO.transform)
				: Instantiate(restartPlatform, position, Quaternion.identity);
			var assetLength = new Vector3(runningLinePrefabConfig.PrefabLength, 0);
			var spawnedAssetPointInSpace =
				new AssetPointInSpace(position, assetLength);
			_spawnedTerrains.Add(new SpawnedTerrain(spawnedAssetPointInSpace, newTerrain));

			// Prefers the rightmost spawn marker in the scene. If there is none, the player lands
			// one unit inside the left edge measured from this copy's position.
			var spawnPosition = GetSpawnPoint();
			if (spawnPosition != null) {
				RespawnPlayerAtPosition(spawnPosition.Value);
			}
			else {
				RespawnPlayerAtPosition(position.x - (runningLinePrefabConfig.HalfLength) + 1);
			}

			runningLinePrefabConfig.SetSize = prefabMetrics.PrefabSize;
			// Fills terrain ahead of the player at once instead of waiting for the timer.
			Update(true);
		}

		/// <summary>
		/// Scans the whole scene for spawn-position tags and returns the one with the largest x, or
		/// null if there are none.
		/// </summary>
		private Vector3? GetSpawnPoint() {
			var spawnPoints = GameObject.FindGameObjectsWithTag(StringLiterals.SpawnPosition);
			Vector3? spawnPointVector = null;
			foreach (var spawnPoint in spawnPoints) {
				if (spawnPointVector == null || spawnPoint.transform.position.x > spawnPointVector.Value.x) {
					spawnPointVector = spawnPoint.transform.position;
				}
			}

			return spawnPointVector;
		}

		private void RespawnPlayerAtPosition(float xPosition) {
			// z is set to 0 here, unlike the Vector3 overload, which keeps the marker's own z.
			_player.transform.position = new Vector3(xPosition, RunningLineYOffset + 0.5f);
			_player.GetComponent<PlayerMove>().BBRocketRebirth();
		}

		private void RespawnPlayerAtPosition(Vector3 position) {
			_player.transform.position = position;
			_player.GetComponent<PlayerMove>().BBRocketRebirth();
		}

		private GameObject GetRestartPlatform() {
			// First throws if no static prefab has this name; the same holds for the start and
			// portal lookups below.
			return _staticPrefabs.First(x => x.name == StringLiterals.RestartPlatformStr);
		}

		private GameObject GetStartPlatform() {
			return _staticPrefabs.First(x => x.name == StringLiterals.StartPlatformStr);
		}

		// For debug levels this may not exist, not all levels are required to have an end.
		private GameObject GetEndPlatform() {
			if (_staticPrefabs.Count(x => x.name == StringLiterals.EndPlatformStr) <= 0) {
				return null;
			}

			return _staticPrefabs.First(x => x.name == StringLiterals.EndPlatformStr);
		}

		private GameObject GetPortalPlatform() {
			return _staticPrefabs.First(x => x.name == StringLiterals.PortalPlatformStr);
		}
	}
}
