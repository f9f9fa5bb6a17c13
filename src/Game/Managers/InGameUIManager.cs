using Base;
using Enums;
using Levels.Procedural;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Managers
{
	internal class InGameUIManager : MonoBehaviour
	{
		private bool _uxHidden;
		public GameObject[] UXPanels;

		private void Update()
		{
			// GetKeyUp is true only on the release frame, so holding the key toggles once.
			if (Input.GetKeyUp(KeyCode.I))
			{
				if (_uxHidden)
					ShowUX();
				else HideUX();
			}
		}

		private void HideUX()
		{ 
			_uxHidden = true;
			foreach (var panel in UXPanels)
			{
				panel.SetActive(false);
			}
		}
		
		private void ShowUX()
		{
			_uxHidden = false;
			foreach (var panel in UXPanels)
			{
				panel.SetActive(true);
			}
		}
	}
}
