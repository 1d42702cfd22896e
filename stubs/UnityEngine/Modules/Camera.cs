// Stand-in for UnityEngine.Camera (Unity engine): renders nothing; keeps its settings and projects points with its projection on a Screen.width x Screen.height screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Matrix4x4? customProjection;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Here aspect is always Screen.width over Screen.height and cannot be set, unlike Unity,
        /// where it can be assigned and otherwise follows the camera's own viewport rect.
        /// </summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue)
                    return customProjection.Value;
                if (orthographic)
                {
                    float w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { customProjection = value; }
        }

        public void ResetProjectionMatrix()
        {
            customProjection = null;
        }

        // x and y from 0 to 1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var ndc = projectionMatrix.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f;
            float y = position.y / Screen.height * 2f - 1f;
            var rotation = transform.rotation;
            if (orthographic)
            {
                var offset = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var direction = rotation * new Vector3(x * tan * aspect, y * tan, 1f);
            return new Ray(transform.position + direction * nearClipPlane, direction.normalized);
        }
    }
}
