/*
 * About every 0.2 seconds, checks whether the tutorial player has fallen below y -2. If so, it
 * moves the player back to a spawn point and reactivates it.
 */
using Base;
using UnityEngine;

namespace Game.LevelSpecific.Tutorial
{
    public class TutorialDeath : MonoBehaviour
    {
        public GameObject Player;
        private float _spawnPoint1 = 137.27f;
        private float _spawnPoint2 = 186.72f;
        private float _timer;
        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer > 0.2)
            {
                if (Player.transform.position.y < -2)
                {
                    RespawnRocket();
                }

                _timer = 0;
            }
        }

        private void RespawnRocket()
        {
            // The later spawn point is used once x reaches 186.72: a fall at x 150 returns to
            // 137.27, and one at x 200 returns to 186.72.
            Player.transform.position = Player.transform.position.x >= _spawnPoint2 ? new Vector3(_spawnPoint2, 0.7f, 0) : new Vector3(_spawnPoint1, 0.7f, 0);
            Player.SetActive(true);
        }
    }
}
