// Stand-in for Unity's Camera: an orthographic camera at its transform's position over a Screen-sized view; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                Camera camera = go ? go.GetComponent<Camera>() : null;
                return camera && camera.enabled ? camera : null;
            }
        }

        /// <summary>
        /// Ignores the transform's rotation and scale and always projects orthographically, whereas
        /// Unity uses the full view and projection, including perspective cameras.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth,
                ((position.y - c.y) / orthographicSize + 1f) * 0.5f * pixelHeight,
                position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / pixelWidth * 2f - 1f) * orthographicSize * aspect,
                c.y + (position.y / pixelHeight * 2f - 1f) * orthographicSize,
                c.z + position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
    }
}
