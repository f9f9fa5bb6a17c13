/*
 * Camera image effect that sends each rendered frame through one selected stitch handler, or
 * copies it unchanged when no handler is set. Handlers are found once by scanning the running
 * assembly for types implementing IRenderShaderHandler. Each one is created, given this component
 * as its delegate, and kept in list order, and m_shaderNames mirrors that order. Selecting an
 * index ends the old handler and starts the new one, whose OnStart calls back into OnScaleChanged,
 * so the new scale flows through the scale property to the active handler. The camera background
 * alpha can be forced to opaque and later put back from the saved value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;


namespace SylaVio
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/SylaVio/" + "ShaderView")]
    public class ShaderView : MonoBehaviour, IRenderShaderDelegate
    {
        private IRenderShaderHandler handler = null;

        [SerializeField] private float m_scale = 1.0f;
        [SerializeField] private bool m_alphaOnStart = true;

        private List<IRenderShaderHandler> m_handlers = null;
        /// <summary>
        /// Built on first access, so Awake, OnEnable or the index setter may be what triggers the
        /// assembly scan.
        /// </summary>
        private List<IRenderShaderHandler> handlers
        {
            get
            {
                if (m_handlers == null)
                {
                    m_handlers = new List<IRenderShaderHandler>();
                    // Every concrete type listing the interface qualifies, StitchBaseHandler
                    // included, and its empty GetName keeps it out of the list below; a type
                    // without a parameterless constructor throws and is only printed.
                    var mytypes = Assembly.GetExecutingAssembly().GetTypes().Where(mytype => mytype.GetInterfaces().Contains(typeof(IRenderShaderHandler)));
                    foreach (Type type in mytypes)
                    {
                        try
                        {
                            var handler = (IRenderShaderHandler)Activator.CreateInstance(type);
                            if (handler.GetName().Length > 0)
                            {
                                // Init runs only for handlers that will be kept, and before they
                                // are added, so listed handlers always have their material built.
                                handler.Init (this);
                                m_handlers.Add(handler);
                            }
                        }
                        catch (Exception e)
                        {
                            print(e.Message);
                        }
                    }
                    // Built in the same order as m_handlers, so a name's position equals the index
                    // to assign to currentShaderIndex.
                    m_shaderNames = m_handlers.Select(item => item.GetName()).ToArray();
                }
                    
                return m_handlers;
            }
        }

        [SerializeField] private int m_currentShaderIndex = 0;
        public int currentShaderIndex
        {
            get
            {
                return m_currentShaderIndex;
            }
            set
            {
                // An index at or past the handler count, or equal to the current one, is ignored,
                // so reselecting a style does not restart it or reset its scale.
                if(value < handlers.Count && value != m_currentShaderIndex)
                {
                    m_currentShaderIndex = value;
                    if(handler != null)
                    {
                        handler.OnEnd();
                    }
                    // The handler is assigned before OnStart, because OnStart reaches the scale
                    // setter through OnScaleChanged and that setter updates whichever handler is
                    // current.
                    handler = handlers.ElementAt (value);
                    handler.OnStart();
                }
            }
        }

        [SerializeField] private string[] m_shaderNames;

        public float scale 
        {
            get
            {
                return m_scale;
            }
            set
            {
                m_scale = value;
                // With no active handler the value is only stored; ResetCurrentHandler hands it
                // over later.
                if(handler != null)
                {
                    handler.OnScaleUpdated(m_scale);
                }
            }
        }

        public bool alphaOnStart 
        {
            get
            {
                return m_alphaOnStart;
            }
            set
            {
                if (m_alphaOnStart == value) return;
                m_alphaOnStart = value;
                SetupCameraBackground(m_alphaOnStart);
            }
        }

        /// <summary>
        /// Alpha saved when the background is forced opaque; the false branch of
        /// SetupCameraBackground writes it back.
        /// </summary>
        [SerializeField] private float sourceAlpha;
        private Camera m_camera = null;
        private Camera Camera
        {
            get
            {
                if(m_camera == null)
                {
                    m_camera = GetComponent<Camera>();
                }
                return m_camera;
            }
        }


        void Awake()
        {
            if(!SystemInfo.supportsImageEffects)
            {
                // Disabling here skips OnEnable and OnRenderImage entirely.
                enabled = false;
                return;
            }
            ResetCurrentHandler();
        }

        void Start()
        {
            if (m_alphaOnStart) SetupCameraBackground(true);
        }

        void OnEnable()
        {
            // Re-resolves the handler from the serialized index and passes the stored scale,
            // without OnStart, so the handler's default scale is not applied here.
            ResetCurrentHandler();
        }

        public void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if(handler != null)
            {
                handler.OnRenderImage(src, dest);
            }
            else
            {
                Graphics.Blit(src, dest);
            }
        }

        private void ResetCurrentHandler()
        {
            // When the index is out of range the previous handler, possibly null, stays and frames
            // pass through unchanged.
            if(m_currentShaderIndex < handlers.Count)
            {
                handler = handlers.ElementAt (m_currentShaderIndex);
                handler.OnScaleUpdated (m_scale);
            }
        }

        private void SetupCameraBackground(bool value)
        {
            if(Camera != null)
            {
                if(value)
                {
                    // Records whatever alpha is present at this call; the setter skips a repeated
                    // true, so the forced 1 is not saved over it.
                    sourceAlpha = Camera.backgroundColor.a;
                    Camera.backgroundColor = new Color(Camera.backgroundColor.r, Camera.backgroundColor.g, Camera.backgroundColor.b, 1f);
                }
                else
                {
                    Camera.backgroundColor = new Color(Camera.backgroundColor.r, Camera.backgroundColor.g, Camera.backgroundColor.b, sourceAlpha);
                }
            }
            else
            {
                Debug.LogWarning("Camera not found");
            }
        }

        public void OnScaleChanged (float scale)
        {
            this.scale = scale;
        }

        public void OnChangeViewport (Rect viewport)
        {
            Camera.pixelRect = viewport;
        }
    }
}
