/*
 * A MonoBehaviour holding an advert bundle's name, icon sprite and description.
 */
using UnityEngine;

namespace Shop.Accessories.Adverts
{
    public class AdvertBundle: MonoBehaviour
    {
        public string Name;
        public Sprite IconSprite;
        public string Description;
    }
}
