// Stand-in for the Unity engine (not this project's): sprites and the UI image, as plain sizes.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Vector2 size;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Vector2 size;

        /// <summary>
        /// Takes the sprite's own size.
        /// </summary>
        public void SetNativeSize()
        {
            size = sprite.size;
        }
    }
}
