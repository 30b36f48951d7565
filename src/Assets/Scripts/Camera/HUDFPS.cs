/*
 * Measures the frame rate over fixed intervals and writes it to a GUIText, with an optional
 * running average. JustUpdated lets other code detect each new reading once.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;
    public float FPS;
    public float averageFPS;
    public bool showAverage;

    private float _accum;
    private int _frames;
    private float _timeleft;
    private bool _justUpdated;

    private int _updateCounter;
    private float _totalfps;

    public GUIText guiText;

    /// <summary>
    /// Reading the property clears the flag, so only the first caller after an interval sees true.
    /// </summary>
    public bool JustUpdated
    {
        get {
            if (_justUpdated) {
                _justUpdated = false;
                return true;
            }
            return false;
        }
    }

    void Start()
    {
        guiText = GetComponent<GUIText>();
        _timeleft = updateInterval;
        // The text's enabled state is set to the saved setting only when that setting differs from
        // whether this object is active.
        if(guiText && SaveGameManager.fpsEnabled != gameObject.activeInHierarchy)
        {
            guiText.enabled = SaveGameManager.fpsEnabled;
        }
    }

    void Update()
    {
        _timeleft -= Time.deltaTime;
        // Sums per-frame rates scaled by timeScale: 30 frames at deltaTime 1/60 with timeScale 1
        // sum to 1800, giving a reading of 60.
        _accum += Time.timeScale / Time.deltaTime;
        _frames++;

        // Interval ended - update GUI text and start new interval
        if (_timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            FPS = _accum / _frames;
            string format = string.Format("{0:F2} FPS", FPS);
            _timeleft = updateInterval;
            _accum = 0f;
            _frames = 0;
            _justUpdated = true;
            // Zero readings, such as those taken with timeScale 0, are left out of the mean, which
            // averages every non-zero interval since start.
            if(showAverage && FPS != 0f)
            {
                format += " - ";
                _totalfps += FPS;
                _updateCounter++;
                averageFPS = _totalfps / _updateCounter;
                format += string.Format("{0:F2} Average", averageFPS);
            }
            if(guiText)
            {
                guiText.text = format;
            }
        }
    }
}
