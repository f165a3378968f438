using UnityEngine;

public class FPSMonitor : MonoBehaviour {
    private int m_frameCounter = 0;
    private float m_timeCounter = 0.0f;
    private float m_lastFramerate = 0.0f;
    public float m_refreshTime = 0.5f;
    public UnityEngine.UI.Text label;

    // Update is called once per frame
    void Update () {
        // Frames and time add up until m_refreshTime is reached. Then fps = frames / time, so 30
        // frames in 0.5 s shows 60. The frame that reaches the threshold is not counted.
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            //This code will break if you set your m_refreshTime to 0, which makes no sense.
            m_lastFramerate = m_frameCounter / m_timeCounter;
            label.text = "FPS: " + Mathf.Ceil(m_lastFramerate).ToString();
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }

	}
}
