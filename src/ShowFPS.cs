using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    Text fpstxt;
    float timer;
    int count;
    // Start is called before the first frame update
    void Start()
    {
        fpstxt = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        count++;
        if ( timer >= 1.0f)
        {
            // The count is divided by the render interval to estimate rendered frames, since
            // Update also runs on frames that are skipped.
            fpstxt.text = "FPS:" + ( count  / OnDemandRendering.renderFrameInterval) + " INTER:" + OnDemandRendering.renderFrameInterval;
            count = 0;
            // Subtracting one second, instead of resetting to zero, keeps the time that overran
            // into the next window.
            timer--;
        }
    }
}
