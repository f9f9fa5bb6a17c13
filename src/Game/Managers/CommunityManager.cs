/*
 * Rewards the player once per social network and opens that network's page. Each click handler
 * adds a reward to the shared GlobalControl balances, sets the matching visited flag so Awake
 * greys the button out on later loads, disables the button, and starts a coroutine. The coroutine
 * tries the native app link first, waits a second, and opens the web page only if
 * OnApplicationPause has not set _leftApp meanwhile. The three coroutines share that one flag, and
 * whichever one sees it set clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Managers
{
	public class CommunityManager : MonoBehaviour
	{
		public Button FacebookButton;

		public Button InstagramButton;
		public Button TwitterButton;
		
		/// <summary>
		/// Set only by OnApplicationPause; a true value after the one-second wait means the native
		/// link took the user out of the app, so no web fallback is opened.
		/// </summary>
		bool _leftApp = false;
		
		private void Awake()
		{
			if (GlobalControl.Instance.FacebookVisited)
			{
				DisableFBButton();
			}
			
			if (GlobalControl.Instance.TwitterVisited)
			{
				DisableTwitterButton();
			}
			
			if (GlobalControl.Instance.InstagramVisited)
			{
				DisableInstagramButton();
			}
			
		}

		public void ClickFacebookButton()
		{
			// Facebook pays 1000 tokens, while Instagram and Twitter each pay 3 fusion cells.
			GlobalControl.Instance.TokenBalance += 1000;
			GlobalControl.Instance.FacebookVisited = true;
			StartCoroutine(OpenFacebookPage());
			
			DisableFBButton();
		}
		
		private IEnumerator OpenFacebookPage()
		{
			Application.OpenURL("fb://profile/0000000000000000");
			// One second gives the OS time to switch apps and fire OnApplicationPause before the
			// flag is read.
			yield return new WaitForSeconds(1);
			if (_leftApp)
				_leftApp = false;
			else Application.OpenURL("https://www.facebook.com/SampleGameStudio"); 
		}

		void OnApplicationPause(bool pauseStatus)
		{
			// Resuming leaves the flag untouched so a waiting coroutine can still see that the app
			// was left.
			if(pauseStatus)
			{
				_leftApp = true;
			}
		}

		private IEnumerator OpenTwitterPage()
		{
			Application.OpenURL("twitter://user?user_id=000000000");
			yield return new WaitForSeconds(1);
			if (_leftApp)
				_leftApp = false;
			else Application.OpenURL("https://twitter.com/sample_game_studio");
		}

		private IEnumerator OpenInstagramPage()
		{
			Application.OpenURL("instagram://user?username=sample_game_studio");
			yield return new WaitForSeconds(1);
			if (_leftApp)
				_leftApp = false;
			else Application.OpenURL("https://www.instagram.com/sample_game_studio/");
		}

		public void ClickInstagramButton()
		{
			GlobalControl.Instance.FusionCellBalance += 3;
			GlobalControl.Instance.InstagramVisited = true;
			
			StartCoroutine(OpenInstagramPage());
			DisableInstagramButton();
		}
		
		public void ClickTwitterButton()
		{
			GlobalControl.Instance.FusionCellBalance += 3;
			GlobalControl.Instance.TwitterVisited = true;
			
			StartCoroutine(OpenTwitterPage());
			DisableTwitterButton();
		}
		
		public void DisableFBButton()
		{
			FacebookButton.interactable = false;
		}
		
		public void DisableInstagramButton()
		{
			InstagramButton.interactable = false;
		}
		
		public void DisableTwitterButton()
		{
			TwitterButton.interactable = false;
		}
	}
}
