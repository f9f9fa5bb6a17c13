/*
 * Fixed table of rewards, in fusion cells and tokens, granted on reaching ranks 1 through 20. The
 * lookup returns null for any rank outside that range, including 0 or anything above 20.
 */
using System.Collections.Generic;
using Base;
using Game.Player;
using Levels.Collectables;
using Shop.Accessories.Bundle;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Rank
{
	public class RankLevelConsumableUnlock
	{
		public int FusionCells;
		public int Tokens;
	}
	
	public static class RankLevelUnlock
	{
		/// <summary>
		/// Keys line up with the CurrentLevel values that PlayerXP.AddXP places in LevelsGained,
		/// starting at 1.
		/// </summary>
		private static readonly Dictionary<int, RankLevelConsumableUnlock> RankConsumables =
			new Dictionary<int, RankLevelConsumableUnlock>
			{
				{1, new RankLevelConsumableUnlock { FusionCells = 3, Tokens = 50 }},
				{2, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 25 }},
				{3, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{4, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 75 }},
				{5, new RankLevelConsumableUnlock { FusionCells = 3, Tokens = 25 }},
				{6, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 100 }},
				{7, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 25 }},
				{8, new RankLevelConsumableUnlock { FusionCells = 3, Tokens = 25 }},
				{9, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{10, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{11, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{12, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 50 }},
				{13, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 50 }},
				{14, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{15, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 50 }},
				{16, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{17, new RankLevelConsumableUnlock { FusionCells = 4, Tokens = 50 }},
				{18, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 50 }},
				{19, new RankLevelConsumableUnlock { FusionCells = 2, Tokens = 50 }},
				{20, new RankLevelConsumableUnlock { FusionCells = 1, Tokens = 50 }},
			};

		/// <summary>
		/// Returns the shared table entry itself, so a caller that changes its fields changes the
		/// reward for every later lookup.
		/// </summary>
		public static RankLevelConsumableUnlock GetRankItemUnlockForNewLevel(int level)
		{
			if (!RankConsumables.ContainsKey(level))
				return null;

			return RankConsumables[level];
		}
	}
}
