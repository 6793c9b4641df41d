/*
 * Fits the attached camera's viewport to a 16:9 area centred in the window, with bars top and
 * bottom or at the sides. It runs once, from Start.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspect : MonoBehaviour
{
    const float m_aspectRatio = 1.77777778f;

    // Start is called before the first frame update
    void Start()
    {
        CalcRect();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void CalcRect()
    {
        float targetaspect = m_aspectRatio;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        // Ratio of the window's aspect to 16:9; below 1 the window is too tall, above 1 it is too
        // wide.
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();

        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            // For a 4:3 window, scaleheight = 1.333 / 1.778 = 0.75, so the view is 0.75 high and
            // starts at y = 0.125.
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // add pillarbox
        {
            // For a 21:9 window, scaleheight ≈ 1.3125, so the width is ≈ 0.762 and x ≈ 0.119.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }
    }

}
