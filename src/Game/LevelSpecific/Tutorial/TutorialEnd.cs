/*
 * When the player enters this trigger, marks the tutorial as played in GlobalControl and then asks
 * it to load the next level.
 */
using Base;
using UnityEngine;

namespace Game.LevelSpecific.Tutorial
{
    public class TutorialEnd : MonoBehaviour
    {
        void OnTriggerEnter(Collider trigger)
        {
            if (trigger.gameObject.CompareTag(StringLiterals.PlayerTagStr))
            {
                GlobalControl.Instance.PlayedTutorial = true;
                GlobalControl.Instance.LoadNextLevel();
            }
        }
    }
}
