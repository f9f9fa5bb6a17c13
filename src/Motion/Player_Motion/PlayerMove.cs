using Animation;
using Levels.Background;
using State;
using UnityEngine;
using Enums;

namespace Motion.Player_Motion
{
    public class PlayerMove : MonoBehaviour
    {
        public int PlayerSpeed = 10;
        [Range(1, 20)]
        public float JumpVelocity;
        [Tooltip("True: Rocket will autodestruct if he is stationary for too long (defined below) - this is to stop players getting stuck. False: Rocket will never autodestruct due to being stationary.")]
        public bool DestroyIfStationary = true;
        [Tooltip("Stationary time in seconds before autodestruct.")]
        public int TimeStationaryBeforeDeath = 3;

        private Transform _bbRocketCameraTransform;

        private float _timer = 0f;

        private float _lastXPosition;
        private float _thresholdSpeed;

        private PlayerState _playerState;
        private CharactersAnimation _animator;

        private bool _jumpReset = false;

        private MotionState _motionState;

        void Awake()
        {
            _playerState = Base.GlobalControl.Instance.CurrentPlayerState;

            _motionState = gameObject.GetComponent<MotionState>();
            _animator = gameObject.GetComponent<CharactersAnimation>();

            // Calculate based on player speed configuration 0.2f is a manual calibration to try and 
            // match up with the measurement of displacement.
            _thresholdSpeed = PlayerSpeed * Time.fixedDeltaTime * 0.2f;
        }

        void FixedUpdate()
        {
            Rigidbody rb = GetComponent<Rigidbody>();

            CheckForDeath();

            CheckForPlayerStuck();

            if (_motionState.GetMotionState == BoomBotRunningStateEnum.Dead)
            {
                // Player Died - detatch camera and disable renderer
                if (Camera.main != null && Camera.main.transform != null && Camera.main.transform.transform != null)
                {
                    _bbRocketCameraTransform = Camera.main.transform.parent;
                    Camera.main.transform.parent = null;
                }

                gameObject.SetActive(false);
                return;
            }

            // Moving forward at the moment as it is 2D.
            gameObject.transform.Translate(Vector3.forward * PlayerSpeed * Time.fixedDeltaTime);

            // Only jump if on the ground
            if (DetectJump())
            {
                if (_motionState.GetMotionState != BoomBotRunningStateEnum.Jumping && _jumpReset)
                {
                    _playerState.StartJump(gameObject.transform.position.x);
                    _animator.PlayJumpAnimation();
                    _motionState.UpdateMotionState(BoomBotRunningStateEnum.Jumping);

                    rb.velocity = Vector3.up * JumpVelocity;
                    _jumpReset = false;
                }
            }
            else if (!_jumpReset && _motionState.GetMotionState != BoomBotRunningStateEnum.Jumping)
            {
                _jumpReset = true;
            }
        }

        /// <summary>
        /// Detect if player requests a jump (via different input methods)
        /// </summary>
        /// <returns>(bool) true if requested a jump</returns>
        private bool DetectJump()
        {
            if (Input.touchSupported && Input.touchCount > 0)
            {
                Touch touch0 = Input.GetTouch(0);
                if (touch0.tapCount > 0)
                {
                    return true;
                }
            }
            return Input.GetButton(Base.StringLiterals.JumpStr);
        }

        /// <summary>
        /// Timer function to detect if player has not moved. 
        /// </summary>
        void CheckForPlayerStuck()
        {
            if (DestroyIfStationary)
            {
                float currentXPos = gameObject.transform.position.x;

                if (currentXPos - _lastXPosition <= _thresholdSpeed)
                {
                    _timer += Time.fixedDeltaTime;
                }
                else
                {
                    _timer = 0f;
                }

                if (_timer > TimeStationaryBeforeDeath)
                {
                    _motionState.UpdateMotionState(BoomBotRunningStateEnum.Dead);
                }

                // Update the last Pos to be the current position
                _lastXPosition = gameObject.transform.position.x;
            }
        }

        /// <summary>
        /// If Player "Falls off screen" i.e. below starting platform - Kill him
        /// </summary>
        void CheckForDeath()
        {
            if (gameObject.transform.position.y <= -50)
            {
                _motionState.UpdateMotionState(BoomBotRunningStateEnum.Dead);
            }
        }

        /// <summary>
        /// Player is reborn.
        /// Reattach camera to rocket and renable renderer
        /// </summary>
        public void BBRocketRebirth()
        {
            //* Atatch camera to rocket
            if (_bbRocketCameraTransform != null)
            {
                Camera.main.transform.parent = _bbRocketCameraTransform;
            }

            Camera.main.transform.position = gameObject.transform.position + new Vector3(4f, 2f, -10);

            //* Restart the stuck check from the rebirth position
            _timer = 0f;
            _lastXPosition = gameObject.transform.position.x;

            _motionState.UpdateMotionState(BoomBotRunningStateEnum.Running);
            gameObject.SetActive(true);

            //* Notify the level background of the respawn
            GameObject.FindGameObjectWithTag(Base.StringLiterals.LevelConfiguration)
                .GetComponent<BackgroundImageController>().CharacterRespawned();
        }
    }
}
