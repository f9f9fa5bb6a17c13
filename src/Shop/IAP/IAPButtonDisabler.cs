/*
 * Makes an IAP button look disabled: it can no longer be clicked, its price is hidden and the
 * disabled image is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shop.IAP
{
    public class IAPButtonDisabler : MonoBehaviour
    {
        public Image DisabledImage;
        public GameObject PriceGO;
        public Button Button;

        public void DisableButton()
        {
            Button.interactable = false;
            PriceGO.SetActive(false);
            DisabledImage.enabled = true;
        }
    }

}
