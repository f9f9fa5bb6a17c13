/*
 * Fills the statistics screen once, at start, with lifetime totals and personal bests read from
 * GlobalControl's player data. Values are not refreshed while the screen stays open, so a change
 * made during that time shows only the next time the screen starts.
 */
using System;
using System.Globalization;
using Base;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game.Managers
{
    public class StatsManager : MonoBehaviour
    {
        public Text TotalTokens;
        public Text Distance;
        public Text Zones;
        public Text XP;
        public Text Score;
        public Text TimePlayed;

        public Text MostTokens;
        public Text FurthestDistance;
        public Text FurthestZone;
        public Text FurthestJump;
        public Text TotalJumps;
        public Text TotalDeaths;
        // Start is called before the first frame update
        void Start()
        {
            TotalTokens.text = GlobalControl.Instance.GetPlayerData().TotalTokensCollected.ToString();
            // The 0 format rounds distances to whole metres, so 1234.6 shows as 1235m.
            Distance.text = GlobalControl.Instance.GetPlayerData().TotalDistanceRun.ToString("0") + "m";
            Zones.text = GlobalControl.Instance.GetPlayerData().TotalZones.ToString();
            // Invariant culture keeps the XP number format the same on every device locale.
            XP.text = GlobalControl.Instance.GetPlayerData().PlayerXP.TotalXP.ToString(CultureInfo.InvariantCulture) + "XP";
            Score.text = GlobalControl.Instance.GetPlayerData().TotalScore.ToString();
            TimePlayed.text = GetTimePlayed(GlobalControl.Instance.GetPlayerData().TimePlayed);

            MostTokens.text = GlobalControl.Instance.GetPlayerData().MostTokens.ToString();
            FurthestDistance.text = GlobalControl.Instance.GetPlayerData().FurthestDistance.ToString("0") + "m";
            FurthestZone.text = GlobalControl.Instance.GetPlayerData().FurthestZone.ToString();
            FurthestJump.text = GlobalControl.Instance.GetPlayerData().FurthestJump.ToString("0") + "m";
            TotalJumps.text = GlobalControl.Instance.GetPlayerData().TotalJumps.ToString();
            TotalDeaths.text = GlobalControl.Instance.GetPlayerData().TotalDeaths.ToString();
        }

        /// <summary>
        /// Converts seconds to hours, minutes and seconds. Hours come from TotalHours truncated, so
        /// whole days fold into the hour count: 90125 seconds gives 25hr 2m 5s.
        /// </summary>
        private string GetTimePlayed(double timePlayed)
        {
            var t = TimeSpan.FromSeconds(timePlayed);
            return (int)t.TotalHours + "hr " + t.Minutes + "m " + t.Seconds + "s";
        }
        
    }
}
