/*
 * Serializable save record of the player's totals, balances, unlocks and flags, plus PlayerXP for
 * rank progress. Collection properties create their backing field on first read, so a record whose
 * field is null still yields an empty collection. DailyBonusStatus defaults to seven locked days,
 * and Consumables defaults to SecondLife at 0. PlayerXP.AddXP raises CurrentLevel past as many
 * thresholds as the XP crosses and queues each new level in LevelsGained, which the UI drains
 * through ProcessedXPLevelGains.
 */
using System;
using System.Collections.Generic;
using Base;
using Enums;
using Levels.Collectables;
using Shop.Accessories.Persistence;
using UnityEngine;

namespace Game.Player
{
	[Serializable]
	public class PlayerData
	{
		public int TotalScore;
		public double TotalDistanceRun;
		public int TotalTokensCollected;
		
		public int TokenBalance
		{
			get { return _tokenBalance;}
			set 
			{
				_tokenBalance = value;

				// MostTokens is kept as the highest balance ever set; lowering the balance never
				// lowers it.
				if (_tokenBalance >= MostTokens)
				{
					MostTokens = _tokenBalance;
				}
			}
		}

		public bool TokenMultiplierBonus;
		
		public int FusionCellBalance
		{
			get { return _fusionCellBalance;}
			set 
			{
				_fusionCellBalance = value;
			}
		}

		private int _tokenBalance;
		
		private int _fusionCellBalance;

		private List<string> _userAppliedAccessory;
		private List<string> _userAppliedLockedAccessory;
		public double DistanceOfLastDeath;

		private Dictionary<string,UnlockedBundle> _unlockedBundles;
		private List<string> _unlockedStandaloneAccessories;



		private Dictionary<int, DailyBonusEnum> _dailyBonusStatus;
		public float FurthestJump;

		private Dictionary<OutfitTypeEnum, string> _equippedAccessories;

		private PlayerXP _playerXP;
		public SingleRocketLetterHolder[] RocketLetterCollectables;

		private Dictionary<ConsumableTypeEnum, int> _consumables;
		private List<DLCPackEnum> _paidForDLCPacks;

		public List<string> UserAppliedAccessory
		{
			get { return _userAppliedAccessory ?? (_userAppliedAccessory = new List<string>()); }
		}

		public List<string> UserAppliedLockedAccessory
		{
			get { return _userAppliedLockedAccessory ?? (_userAppliedLockedAccessory = new List<string>()); }
		}

		public bool AllAccessoriesUnlocked;

		public Dictionary<int, DailyBonusEnum> DailyBonusStatus
		{
			get
			{
				return _dailyBonusStatus ?? (_dailyBonusStatus = new Dictionary<int, DailyBonusEnum>
				{
					{1, DailyBonusEnum.Locked},
					{2, DailyBonusEnum.Locked},
					{3, DailyBonusEnum.Locked},
					{4, DailyBonusEnum.Locked},
					{5, DailyBonusEnum.Locked},
					{6, DailyBonusEnum.Locked},
					{7, DailyBonusEnum.Locked},
				});
			}
		}

		public Dictionary<string,UnlockedBundle> UnlockedBundles
		{
			get { return _unlockedBundles ?? (_unlockedBundles = new Dictionary<string, UnlockedBundle>()); }
		}

		public Dictionary<OutfitTypeEnum, string> EquippedAccessories
		{
			get { return _equippedAccessories ?? (_equippedAccessories = new Dictionary<OutfitTypeEnum, string>()); }
		}

		public PlayerXP PlayerXP
		{
			get { return _playerXP ?? (_playerXP = new PlayerXP()); }
			set { _playerXP = value; }
		}
		public int TotalJumps;
		public int TotalZones;
		public int TotalDeaths;
		public int FurthestZone;
		public double FurthestDistance;
		

		public Dictionary<ConsumableTypeEnum, int> Consumables
		{
			get
			{
				return _consumables ?? (_consumables = new Dictionary<ConsumableTypeEnum, int>
				{
					{ConsumableTypeEnum.SecondLife, 0},
				});
			}
		}

