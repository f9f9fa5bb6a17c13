using System.Linq;
using Base;
using Enums;
using Events;
using Levels.Collectables;
using Shop.Accessories.Bundle;
using State;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scoring
{
	public class LevelSummaryCollectableHolder : MonoBehaviour
	{
		public Image CollactableImage;
	}
	
	public class PortalPoints : MonoBehaviour
	{
		public int XPGained = 250;
		public int ScoreGain = 1000;
	}
	
	public class Scoring : MonoBehaviour
	{
		
		private float _pointsRefreshTime = StaticNumbers.ScoreRefreshTime;
		public Text TokenTextGo;
		public Text ScoreTextGo;
		public Text MultiplierTextGo;

		public Text ZoneTextGO;
		public RocketLetterCollectableHolder[] RocketCollectableLetters;
		public GameObject CollectedItemPrefab;
		public GameObject CollectedItemParent;
		public Image DistanceForeground;
        private GameObject _bbRocket; // hold the player instance
		private float _playersLastXPosition;
		private PlayerState _playerState;
		private float _points;
		private float? _playerStartPosition;
	    private MotionState _motionState;

	    // Use this for initialization
		private void Start()
		{

			// initialise all variables, invoked at beginning of the level
			_bbRocket = FindPlayer(); // grab a reference to the rocket with boomBotRocket script
			_playerState = GlobalControl.Instance.CurrentPlayerState;
		    _motionState = _bbRocket.GetComponent<MotionState>();
			_points = 0;

			GlobalControl.Instance.CurrentPlayerState.CollectedItemEvent += CurrentPlayerStateOnCollectedItemEvent;
			ZoneTextGO.text = "Z" + GlobalControl.Instance.CurrentPlayerState.SessionZone;
			MultiplierTextGo.text = GlobalControl.Instance.CurrentPlayerState.SessionMultiplier + "x";
		}

		private void CurrentPlayerStateOnCollectedItemEvent(object sender, CollectedItemEventArgs e)
		{
			if (this == null) return; // the player state outlives this HUD's level
			GameObject newIcon = Instantiate(CollectedItemPrefab, CollectedItemParent.transform);
			newIcon.GetComponent<LevelSummaryCollectableHolder>().CollactableImage.sprite = e.UnlockConfig.IconSprite;
		}


		// Finds the rocketlauncher in the scene
		GameObject FindPlayer()
		{
			return GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
		}

		// Update is called once per frame
		private void Update()
		{
			// at restart there is a small period in which the player is not instantly set up so we have to do this - quick fix
			if (_bbRocket == null) // quick fix because when we die and start from beginning sometimes its notinstantiated immediately
			{
				_bbRocket = FindPlayer();
				if (_bbRocket == null) return;
                _motionState = _bbRocket.GetComponent<MotionState>();
				_playerStartPosition = _playersLastXPosition = _bbRocket.transform.position.x;
			}

			if (_playerStartPosition == null)
			{
				_playerStartPosition = _playersLastXPosition = _bbRocket.transform.position.x;
			}


			if (_motionState.GetMotionState == BoomBotRunningStateEnum.Won)
			{

				_playerState.LevelEnd(true);
				GlobalControl.Instance.LoadNextLevel();
				return;
			}


			// update points regularly
			_pointsRefreshTime -= Time.deltaTime;

			if (_pointsRefreshTime < 0.01)
			{

				// adding points equal to a points per tile unit of distance (must be converted into a whole number to avoid errors)
				_points += (_bbRocket.transform.position.x - _playersLastXPosition) * StaticNumbers.ScorePerMRun;

				if (_points > 1)
				{
					int remainder = (int)_points;
					_points -= remainder; // so ref value is not lost completely
					_playerState.ChangeScore(remainder);
				}


				// get current position of the rocket automatically
				_playersLastXPosition = _bbRocket.transform.position.x;

				//Update the amount we have run differently due to dying
				_playerState.UpdateDistanceRun(_bbRocket.transform.position.x - (float) _playerStartPosition - _playerState.LevelDistanceRun);
				
				// reset the refresh of point timer
				_pointsRefreshTime = StaticNumbers.ScoreRefreshTime;
				foreach (SingleRocketLetterHolder singleRocketLetterCollectable in _playerState.RocketLetterCollectables)
				{
					bool collected = singleRocketLetterCollectable.Collected;
					switch (singleRocketLetterCollectable.RocketLetter)
					{
						case RocketLetterCollectableEnum.R:
							RocketCollectableLetters[0].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[0].Prefabs[1].SetActive(collected);
							break;
						case RocketLetterCollectableEnum.O:
							RocketCollectableLetters[1].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[1].Prefabs[1].SetActive(collected);
							break;
						case RocketLetterCollectableEnum.C:
							RocketCollectableLetters[2].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[2].Prefabs[1].SetActive(collected);
							break;
						case RocketLetterCollectableEnum.K:
							RocketCollectableLetters[3].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[3].Prefabs[1].SetActive(collected);
							break;
						case RocketLetterCollectableEnum.E:
							RocketCollectableLetters[4].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[4].Prefabs[1].SetActive(collected);
							break;
						case RocketLetterCollectableEnum.T:
							RocketCollectableLetters[5].Prefabs[0].SetActive(!collected);
							RocketCollectableLetters[5].Prefabs[1].SetActive(collected);
							break;
					}
				}
			}
		}

		//**********************The OnGUI function will apply when the Screen needs to be re-drawn*************************
		private void OnGUI()
		{
		    TokenTextGo.text = _playerState.LevelTokenCount.ToString();
		    ScoreTextGo.text = _playerState.LevelScore.ToString();

		    double percentage = _playerState.LevelDistanceRun / 600;
		    
		    DistanceForeground.fillAmount = (float)percentage;
		}
	}
}
