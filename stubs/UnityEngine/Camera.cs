// Stand-in for Unity's engine (UnityEngine): Camera (orthographic, centred on its position) and Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera of an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Runtime.cameras)
                    if (c.enabledField && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        // Screen pixels from the bottom-left corner; the screen's height is 2 * orthographicSize world units.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    // Set by the host (1920 x 1080 unless told).
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
