/*
 * Refreshes the rank panel each time it is enabled, showing the current and next rank, the XP
 * bounds, and a slider for progress through the current rank. It also previews, without granting,
 * the fusion cells, tokens and accessory icons the next rank unlocks, using the same lookups
 * RankUnlockedManager uses when that rank is reached, in place of the icons of its last opening.
 */
using Base;
using Game.Player;
using Game.Rank;
using Shop.Accessories.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Managers.MainMenu
{
    public class RankManager : MonoBehaviour
    {
        public Text CurrentRankText;
        public Text RankStartXPText;
        public Text NextRankText;
        public Text RankEndXPText;
        
        public GameObject FusionCellGO;
        public Text FusionCellText;

        public GameObject TokenGO;
        public Text TokenText;
        public GameObject UnlockPanel;
        public GameObject RankUnlockPrefab;
        public Slider RankXPSlider;

        void OnEnable()
        {
            PlayerXP playerXP = Base.GlobalControl.Instance.CurrentPlayerState.PlayerXP;
            this.CurrentRankText.text = playerXP.CurrentLevel.ToString();
            var nextRank = playerXP.CurrentLevel+1;
            this.NextRankText.text = nextRank.ToString();
            this.RankXPSlider.value = playerXP.CalculatePercentageThroughCurrentLevel();
            this.RankStartXPText.text = playerXP.XPForStartOfLevel + "xp";
            this.RankEndXPText.text = playerXP.MaxXPForCurrentLevel + "xp";
            
            // Rewards are looked up for CurrentLevel + 1, so a rank 4 player sees what rank 5
            // brings.
            RankLevelConsumableUnlock config = RankLevelUnlock.GetRankItemUnlockForNewLevel(nextRank);
            if (config != null)
            {
                // Each reward entry is hidden when its amount is zero, though its text is still
                // set.
                FusionCellGO.SetActive(config.FusionCells > 0);
                FusionCellText.text = config.FusionCells + "x";

                TokenGO.SetActive(config.Tokens > 0);
                TokenText.text = config.Tokens + "x";
            }

            foreach (Transform t in UnlockPanel.transform)
            {
                if (t.gameObject != TokenGO && t.gameObject != FusionCellGO) Destroy(t.gameObject);
            }

            if (AllAccessories.Instance.RankBonusAccessories.ContainsKey(nextRank))
            {
                var accessories = AllAccessories.Instance.RankBonusAccessories[nextRank];
                foreach (var a in accessories)
                {
                    var go = Instantiate(RankUnlockPrefab, UnlockPanel.transform);
                    go.GetComponent<Game.Rank.RankUnlockImage>().RankUnlockImageObj.sprite = a.FIconSprite;
                }
            }
        }
    }
}
