// Stand-in for Pro GIF's player panel (global namespace): the component that plays a GIF from a URL
// into a RawImage. It holds the URL and whether it plays; no GIF is downloaded or decoded here.
using UnityEngine;
using UnityEngine.UI;

public class ProGifPlayerPanel : MonoBehaviour
{
    /// <summary>The image the frames are drawn into.</summary>
    public RawImage m_GifRawImage;

    /// <summary>The GIF to play.</summary>
    public string Url { get; private set; }

    public bool IsPlaying { get; private set; }

    public void SetGifURL(string url)
    {
        Url = url;
    }

    public void Play()
    {
        IsPlaying = true;
    }

    public void Stop()
    {
        IsPlaying = false;
    }
}
