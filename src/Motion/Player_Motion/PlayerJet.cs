using State;
using UnityEngine;
using Enums;

namespace Motion.Player_Motion
{
    /// <summary>
    /// Script attached to the player to handle the jetpack and contains most of the logic.
    /// </summary>
    public class PlayerJet : MonoBehaviour
    {
        public static float MaxJetPackFuel = 1000;

        public float JetPackForce = 10;
        public float JetPackFuel = MaxJetPackFuel;
        public float Efficiency = 10;
        public float FuelRechargeRate = 1;

        public Vector2 Pos = new Vector2(110, 10);
        public Vector2 Size = new Vector2(60, 20);

        void Update()
        {
            if(Input.GetKey("f"))
            {
                BurnJetPackFuel();

                // when the player tries to burn fuel, it boosts if he has some (even a super small amount)
                if(JetPackFuel > 0)
                {
                    BoostUp();
                }
            }

            // every frame we regain some fuel
            RechargeJetPackFuel();
        }

        void BurnJetPackFuel()
        {
            JetPackFuel -= Efficiency;

            // clip to 0
            if(JetPackFuel < 0)
            {
                JetPackFuel = 0;
            }
        }

        void RechargeJetPackFuel()
        {
            JetPackFuel += FuelRechargeRate;

            // clip to max
            if(JetPackFuel > MaxJetPackFuel)
            {
                JetPackFuel = MaxJetPackFuel;
            }
        }

        void BoostUp()
        {
            // update the motion state to jumping so animation can process
            MotionState playerMotionState = this.gameObject.GetComponent<MotionState>();
            if (playerMotionState != null && playerMotionState.GetMotionState != BoomBotRunningStateEnum.Jumping)
            {
                playerMotionState.UpdateMotionState(BoomBotRunningStateEnum.Jumping);
            }

            // processing the physics forces
            GetComponent<Rigidbody>().velocity = Vector3.up * JetPackForce;
        }

        void OnGUI()
        {
            GUI.Label(new Rect(10, 10, 100, 30), "JetPack Fuel");

            // background
            Texture2D backgroundTexture = new Texture2D(1, 1);
            backgroundTexture.SetPixel(0, 0, Color.white);
            backgroundTexture.Apply();

            // group
            GUI.BeginGroup(new Rect(Pos.x, Pos.y, Size.x, Size.y));
            GUIStyle whiteStyle = new GUIStyle
            {
                normal = { background = backgroundTexture }
            };
            GUI.Box(new Rect(1, 0, Size.x, Size.y), GUIContent.none, whiteStyle);
            GUI.EndGroup();



            // fuel
            Texture2D fuelTexture = new Texture2D(1, 1);
            fuelTexture.SetPixel(0, 0, Color.red);
            fuelTexture.Apply();

            GUIStyle redStyle = new GUIStyle
            {
                normal = { background = fuelTexture }
            };

            GUI.BeginGroup(new Rect(Pos.x, Pos.y, Size.x, Size.y));
            GUI.Box(new Rect(1, 0, Size.x * JetPackFuel / MaxJetPackFuel, Size.y), GUIContent.none, redStyle);
            GUI.EndGroup();

            // the textures are made for this call alone
            Destroy(backgroundTexture);
            Destroy(fuelTexture);
        }
    }
}
