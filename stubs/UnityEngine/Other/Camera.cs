// Stand-in for Unity's Camera, Ray and RaycastHit (no engine here): screen point == world point (x, y) for every camera
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; } = Color.black;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// The ray always runs along +z from the screen point, whatever the camera's rotation or
        /// projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward);
        /// <summary>
        /// The point comes back unchanged. Unity projects it through the camera's view and size.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
        public override string ToString() => "Origin: " + origin + ", Dir: " + direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform => collider != null ? collider.transform : null;
    }
}
