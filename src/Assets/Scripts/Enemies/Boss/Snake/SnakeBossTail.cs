/*
 * Breaks one of two rock groups, A or B, through its own method: each plays that group's three
 * particle systems, destroys the group and plays one of the first two rock impact clips. The audio
 * source is found on this object or its children.
 */
using UnityEngine;

public class SnakeBossTail : MonoBehaviour {
    public AudioClip[] impactRock;

    public GameObject rocksA;
    public GameObject rocksB;
    
    public GameObject particleASmoke;
    public GameObject particleARocks1;
    public GameObject particleARocks2;
    public GameObject particleBSmoke;
    public GameObject particleBRocks1;
    public GameObject particleBRocks2;

    protected AudioSource _audioSource;

    void Start()
    {
        _audioSource = GetComponentInChildren<AudioSource>();
    }

    public void DestroyRocksA()
	{
		particleARocks1.GetComponent<ParticleSystem>().Play();
		particleARocks2.GetComponent<ParticleSystem>().Play();
		particleASmoke.GetComponent<ParticleSystem>().Play();

		Destroy(rocksA);

        _audioSource.PlayOneShot(impactRock[Random.Range(0, 2)]);
    }

	public void DestroyRocksB()
	{
		particleBRocks1.GetComponent<ParticleSystem>().Play();
		particleBRocks2.GetComponent<ParticleSystem>().Play();
		particleBSmoke.GetComponent<ParticleSystem>().Play();

		Destroy(rocksB);

        _audioSource.PlayOneShot(impactRock[Random.Range(0, 2)]);
    }
}
