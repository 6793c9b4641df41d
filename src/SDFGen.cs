/*
 * Builds a distance-field texture once at start. Each output pixel samples the input at the
 * matching scaled position. Dark input pixels stay black, and bright ones get a grey level and
 * alpha from the distance to the nearest dark pixel. The result is applied and written as PNG
 * bytes to a file in the working directory.
 */
using UnityEngine;

public class SDFGen : MonoBehaviour
{
    public Texture2D m_inputTexture;
    public Texture2D m_outTexture;

    float m_sampleRadius;
    int m_sampleArea = 300;

    // Start is called before the first frame update
    void Start()
    {
        w = m_inputTexture.width;
        h = m_inputTexture.height;

        ow = m_outTexture.width;
        oh = m_outTexture.height;

        scalex = w / ow;
        scaley = h / oh;

        // Diagonal of the 300-pixel search half-width, about 424.3, used as the largest distance.
        m_sampleRadius = Mathf.Sqrt(m_sampleArea * m_sampleArea + m_sampleArea * m_sampleArea);
        Gen();

        byte[] bytes = m_outTexture.EncodeToPNG();
        System.IO.File.WriteAllBytes("uitex.png", bytes);
    }

    Color InOrOut(float x, float y)
    {
        if (m_inputTexture.GetPixel((int)x, (int)y).r < 0.5)
        {
            return Color.black;
        }

        float dd = m_sampleRadius;

        // Scans a ±300-pixel square in steps of 4 and skips coordinates outside the input, so the
        // distance found is approximate.
        for (int i = (int)x - m_sampleArea; i < (int)x + m_sampleArea; i += 4)
        {
            for (int j = (int)y - m_sampleArea; j < (int)y + m_sampleArea; j += 4)
            {
                if (i < 0 || j < 0 || i >= w || j >= h)
                {
                    continue;
                }

                if (m_inputTexture.GetPixel(i, j).r < 0.5)
                {
                    float dx = (i - x);
                    float dy = (j - y);

                    float d = Mathf.Sqrt(dx * dx + dy * dy);

                    if (d < dd)
                    {
                        dd = d;
                    }
                }

            }
        }

        // A dark pixel 100 away gives about 0.24, so grey 0.24 with alpha 0.76. With no dark pixel
        // in range the value stays 1, giving white with alpha 0.
        dd = dd / m_sampleRadius;

        if (dd < 0.0f)
        {
            dd = 0.0f;
        }

        if (dd > 1.0f)
        {
            dd = 1.0f;
        }

        float alpha = 1.0f - dd;
        return new Color(dd, dd, dd, alpha);
    }

    void Gen()
    {
        for (int i = 0; i < ow; ++i)
        {
            for (int j = 0; j < oh; ++j)
            {
                m_outTexture.SetPixel(i, j, InOrOut(i * scalex, j * scaley));
            }
        }

        m_outTexture.Apply();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    float w;
    float h;
    float ow;
    float oh;

    float scalex;
    float scaley;
}
