using System;
using System.Collections.Generic;
using Base;
using Enums;
using Events;
using Game.Player;
using Game.Scoring;
using Levels.Collectables;
using Shop.Accessories.Bundle;
using UnityEngine;

namespace State
{
    public class PlayerState
    {
        private int _playerDeaths;
        
        private List<IAccessoryUnlockConfig> _accessoryUnlocksForLevel;
        private List<IAccessoryUnlockConfig> _accessoryUnlocksForSession;
        public bool OnSecondLife;
        private PlayerXP _playerXP;
        private int _playerXPLevelAtStartOfLevel;
        
        #region Level Stats

        /// <summary>
        /// Level Token count - is saved to the player's database on completion of the level.
        /// </summary>
        public int LevelTokenCount { get; private set; }
        /// <summary>
        /// Level score - is saved to the player's database on completion of the level.
        /// </summary>
        public int LevelScore { get; private set; }
        /// <summary>
        /// Distance run in this level - is saved to the player's database on completion of the level.
        /// </summary>
        public double LevelDistanceRun { get; private set; }

        /// <summary>
        /// Number of jumps made in this level.
        /// </summary>
        public int LevelJumpNumber { get; private set; }

        public List<IAccessoryUnlockConfig> AccessoryUnlocksForLevel { get { return _accessoryUnlocksForLevel ?? (_accessoryUnlocksForLevel = new List<IAccessoryUnlockConfig>()); } }
        

        #endregion

        #region Session Stats

        /// <summary>
        /// Cassette count for the entire session.
        /// <remarks>After dying the count is reset to zero.</remarks>
        /// </summary>
        public int SessionCasetteCount { get; private set; }
        /// <summary>
        /// Score for the entire session.
        /// <remarks>After dying the count is reset to zero.</remarks>
        /// </summary>
        public int SessionScore { get; private set; }
        /// <summary>
        /// Distance for the entire session.
        /// <remarks>After dying the count is reset to zero.</remarks>
        /// </summary>
        public double SessionDistanceRun { get; private set; }
        /// <summary>
        /// Zone for the entire session.
        /// <remarks>After dying the zone is reset to one.</remarks>
        /// </summary>
        public int SessionZone { get; private set; }
        /// <summary>
        /// Jump count for the entire session.
        /// <remarks>After dying the count is reset to zero.</remarks>
        /// </summary>
        public int SessionJumpNumber { get; private set; }
        /// <summary>
        /// Furthest jumped during the session
        /// </summary>
        public float SessionFurtherstJump { get; private set; }
        /// <summary>
        /// Time Player has played in session
        /// </summary>
        public float SessionTime { get; private set; }
        /// <summary>
        /// Unlocked abilities
        /// </summary>
        public List<IAccessoryUnlockConfig> AccessoryUnlocksForSession { get { return _accessoryUnlocksForSession ?? (_accessoryUnlocksForSession = new List<IAccessoryUnlockConfig>()); } }

        /// <summary>
        /// Current point at which players last jump started
        /// </summary>
        private float _positionOfStartOfJump;

        #endregion

        #region Player Stats

        /// <summary>
        /// Player total score
        /// </summary>
        public int TotalScore { get; private set; }
        /// <summary>
        /// Player total distance run
        /// </summary>
        public double TotalDistanceRun { get; private set; }
        /// <summary>
        /// Player total tokens collected
        /// </summary>
        public int TotalTokensCollected { get; private set; }
        /// <summary>
        /// Player token balance
        /// </summary>
        public int TokensBalance { get; private set; }
        /// <summary>
        /// Distance of last death
        /// </summary>
        public double DistanceOfLastDeath { get; private set; }
        /// <summary>
        /// Rocket Collectables issued on completion if cassettes are collected
        /// </summary>
        public SingleRocketLetterHolder[] RocketLetterCollectables { get; private set; }

        public PlayerXP PlayerXP { get { return _playerXP ?? (_playerXP = new PlayerXP()); } private set { _playerXP = value; } }
        public double SessionMultiplier { get; private set; } 

        #endregion

        public PlayerState()
        {
            SetPlayerDetails();
            ResetLevelStats();
		    ResetSessionStats();
        }

