/*
 * Says whether an asset belongs to the background layer, the foreground layer or both.
 */
using UnityEngine;
using UnityEngine.UI;






namespace Enums
{
    public enum BackgroundAssetTypeEnum
    {
        Background,
        Foreground,
        Both
    }
}
