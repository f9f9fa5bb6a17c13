/*
 * Callbacks given to IRenderShaderHandler.Init that receive scale and viewport rectangle changes.
 */
using UnityEngine;

namespace SylaVio
{
    public interface IRenderShaderDelegate
    {
        void OnScaleChanged(float scale);
        void OnChangeViewport(Rect viewport);
    }
}
