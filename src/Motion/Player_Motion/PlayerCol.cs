/*
 * Turns the player's physics contacts into game events. Trigger contacts with collectables,
 * statues and the portal change score, XP, unlocks and motion state. Solid collisions decide
 * death, landing and leaving the ground. Start gathers the scene's sound-effect sources once, so
 * later pickups reuse them rather than relying on the collectable's own source. Progress is
 * written through GlobalControl.Instance.CurrentPlayerState, and motion changes go through the
 * MotionState component on the same object.
 */
using System;
using System.Collections.Generic;
using Base;
using Game.Scoring;
using Shop.Accessories.Bundle;
using Shop.Accessories.Persistence;
using State;
using UnityEngine;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Motion.Player_Motion
{
    public class PlayerCol : MonoBehaviour
    {
        /// <summary>
        /// Pool of AudioSources found on SFXPlayer-tagged objects at Start; each pickup borrows an
        /// idle one to play the collectable's clip.
        /// </summary>
        private List<AudioSource> _sfxAudioSourceList;

        // Start is called before the first frame update
        void Start()
        {
            _sfxAudioSourceList = new List<AudioSource>();

            // FindGameObjectsWithTag returns an empty array when nothing carries the tag, which
            // leaves the pool empty and every pickup silent.
            var sourceGameObjectList = GameObject.FindGameObjectsWithTag("SFXPlayer");
            if (sourceGameObjectList != null)
            {
                foreach (var sourceGameObject in sourceGameObjectList)
                {
                    _sfxAudioSourceList.Add(sourceGameObject.GetComponent<AudioSource>());
                }
            }
        }

        void OnTriggerEnter(Collider trig)
        {
            // Both tags must match, so a collectable touching some other object that carries this
            // component is ignored.
            if (trig.gameObject.CompareTag(StringLiterals.CollectableTag) && gameObject.CompareTag(StringLiterals.PlayerTagStr))
            {
                var levelCollectableLiteScript =
                    trig.gameObject.GetComponent<Levels.Collectables.LevelCollectableLite>();
                var playerState = GlobalControl.Instance.CurrentPlayerState;
                playerState.ChangeScore(levelCollectableLiteScript.ScorePerCollection);
                playerState.PlayerXP.AddXP(levelCollectableLiteScript.XPPerCollection);
                // Only the clip is taken from the collectable's AudioSource; playback runs on a
                // pooled source, so the sound continues after the collectable is destroyed.
                var triggerOtherAudioSource = trig.gameObject.GetComponentInChildren<AudioSource>();
                if (triggerOtherAudioSource != null)
                {

                    if (_sfxAudioSourceList.Count > 0)
                    {
                        // If every pooled source is busy, the loop ends without playing anything,
                        // so that pickup makes no sound instead of cutting another one off.
                        foreach (var sfxAudioSource in _sfxAudioSourceList)
                        {
                            //take the first source that isn't playing - overlapping sounds would be bad
                            if (!sfxAudioSource.isPlaying)
                            {
                                sfxAudioSource.clip = triggerOtherAudioSource.clip;
                                sfxAudioSource.Play();
                                break;
                            }
                        }
                    }
                }
                
                // Score and XP above apply to every collectable; these branches add the
                // type-specific reward, and any other type gets only score and XP.
                if (levelCollectableLiteScript.CollectableType == Enums.CollectableTypeEnum.LevelUnlockable)
                {
                    var unlockLevel =
                        trig.gameObject.GetComponent<AccessoryUnlockConfig>();
                    if (unlockLevel != null)
                    {
                        playerState.AddLevelUnlockable(unlockLevel);
                    }
                }
                else if (levelCollectableLiteScript.CollectableType == Enums.CollectableTypeEnum.RocketLetter)
                {
                    var rocketLetter = levelCollectableLiteScript.RocketLetter;
                    playerState.UnlockRocketLetter(rocketLetter);
                }
                else if (levelCollectableLiteScript.CollectableType == Enums.CollectableTypeEnum.Token)
                {
                    playerState.TokensCollected();
                }
                // Disabling the trigger stops it firing again during the 0.05 second delay before
                // destruction, which would otherwise award the reward a second time.
                trig.enabled = false;
                Object.Destroy(trig.gameObject, 0.05f);
            }
            else if (trig.gameObject.CompareTag("Statue"))
            {
                Object.Destroy(trig.gameObject);
            }
            else if (trig.gameObject.CompareTag(StringLiterals.PortalPlatformStr))
            {
                // Reaching the portal marks the run as won even without a PortalPoints component;
                // bonus score and XP need that component.
                gameObject.GetComponent<MotionState>().UpdateMotionState(Enums.BoomBotRunningStateEnum.Won);
                var portalPointsScript = trig.gameObject.GetComponent<PortalPoints>();
                if (portalPointsScript != null)
                {
                    var state = GlobalControl.Instance.CurrentPlayerState;
                    state.ChangeScore(portalPointsScript.ScoreGain);
                    state.PlayerXP.AddXP(portalPointsScript.XPGained);
                }
            }
        }

        void OnCollisionEnter(Collision col)
        {
            // Any tag outside SafeCollisionGroup is lethal, so a new obstacle tag kills by
            // default; a harmless surface must be added to that group.
            if (!GameplayGroups.SafeCollisionGroup.Contains(col.gameObject.tag))
            {
                gameObject.GetComponent<MotionState>().UpdateMotionState(Enums.BoomBotRunningStateEnum.Dead);
                Base.GlobalControl.Instance.CurrentPlayerState.PlayerDied();
            }
            else if (col.gameObject.CompareTag(StringLiterals.GroundStr))
            {
                // Reached only for tags inside the safe group; touching ground counts as landing.
                var motionState = gameObject.GetComponent<MotionState>();
                // A dead player stays dead even if the body comes to rest on the ground
                // afterwards.
                if (motionState.GetMotionState != Enums.BoomBotRunningStateEnum.Dead)
                {
                    motionState.UpdateMotionState(Enums.BoomBotRunningStateEnum.Running);
                    Base.GlobalControl.Instance.CurrentPlayerState.EndJump(gameObject.transform.position.x);
                }
            }
        }

        void OnCollisionExit(Collision col)
        {
            if (col.gameObject.CompareTag(StringLiterals.GroundStr))
            {
                // Only a downward exit from the ground is treated as falling; an upward exit, as
                // in a jump, changes nothing here.
                var velocity = gameObject.GetComponent<Rigidbody>().velocity;
                if (velocity.y < 0.0f)
                {
                    foreach (var contactPoint in col.contacts)
                    {

                        // Only contacts above the player's transform position switch the state to
                        // Jumping; with several such contacts the same update just repeats.
                        if (contactPoint.point.y > gameObject.transform.position.y)
                        {
                            var motionState = gameObject.GetComponent<MotionState>();
                            if (motionState.GetMotionState != Enums.BoomBotRunningStateEnum.Dead)
                            {
                                motionState.UpdateMotionState(Enums.BoomBotRunningStateEnum.Jumping);
                            }
                        }
                    }
                }
            }
        }
    }
}
