/*
 * Runs the game-over screen: it offers a continue, either by a rewarded ad or by spending a fusion
 * cell, and otherwise leads to the rank-up and summary panels. SetupView fills the panel, but if
 * the player is already on a second life it jumps straight to ViewSummaryClicked. Both ways of
 * continuing end in RestartRocketRunning, which sets OnSecondLife so a later death cannot continue
 * again, and restarts spawning on the tagged LevelSpawning. Each call to ViewSummaryClicked shows
 * one pending rank-up, and once none remain it shows the summary.
 */
using System.Linq;
using Base;
using Game.Rank;
using Levels.Procedural;
using State;
using Shop.Accessories.Bundle;
using UX;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game.Managers
{
	public class GameOverActions : MonoBehaviour
	{
		public GameObject FailureWindow;
		public GameObject SkippedWindow;
		public GameObject GameOverPanel;
		public GameObject SummaryPanel;
		public GameObject ReplayPanel;
		public Button ExtraLifeConsumableButton;
		
		public Image ExtraLifeConsumableButtonEnabled;
		public Image ExtraLifeConsumableButtonDisabled;
		public Image ExtraLifeAdvertButtonEnabled;
		public Image ExtraLifeAdvertButtonDisabled;

		public GameObject CollectableIconPrefab;
		
		public GameObject CollectableIconEmptyPrefab;
		public GameObject AtRiskCollectablesPanel;
		public Text ExtraLifeConsumableTextEnabled;
		public Text ExtraLifeConsumableTextDisabled;
		public GameObject SecondLifeAdvertPanel;
		public GameObject SecondLifeNoAdvertsPanel;
		
		public GameObject RankUpPanel;
		
		
		// Use this for initialization    
		void Start()
		{
			if (Advertisement.isSupported)
			{
				// The second argument false initialises ads outside test mode.
				Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
			}
		}

		public void SetupView()
		{

			if (GlobalControl.Instance.CurrentPlayerState.OnSecondLife)
			{
				ViewSummaryClicked();
				return;
			}
			
			
			// Because of the early return above, OnSecondLife is false here, so the replay panel
			// is always shown.
			ReplayPanel.SetActive(!GlobalControl.Instance.CurrentPlayerState.OnSecondLife);
			
			SecondLifeAdvertPanel.SetActive(!GlobalControl.Instance.DisableAds);
			SecondLifeNoAdvertsPanel.SetActive(GlobalControl.Instance.DisableAds);
			
			// With a balance of 0 the disabled button is shown with the text "CONTINUE (0)" and
			// cannot be clicked.
			bool hasConsumable = GlobalControl.Instance.FusionCellBalance > 0;
			ExtraLifeConsumableButtonEnabled.gameObject.SetActive(hasConsumable);
			ExtraLifeConsumableButtonDisabled.gameObject.SetActive(!hasConsumable);

			ExtraLifeConsumableButton.interactable = hasConsumable;
			// The CRLF puts the count on a second line under the label.
			string extraLifeConsumableBalanceText = "CONTINUE\r\n (" + GlobalControl.Instance.FusionCellBalance+ ")";

			if (hasConsumable)
			{
				ExtraLifeConsumableTextEnabled.text = extraLifeConsumableBalanceText;
			}
			else
			{
				ExtraLifeConsumableTextDisabled.text = extraLifeConsumableBalanceText;
			}
			

			// Clears any skip or failure message left over from an earlier ad attempt.
			SkippedWindow.SetActive(false);
			FailureWindow.SetActive(false);
			
			ExtraLifeAdvertButtonEnabled.gameObject.SetActive(true); //Currently there will always be an ad


			PlayerState playerState = GlobalControl.Instance.CurrentPlayerState;
			// Adds one icon for each accessory unlocked this level, or a single empty-slot icon
			// when there are none.
			if (playerState.AccessoryUnlocksForLevel.Count > 0)
			{
				foreach (IAccessoryUnlockConfig config in playerState.AccessoryUnlocksForLevel)
				{
					GameObject newIcon = Instantiate(CollectableIconPrefab, AtRiskCollectablesPanel.transform);
					newIcon.GetComponent<Scoring.LevelSummaryCollectableHolder>().CollactableImage.sprite = config.FIconSprite;
				}
			} else {
				Instantiate(CollectableIconEmptyPrefab, AtRiskCollectablesPanel.transform);
				
			}
		}

		/// <summary>
		/// If ads are unsupported or no rewarded video is ready, the player continues without
		/// watching anything.
		/// </summary>
		public void WatchAdvertToCarryOn()
		{
			if (Advertisement.isSupported)
			{
				if (Advertisement.IsReady("rewardedVideo"))
				{
					ShowOptions options = new ShowOptions {resultCallback = HandleAdvertResult};
					Advertisement.Show("rewardedVideo", options);
				}
				else
				{
					RestartRocketRunning();
				}
			}
			else
			{
				RestartRocketRunning();
			}
		}

		/// <summary>
		/// Only a finished ad grants the continue; a skipped or failed ad leaves the player on the
		/// game-over screen with a message window open.
		/// </summary>
		public void HandleAdvertResult(ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					RestartRocketRunning();
					break;
				case ShowResult.Skipped:
					SkippedWindow.SetActive(true);
					break;
				case ShowResult.Failed:
					FailureWindow.SetActive(true);
					break;
			}
		}

		public void RestartRocketRunning()
		{
			GlobalControl.Instance.CurrentPlayerState.OnSecondLife = true;
			LevelSpawning levelConfiguration = GameObject.FindGameObjectWithTag(StringLiterals.LevelConfiguration).GetComponent<LevelSpawning>();

			if (levelConfiguration != null)
			{
				levelConfiguration.RestartSpawnLogic();
			}
		}

		public void CloseWindow(GameObject sender)
		{
			sender.SetActive(false);
		}

		/// <summary>
		/// The balance is not checked here; SetupView makes this button interactable only when the
		/// balance is above zero.
		/// </summary>
		public void UseSecondLifeConsumable()
		{
			GlobalControl.Instance.FusionCellBalance -= 1;
			RestartRocketRunning();
		}

		public void ViewSummaryClicked()
		{
			RankUpPanel.SetActive(false);
			Game.Player.PlayerXP playerXp = GlobalControl.Instance.CurrentPlayerState.PlayerXP;
			
			if (playerXp.GoneUpInLevel)
			{
				RankUpPanel.SetActive(true);
				RankUnlockedManager rankUnlockedManager = RankUpPanel.GetComponent<RankUnlockedManager>();

				// GoneUpInLevel is true only while LevelsGained has entries, so First() has an
				// element to return.
				int levelGained = playerXp.LevelsGained.First();
				rankUnlockedManager.SetupView(levelGained);
				// Removes this rank from the queue, so the next click shows the next rank-up or,
				// once the queue is empty, the summary.
				playerXp.ProcessedXPLevelGains(levelGained);
			}
			else
			{
				GameOverPanel.SetActive(false);
				SummaryPanel.SetActive(true);
				
				LevelSummaryCalculator levelSummaryCalculator = SummaryPanel.GetComponent<LevelSummaryCalculator>();
				if (levelSummaryCalculator != null)
				{
					levelSummaryCalculator.CalculateSummary();
				}
			}
		}

	}
}
