// Stand-in for the Unity engine's UI (a host that is not rebuilt): only the members that src/ and example/ call.
namespace UnityEngine.UI {
    public class Text {
        public string text;
    }

    public class Slider {
        public float value;
        public float maxValue;
    }
}