        private void SetPlayerDetails()
        {
            try
            {
                var playerData = GlobalControl.Instance.GetPlayerData();

                TotalScore = playerData.TotalScore;
                TotalDistanceRun = playerData.TotalDistanceRun;
                TotalTokensCollected = playerData.TotalTokensCollected;
                DistanceOfLastDeath = playerData.DistanceOfLastDeath;
                RocketLetterCollectables = playerData.RocketLetterCollectables
                    ?? SingleRocketLetterHolder.CreateHolder();
                PlayerXP = playerData.PlayerXP;
                TokensBalance = playerData.TokenBalance;
                SessionMultiplier = 1f;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void TokensCollected()
        {
            LevelTokenCount++;
            SessionCasetteCount++;

        }

        public void ChangeScore(int points)
        {
            LevelScore += points;
            SessionScore += points;
        }

        /// <summary>
        /// Updates the distance run.
        /// </summary>
        /// <param name="deltaDistance">The delta distance.</param>
        public void UpdateDistanceRun(double deltaDistance)
        {
            LevelDistanceRun += deltaDistance;
            SessionDistanceRun += deltaDistance;
        }

        public void PlayerJumped()
        {
            LevelJumpNumber++;
            SessionJumpNumber++;
        }

        public void LevelEnd(bool portalJump)
        {
            //Add level stats to the total stats as level has been completed
            TotalScore += LevelScore;
            TotalDistanceRun += LevelDistanceRun;
            int completedTokens = (int) Math.Floor((LevelTokenCount * SessionMultiplier) *
                                  (GlobalControl.Instance.GetTokenMultiplier ? 2 : 1));
            TotalTokensCollected += completedTokens;
            TokensBalance = GlobalControl.Instance.TokenBalance + completedTokens;
            DistanceOfLastDeath = LevelDistanceRun;
            SessionZone++;
            SessionTime += GlobalControl.Instance.TimeForSession;


            UpdatePlayerData();

            if (portalJump)
            {
                SaveUnlockedAccessories();
                SessionMultiplier += 0.1;
            }

            ResetLevelStats();

            if (!portalJump)
            {
                ResetSessionStats();
                OnSecondLife = false;
            }
        }

        private void SaveUnlockedAccessories()
        {
            GlobalControl.Instance.UnlockAccessories(AccessoryUnlocksForLevel);
            AccessoryUnlocksForSession.AddRange(AccessoryUnlocksForLevel);
        }

        private void ResetSessionStats()
        {
            SessionCasetteCount = 0;
            SessionScore = 0;
            SessionDistanceRun = 0;
            SessionZone = 1;
            SessionJumpNumber = 0;
            SessionTime = 0f;
            PlayerXP.SessionXP = 0;
            SessionMultiplier = 1.0f;
            _accessoryUnlocksForSession = new List<IAccessoryUnlockConfig>();
        }

        public void PlayerDied()
        {
            _playerDeaths++;
        }

        private void ResetLevelStats()
        {
            LevelTokenCount = 0;
            LevelScore = 0;
            LevelDistanceRun = 0;
            LevelJumpNumber = 0;
            _playerDeaths = 0;
            _accessoryUnlocksForLevel = new List<IAccessoryUnlockConfig>();
        }

        private void UpdatePlayerData()
        {
            PlayerData playerData = GlobalControl.Instance.GetPlayerData();

            playerData.DistanceOfLastDeath = DistanceOfLastDeath;
            playerData.TotalTokensCollected = TotalTokensCollected;

            playerData.TotalDistanceRun = TotalDistanceRun;

            if (SessionDistanceRun > playerData.FurthestDistance)
            {
                playerData.FurthestDistance = SessionDistanceRun;
            }

            playerData.TotalDeaths += _playerDeaths;
            playerData.TotalScore = TotalScore;
            playerData.PlayerXP = PlayerXP;

            playerData.RocketLetterCollectables = RocketLetterCollectables;
            playerData.TokenBalance = TokensBalance;

            playerData.TotalJumps += LevelJumpNumber;
            if (SessionFurtherstJump > playerData.FurthestJump)
            {
                playerData.FurthestJump = SessionFurtherstJump;
            }
            playerData.TotalZones++;
            if (SessionZone > playerData.FurthestZone)
            {
                playerData.FurthestZone = SessionZone;
            }
            playerData.TimePlayed += GlobalControl.Instance.TimeForSession;
            GlobalControl.Instance.SavePlayerData();
        }

        /// <summary>
        /// Player collects a Rocket Collectable
        /// </summary>
        /// <param name="letter">The letter of the Collectable.</param>
        public void UnlockRocketLetter(RocketLetterCollectableEnum letter)
        {
            switch (letter)
            {
                case RocketLetterCollectableEnum.R:
                    RocketLetterCollectables[0].Collected = true;
                    break;
                case RocketLetterCollectableEnum.O:
                    RocketLetterCollectables[1].Collected = true;
                    break;
                case RocketLetterCollectableEnum.C:
                    RocketLetterCollectables[2].Collected = true;
                    break;
                case RocketLetterCollectableEnum.K:
                    RocketLetterCollectables[3].Collected = true;
                    break;
                case RocketLetterCollectableEnum.E:
                    RocketLetterCollectables[4].Collected = true;
                    break;
                case RocketLetterCollectableEnum.T:
                    RocketLetterCollectables[5].Collected = true;
                    break;
            }

            GlobalControl.Instance.RocketLetterCollectables = RocketLetterCollectables;
            GlobalControl.Instance.SavePlayerData();

            bool allCollected = true;
            foreach (SingleRocketLetterHolder letterHolder in RocketLetterCollectables)
            {
                if (!letterHolder.Collected)
                {
                    allCollected = false;
                    break;
                }
            }

            if (allCollected)
            {
                GlobalControl.Instance.LoadBonusLevel();
            }
        }

        public void ResetRocketLetterCollection()
        {
            RocketLetterCollectables =
                GlobalControl.Instance.RocketLetterCollectables = SingleRocketLetterHolder.CreateHolder();
            GlobalControl.Instance.SavePlayerData();
        }

        public void AddLevelUnlockable(Shop.Accessories.Bundle.AccessoryUnlockConfig accessoryUnlockConfig)
        {
            if (!AccessoryUnlocksForLevel.Contains(accessoryUnlockConfig))
            {
                AccessoryUnlocksForLevel.Add(accessoryUnlockConfig);
            }

            if (CollectedItemEvent != null)
            {
                CollectedItemEvent(this, new CollectedItemEventArgs(accessoryUnlockConfig));
            }
        }

        public event CollectedItemEvent CollectedItemEvent;
        #region Jump methods

        public void StartJump(float positionX)
        {
            PlayerJumped();
            _positionOfStartOfJump = positionX;
        }

        public void EndJump(float positionX)
        {
            float distanceJumped = positionX - _positionOfStartOfJump;

            if (distanceJumped < 0)
            {
                distanceJumped = 0;
            }

            UpdateDistanceJumped(distanceJumped);
        }

        private void UpdateDistanceJumped(float distanceJumped)
        {
            if (distanceJumped > SessionFurtherstJump)
            {
                SessionFurtherstJump = distanceJumped;
            }
        }

        #endregion
    }
}