		public List<string> UnlockedStandaloneAccessories
		{
			get { return _unlockedStandaloneAccessories ?? (_unlockedStandaloneAccessories = new List<string>()); }
		}

		public List<DLCPackEnum> PaidForDLCPacks
		{
			get { return _paidForDLCPacks ?? (_paidForDLCPacks = new List<DLCPackEnum>()); }
		}

		public int MostTokens;

		public double TimePlayed;

		public bool SeenLimitedTimeOffer;
		public bool PlayedTutorial;
		public bool FirstTimeDailyBonus;
		public bool DisableAds;

		public bool XPMultiplier;
		public bool EverythingUnlocked;
		public bool InstagramVisited;
		public bool TwitterVisited;
		public bool FacebookVisited;
	}

	[Serializable]
	public class PlayerXP
	{
		public int CurrentLevel;
		public float TotalXP;
		private float _percentageThroughLevel;
		private bool _needsRecalculating = true;
		public int MaxXPForCurrentLevel;
		public int XPForStartOfLevel;

		public bool GoneUpInLevel;
		/// <summary>
		/// XP needed for level 1, and the base that later level costs are scaled from.
		/// </summary>
		private readonly int _initialLevelValue = 250;
		private List<int> _levelsGained;

		public List<int> LevelsGained
		{
			get { return _levelsGained ?? (_levelsGained = new List<int>()); }
		}

		public float SessionXP;

		public PlayerXP()
		{
			CurrentLevel = 0;
			TotalXP = 0;
			XPForStartOfLevel = 0;
			MaxXPForCurrentLevel = _initialLevelValue;
		}

		public void ProcessedXPLevelGains(int rank)
		{
			LevelsGained.Remove(rank);
			GoneUpInLevel = LevelsGained.Count > 0;
		}

		public void AddXP(float XP)
		{
			// XP is doubled while GlobalControl's XPMultiplier is on, before it reaches either the
			// session or the total.
			XP *= GlobalControl.Instance.XPMultiplier ? 2 : 1;
			
			SessionXP += XP;
			TotalXP += XP;
			_needsRecalculating = true;

			// The loop allows several levels per call. From a new PlayerXP, adding 700 gives level
			// 1 with a max of 582, then level 2 with a max of 1024, and stops there with
			// LevelsGained holding [1, 2].
			while (TotalXP >= MaxXPForCurrentLevel)
			{
				GoneUpInLevel = true;
				CurrentLevel++;
				LevelsGained.Add(CurrentLevel);
				XPForStartOfLevel = MaxXPForCurrentLevel;
				MaxXPForCurrentLevel = CalculateXPThresholdForLevel();
			}

		}

		private int CalculateXPThresholdForLevel()
		{
			return XPThresholdForLevel(CurrentLevel + 1);
		}

		/// <summary>
		/// Returns the total XP needed to reach a level: the sum over k from 1 to level of
		/// floor(250 * 1.33^(k-1)). For example, level 2 needs 250 + 332 = 582. Recursion depth
		/// equals the level.
		/// </summary>
		private int XPThresholdForLevel(int level)
		{
			if (level == 1)
				return _initialLevelValue;

			return (int)Math.Floor(_initialLevelValue * Math.Pow(1.33, level - 1)) + XPThresholdForLevel(level - 1);
		}

		public float CalculatePercentageThroughCurrentLevel()
		{
			if (_needsRecalculating)
			{
				// This gives the fraction of the current level completed. TotalXP is a float, so
				// the division is not integer. For example, (700 - 582) / (1024 - 582) is about
				// 0.27. The result is cached until AddXP marks it stale.
				_percentageThroughLevel = (TotalXP - XPForStartOfLevel)/(MaxXPForCurrentLevel - XPForStartOfLevel);
				_needsRecalculating = false;
			}

			return _percentageThroughLevel;
		}
	}
}
