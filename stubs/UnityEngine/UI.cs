// Stand-in for Unity's UI text, audio device and scene management (UnityEngine): what the game calls, no more.
namespace UnityEngine
{
    // a device: it plays nothing
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
