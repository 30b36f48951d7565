/*
 * Stretches the object along y and back with sounds. Setting isIdle starts a one-second wait,
 * after which it extends by lerping toward the start height plus 3 until y reaches 4. It then
 * waits a second and retracts by lerping back toward the start height until y falls to 1.5. After
 * retracting nothing more happens until isIdle is set true again, since extending clears it.
 */
using UnityEngine;

public class PipePunctureAnimation : MonoBehaviour
{

    #region PR_VERSION

    float _timerExtend;
    float _timerRetract;
    public bool _isRetracting;
    public bool _isExtending;
    public bool _isScaledMax;
    Vector3 _scaleMax;
    Vector3 _scaleMin;
    public bool isIdle;

    AudioSource _audioSource;
    float _timeDuringExtend = 1.0f;
    float _timeDuringRetract = 1.0f;

    public AudioClip[] soundExtend;
    public AudioClip[] soundRetract;

    void Start()
    {
        _scaleMin = this.transform.localScale;
        // Only y grows; x and z keep their starting values.
        _scaleMax = new Vector3(this.transform.localScale.x, this.transform.localScale.y + 3.0f, this.transform.localScale.z);
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {

        if (isIdle)
        {
            UpdateTimerWaitToExtend();
        }


        if (!_isScaledMax)
        {
            if (_isExtending)
            {
                // The stop height is the fixed value 4, not _scaleMax.y; extension counts as
                // finished at that height whatever the start.
                if (this.transform.localScale.y >= 4)
                {
                    _isScaledMax = true;
                    _isExtending = false;
                    return;
                }
            }
            if (_isExtending)
            {
                if (this.transform.localScale.y <= _scaleMax.y)
                {
                    // The rate of 25 per second makes extension fast compared with retraction at
                    // 5.
                    this.transform.localScale = Vector3.Lerp(this.transform.localScale, _scaleMax, Time.deltaTime * 25f);
                }
            }

        }
        else
        {
            if (_isRetracting)
            {
                if (this.transform.localScale.y <= 1.5f)
                {
                    _isScaledMax = false;
                    _isRetracting = false;
                    return;
                }
            }
            if (_isRetracting)
            {
                // While retracting, return skips the retract timer below.
                if (this.transform.localScale.y >= _scaleMin.y)
                {
                    this.transform.localScale = Vector3.Lerp(this.transform.localScale, _scaleMin, Time.deltaTime * 5f);
                    return;
                }
            }

            // Runs only while fully extended and not mid-retraction, so the one-second wait starts
            // after extension ends.
            UpdateTimerWaitToRetract();
        }




    }

    public void UpdateTimerWaitToRetract()
    {
        _timerRetract += Time.deltaTime;

        if (_timerRetract >= _timeDuringRetract)
        {
            _timerRetract = 0.0f;
            _isRetracting = true;

            // Random.Range with ints excludes the upper bound, so the result is 0 or 1 and each
            // clip array needs at least two entries.
            _audioSource.PlayOneShot(soundRetract[Random.Range(0, 2)]);


        }
    }

    public void UpdateTimerWaitToExtend()
    {
        _timerExtend += Time.deltaTime;

        if (_timerExtend >= _timeDuringExtend)
        {
            _timerExtend = 0.0f;

            _isExtending = true;
            // Clearing isIdle stops this timer, so each isIdle set gives one extend/retract round.
            isIdle = false;

            _audioSource.PlayOneShot(soundExtend[Random.Range(0, 2)]);
        }
    }



#endregion


}
