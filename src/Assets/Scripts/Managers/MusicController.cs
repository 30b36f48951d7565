using System.Collections.Generic;
using UnityEngine;

// Each child AudioSource named after a MusicQueue value is a looping track; queued tracks fade in, the rest fade out.
// Boss beats Combat beats the most recently queued track; the DLC stems (DLCHorrorPad and after) layer on top of it.
public class MusicController : MonoBehaviour
{
	class Track
	{
		public MusicQueue queue;
		public AudioSource source;
		public float level;
	}

	public static MusicController instance;

	public float masterVolume = 0.75f;
	public float fadeTime = 2f;
	public float combatTime = 10f;
	public float stingerDuck = 0.2f;
	public AudioClip itemCollectSound;
	public AudioClip secretFindSound;

	readonly List<Track> _tracks = new List<Track>();
	readonly List<MusicQueue> _queue = new List<MusicQueue>();
	AudioSource _stingers;
	float _combatTimer;
	float _stingerTimer;

	void Awake()
	{
		if (instance && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		if (DLCManager.instance && DLCManager.instance.isDLC)
		{
			DontDestroyOnLoad(gameObject);
		}
		masterVolume = SaveGameManager.instance.saveData.musicVolume;
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			MusicQueue queue;
			if (System.Enum.TryParse(source.name, out queue) && queue != MusicQueue.None)
			{
				_tracks.Add(new Track { queue = queue, source = source });
				if (source.playOnAwake) _queue.Add(queue);
			}
		}
		_stingers = gameObject.AddComponent<AudioSource>();
		_stingers.playOnAwake = false;
	}

	void Start()
	{
		foreach (Track track in _tracks)
		{
			track.source.loop = true;
			track.source.volume = 0f;
			if (!track.source.isPlaying) track.source.Play();
		}
	}

	void Update()
	{
		if (_combatTimer > 0f)
		{
			_combatTimer -= Time.deltaTime;
			if (_combatTimer <= 0f) _queue.Remove(MusicQueue.Combat);
		}
		_stingerTimer -= Time.unscaledDeltaTime;
		MusicQueue lead = Lead();
		bool layers = lead != MusicQueue.Boss && lead != MusicQueue.Combat;
		foreach (Track track in _tracks)
		{
			bool on = track.queue == lead || layers && IsLayer(track.queue) && _queue.Contains(track.queue);
			float target = on ? (_stingerTimer > 0f ? stingerDuck : 1f) : 0f;
			track.level = Mathf.MoveTowards(track.level, target, Time.unscaledDeltaTime / fadeTime);
			track.source.volume = track.level * masterVolume;
		}
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	static bool IsLayer(MusicQueue queue)
	{
		return queue >= MusicQueue.DLCHorrorPad;
	}

	bool Wanted(MusicQueue queue)
	{
		return _queue.Contains(queue) && _tracks.Exists(t => t.queue == queue);
	}

	MusicQueue Lead()
	{
		if (Wanted(MusicQueue.Boss)) return MusicQueue.Boss;
		if (Wanted(MusicQueue.Combat)) return MusicQueue.Combat;
		for (int i = _queue.Count - 1; i >= 0; i--)
		{
			if (!IsLayer(_queue[i]) && Wanted(_queue[i])) return _queue[i];
		}
		return MusicQueue.None;
	}

	public void QueueMusic(MusicQueue queue)
	{
		if (queue == MusicQueue.None) return;
		if (queue == MusicQueue.Combat) _combatTimer = combatTime;
		_queue.Remove(queue);
		_queue.Add(queue);
	}

	public void DequeueMusic(MusicQueue queue)
	{
		_queue.Remove(queue);
	}

	public void ItemCollect()
	{
		PlayStinger(itemCollectSound);
	}

	public void SecretFind()
	{
		PlayStinger(secretFindSound);
	}

	void PlayStinger(AudioClip clip)
	{
		if (!clip) return;
		_stingers.volume = masterVolume;
		_stingers.PlayOneShot(clip);
		_stingerTimer = clip.length;
	}

	public void SetVolume(float volume)
	{
		masterVolume = volume;
		_stingers.volume = volume;
		foreach (Track track in _tracks)
		{
			track.source.volume = track.level * volume;
		}
	}
}
