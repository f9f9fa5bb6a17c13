/*
 * Contract for a named image effect: it takes a delegate at Init, has start and end hooks, renders
 * src into dest and accepts scale updates.
 */
using UnityEngine;

namespace SylaVio
{
    public interface IRenderShaderHandler
    {
        void Init(IRenderShaderDelegate renderDelegate);

        void OnStart();
        void OnEnd();

        void OnRenderImage(RenderTexture src, RenderTexture dest);
        void OnScaleUpdated(float scale);
        string GetName();
    }
}
