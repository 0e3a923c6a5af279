// Stand-in for Unity's UI (UnityEngine.UI), not Unity itself: plain holders of what the scripts show.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        /// <summary>
        /// Plain fields: value is not clamped to the range, unlike Unity's Slider.
        /// </summary>
        public float value, maxValue;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
