/*
 * Moves the glacier along the points of path with the player riding as a child, speeding up as it
 * goes. StartFlow makes the player kinematic, parents them and starts a camera cinematic. Update
 * then steers toward each point in turn and plays an impact sound at each. At the last point it
 * shakes the camera, plays the crash, requests a liquid bounds update and wakes the goblinks.
 * After a one-second hold, the player is unparented and made non-kinematic again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Glacier : MonoBehaviour
{
    public Transform path;
    public EnemyGoblink[] goblinks;
    public AudioClip breakAway;
    public AudioClip crash;
    public AudioClip[] impacts;

    List<Vector3> _pathPoints = new List<Vector3>();
    bool _flowing;
    int _currentPathPoint;
    Vector3 _target;
    float _crashCounter;
    AudioSource _audioSource;

    public float speed = 10;
    public float maxSpeed = 50;

    void Start()
    {
        // GetComponentsInChildren includes path itself, so its own position is the first target
        // and the list is never empty; true also includes inactive children.
        Transform[] points = path.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in points)
        {
            _pathPoints.Add(t.position);
        }
        _target = _pathPoints[0];
        _audioSource = GetComponent<AudioSource>();
    }
    
    void Update()
    {
        if (_flowing)
        {
            if (speed < maxSpeed)
            {
                // Speed rises by 5 per second until it reaches maxSpeed, so going from 10 to 50
                // takes about 8 s.
                speed += Time.deltaTime * 5;
            }

            if (_currentPathPoint < _pathPoints.Count)
            {
                Vector3 dir = (_target - transform.position).normalized;
                transform.position += dir * Time.deltaTime * speed;
                
                // The player is unparented while the glacier turns and then reparented. Setting
                // transform.parent keeps the world pose, so the player moves with the glacier but
                // does not rotate with it.
                Player.instance.transform.parent = null;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-dir), Time.deltaTime * 5);
                Player.instance.transform.parent = transform;

                // Coming within 1 unit counts as reaching the target.
                if (Vector3.Distance(_target, transform.position) < 1)
                {
                    _currentPathPoint++;
                    if (_currentPathPoint < _pathPoints.Count)
                    {
                        _audioSource.PlayOneShot(impacts[Random.Range(0, impacts.Length)]);
                        _target = _pathPoints[_currentPathPoint];
                    }
                    else
                    {
                        MainCamera.instance.Shake(1.25f, 0.35f);
                        _audioSource.PlayOneShot(crash);
                        Liquids.instance.RequestBoundsUpdate(0f, false);
                        // One-second hold after the crash before the player is released.
                        _crashCounter = 1;
                        for (int i = 0; i < goblinks.Length; i++)
                        {
                            goblinks[i].Wake();
                        }
                    }
                }
            }
            else if (_crashCounter > 0)
            {
                _crashCounter -= Time.deltaTime;
            }
            else
            {
                // _currentPathPoint stays at Count, so Update does nothing more once _flowing is
                // false.
                _flowing = false;
                Player.instance.rigidbody.isKinematic = false;
                Player.instance.transform.parent = null;
                MainCamera.instance.EndCinematic(true);
            }
        }
    }

    public void StartFlow()
    {
        _flowing = true;
        Player.instance.rigidbody.isKinematic = true;
        Player.instance.transform.parent = transform;
        MainCamera.instance.StartCinematic(transform, 0, true);
        _audioSource.PlayOneShot(breakAway);
    }
}
