using UnityEngine;

namespace Shop.Accessories.Base
{
	public class AccessoryBundle : MonoBehaviour
    {
        public string Name;
        public Enums.BundleTypeEnum BundleType;
        public Sprite BundleImage;
        public GameObject HeadAccessory;
        public GameObject ArmsAccessory;
        public GameObject BodyAccessory;
        public GameObject LegsAccessory;
        public Enums.DLCPackEnum DLCPack;
        public Color BackgroundColour = Color.white; //Set this to white to disable. This highlights selected icons with a colour
        public bool ChangeSelectedIconBackground;
    }
}
