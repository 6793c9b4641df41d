using UnityEngine;
using UnityEngine.Video;

public class lorritorVidPlayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        VideoPlayer vp = GetComponent<VideoPlayer>();
        vp.loopPointReached += EndReached;
    }

    void EndReached(VideoPlayer vp)
    {
        gameObject.SetActive(false);
    }
}
