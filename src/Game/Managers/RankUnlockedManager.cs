/*
 * Shows the rewards for reaching a given rank and grants them when SetupView is called. It clears
 * icons left from an earlier call, then shows the rank's fusion cells and tokens and adds them to
 * GlobalControl's balances. Last, it unlocks that rank's bonus accessories and adds an icon for
 * each.
 */
using System.Collections.Generic;
using Base;
using Game.Rank;
using Shop.Accessories.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Managers
{
    public class RankUnlockedManager : MonoBehaviour
    {
        public Text RankNumberText;
        public GameObject UnlockedItemsParentPanel;
        public GameObject RankUnlockPrefab;

        public GameObject FusionCellGO;
        public Text FusionCellText;

        public GameObject TokenGO;
        public Text TokenText;

        private List<GameObject> _existingAccessories;

        void Start()
        {
            _existingAccessories = new List<GameObject>();
        }

        public void SetupView(int rank)
        {
            var existingElements = new List<GameObject>();
            // Children are gathered first and destroyed in a second loop. TokenGO and FusionCellGO
            // are skipped because they are fixed entries that get reused.
            foreach (Transform t in UnlockedItemsParentPanel.transform)
            {
                if (t.gameObject == TokenGO || t.gameObject == FusionCellGO) continue;
                existingElements.Add(t.gameObject);
            }

            foreach (var e in existingElements)
            {
                Destroy(e);
            }

            this.RankNumberText.text = rank.ToString();
            RankLevelConsumableUnlock config = RankLevelUnlock.GetRankItemUnlockForNewLevel(rank);
            // Without a config entry for the rank, the two reward entries keep whatever visibility
            // and text they had before.
            if (config != null)
            {
                // Balances grow on every call, so calling this twice for one rank grants the
                // reward twice.
                FusionCellGO.SetActive(config.FusionCells > 0);
                FusionCellText.text = config.FusionCells + "x";
                GlobalControl.Instance.FusionCellBalance += config.FusionCells;

                TokenGO.SetActive(config.Tokens > 0);
                TokenText.text = config.Tokens + "x";
                GlobalControl.Instance.TokenBalance += config.Tokens;
            }
            if (AllAccessories.Instance.RankBonusAccessories.ContainsKey(rank))
            {
                var accessories = AllAccessories.Instance.RankBonusAccessories[rank];
                GlobalControl.Instance.UnlockAccessories(accessories);
                accessories = AllAccessories.Instance.RankBonusAccessories[rank];
                foreach (var a in accessories)
                {
                    var go = Instantiate(RankUnlockPrefab, UnlockedItemsParentPanel.transform);
                    go.GetComponent<RankUnlockImage>().RankUnlockImageObj.sprite = a.FIconSprite;
                }
            }
        }
    }
}
