/*
 * Turns emission on while the object moves and off on the first frame it stays in place, judged
 * against the previous frame's position.
 */
using UnityEngine;

public class ParticlesOnMove : MonoBehaviour {
    private ParticleSystem _particles;
    private Vector3 _lastPosition;
	// Use this for initialization
	public void Start () {
		_lastPosition = transform.position;
        _particles =  GetComponent<ParticleSystem>();
	
	}
	
	// Update is called once per frame
	public void Update () {
	    if (!_particles.emission.enabled)
	    {
	        if (transform.position != _lastPosition)
	        {
	            var em = _particles.emission;
	            em.enabled = true;
	        }
	    }
	    else
	    {
	        if (transform.position == _lastPosition)
	        {
                var em = _particles.emission;
	            em.enabled = false;
	        }
	    }
	    // Because the position is stored every frame, each check covers a single frame of motion.
	    _lastPosition = transform.position;
	}
}
