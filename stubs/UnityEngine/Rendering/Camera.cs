// Stand-in for UnityEngine.Camera (engine rendering): camera settings as state, with real projection math; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye
        {
            Left = 0,
            Right = 1,
            Mono = 2
        }

        [SerializeField]
        private float m_FieldOfView = 60f;

        [SerializeField]
        private float m_NearClipPlane = 0.3f;

        [SerializeField]
        private float m_FarClipPlane = 1000f;

        [SerializeField]
        private bool m_Orthographic;

        [SerializeField]
        private float m_OrthographicSize = 5f;

        [SerializeField]
        private float m_Depth;

        [SerializeField]
        private int m_CullingMask = -1;

        [SerializeField]
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;

        [SerializeField]
        private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        [SerializeField]
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        [SerializeField]
        private RenderTexture m_TargetTexture;

        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // The camera's part of its target (the target texture, else the screen), in pixels.
        public Rect pixelRect
        {
            get
            {
                float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
                float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        // Nothing is drawn.
        public void Render()
        {
        }

        public void CopyFrom(Camera other)
        {
            m_FieldOfView = other.m_FieldOfView;
            m_NearClipPlane = other.m_NearClipPlane;
            m_FarClipPlane = other.m_FarClipPlane;
            m_Orthographic = other.m_Orthographic;
            m_OrthographicSize = other.m_OrthographicSize;
            m_Depth = other.m_Depth;
            m_CullingMask = other.m_CullingMask;
            m_ClearFlags = other.m_ClearFlags;
            m_BackgroundColor = other.m_BackgroundColor;
            m_Rect = other.m_Rect;
            m_TargetTexture = other.m_TargetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // A ray from the near plane through a screen point (pixels, origin bottom-left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width > 0f ? (position.x - pixels.x) / pixels.width * 2f - 1f : 0f;
            float y = pixels.height > 0f ? (position.y - pixels.y) / pixels.height * 2f - 1f : 0f;
            Vector3 origin;
            Vector3 direction;
            if (m_Orthographic)
            {
                origin = new Vector3(x * m_OrthographicSize * aspect, y * m_OrthographicSize, m_NearClipPlane);
                direction = new Vector3(0f, 0f, 1f);
            }
            else
            {
                float tan = (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0);
                direction = new Vector3(x * tan * aspect, y * tan, 1f);
                origin = direction * m_NearClipPlane;
            }
            Quaternion rotation = transform.rotation;
            return new Ray(transform.position + rotation * origin, (rotation * direction).normalized);
        }

        // The corners of a viewport rect at distance z, in the camera's local space:
        // bottom-left, top-left, top-right, bottom-right.
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            // The eye argument is never read; for a camera that does not render in stereo, Unity
            // also gives the same corners for every eye.
            float halfHeight = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0) * z;
            float halfWidth = halfHeight * aspect;
            float left = (viewport.x * 2f - 1f) * halfWidth;
            float right = ((viewport.x + viewport.width) * 2f - 1f) * halfWidth;
            float bottom = (viewport.y * 2f - 1f) * halfHeight;
            float top = ((viewport.y + viewport.height) * 2f - 1f) * halfHeight;
            outCorners[0] = new Vector3(left, bottom, z);
            outCorners[1] = new Vector3(left, top, z);
            outCorners[2] = new Vector3(right, top, z);
            outCorners[3] = new Vector3(right, bottom, z);
        }
    }
}
