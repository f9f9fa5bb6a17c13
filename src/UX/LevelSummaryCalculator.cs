/*
 * Animates the end-of-session summary panel. CalculateSummary reads the session stats from
 * GlobalControl's current PlayerState and starts a coroutine that counts each value up from zero
 * over AnimationTime seconds. It also adds an icon for every accessory unlocked in the session. On
 * the last step the exact values are written and every text box pulses.
 */
using System;
using System.Collections;
using Game.Scoring;
using Levels.Collectables;
using Shop.Accessories.Bundle;
using UnityEngine;
using UnityEngine.UI;

namespace UX
{
    public class LevelSummaryCalculator : MonoBehaviour
    {
        public float AnimationTime = 3.0f;

        public Text TokensValueTextBox;
        public Text DistanceValueTextBox;
        public Text ScoreValueTextBox;
        public Text XPValueTextBox;
        public Text ZoneValueTextBox;
        public Text JumpValueTextBox;
        public GameObject CollectablesParent;
        public GameObject CollectableIconPrefab;

        /// <summary>
        /// Seconds since the count-up began; reset to zero each time UpdateSummaryPanel starts.
        /// </summary>
        private float _elapsed;

        public void CalculateSummary()
        {
            var playerState = Base.GlobalControl.Instance.CurrentPlayerState;

            StartCoroutine(UpdateSummaryPanel(playerState.SessionDistanceRun, playerState.SessionCasetteCount,
                playerState.SessionScore, playerState.PlayerXP.SessionXP, playerState.SessionZone, playerState.SessionJumpNumber));

            if (playerState.AccessoryUnlocksForSession.Count > 0)
            {
                foreach (AccessoryUnlockConfig unlock in playerState.AccessoryUnlocksForSession)
                {
                   GameObject obj = Instantiate(CollectableIconPrefab, CollectablesParent.transform);
                   // The foreach casts each unlock to AccessoryUnlockConfig. Its IconSprite is put
                   // into the image on the new prefab's LevelSummaryCollectableHolder.
                   obj.GetComponent<LevelSummaryCollectableHolder>().CollactableImage.sprite = unlock.IconSprite;
                }
            }
        }

        private IEnumerator UpdateSummaryPanel(double distance, int tokensCollected, float score, float xp,
            int zoneNumber, int jumpNumber)
        {
            _elapsed = 0;
            while (_elapsed < AnimationTime)
            {
                // Each value is scaled by elapsed / AnimationTime: with AnimationTime 3 and 1.5 s
                // gone, a distance of 800 shows 400, and 7 jumps show floor(3.5) = 3.
                double updatedDistance = distance * (_elapsed / AnimationTime);
                int updatedTokensCollected = (int)Math.Floor(tokensCollected * (_elapsed / AnimationTime));
                float updatedScore = score * (_elapsed / AnimationTime);
                int updatedXP = (int)Math.Floor(xp * (_elapsed / AnimationTime));
                float updatedZone = zoneNumber * (_elapsed / AnimationTime);
                int updatedJumps = (int)Math.Floor(jumpNumber * (_elapsed / AnimationTime));

                UpdateUI(updatedDistance, updatedTokensCollected, updatedScore, updatedXP, updatedZone, updatedJumps);
                // Unscaled delta time keeps the count-up moving even when Time.timeScale is 0.
                _elapsed += Time.unscaledDeltaTime;
                yield return null;
            }

            // The loop exits only once _elapsed reaches AnimationTime, so the exact final values
            // are always written when the coroutine finishes.
            if (_elapsed >= AnimationTime)
            {
                UpdateUI(distance, tokensCollected, score, xp, zoneNumber, jumpNumber, true);
            }
        }

        private void UpdateUI(double distance, int tokensCollected, float score, float xp, float zoneNumber,
            int jumpNumber, bool textFlash = false)
        {
            TokensValueTextBox.text = tokensCollected.ToString();
            // The "0" format rounds distance to whole metres, and "m" is appended.
            DistanceValueTextBox.text = distance.ToString("0") + "m";
            ScoreValueTextBox.text = score.ToString("0");
            XPValueTextBox.text = xp.ToString("0");
            // While counting, the zone shows one decimal place (for example 1.5); the final value
            // is shown as a whole number.
            ZoneValueTextBox.text = textFlash ? zoneNumber.ToString("0") : zoneNumber.ToString("F1");
            JumpValueTextBox.text = jumpNumber.ToString();

            if (textFlash)
            {
                // Pulses happen only on the final call, once for each of the six text boxes.
                Animation.PulseAnimation.DoPulse(TokensValueTextBox.gameObject);
                Animation.PulseAnimation.DoPulse(DistanceValueTextBox.gameObject);
                Animation.PulseAnimation.DoPulse(ScoreValueTextBox.gameObject);
                Animation.PulseAnimation.DoPulse(XPValueTextBox.gameObject);
                Animation.PulseAnimation.DoPulse(ZoneValueTextBox.gameObject);
                Animation.PulseAnimation.DoPulse(JumpValueTextBox.gameObject);
            }
        }
    }
}
