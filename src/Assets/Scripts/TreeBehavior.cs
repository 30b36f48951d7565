/*
 * Controls a tree that glows once enough leaves are drawn on its trunk. Each glow scales its
 * TreeGlow, plays animations and sounds, and may drop a heart. A new glow happens only when leaf
 * length has grown since the previous one, and GrowAnimation switches the tree to its larger
 * animation set once.
 */
using UnityEngine;

public class TreeBehavior : MonoBehaviour {

	public TreeGlow glowComponent;
	public bool glowing = false;
	public bool grown = false;
	public bool leavesOnTrunk = false;
	public float leavesOnLastGlow = 0;
	public float leafLength = 0;
	public string activateAnimation = "Tree_Dead_Activate";
	public string zapAnimation = "Tree_Dead_Zap";
	public string growDeadAnimation = "Tree_Dead_GrowthDead";
	public string growAliveAnimation = "Tree_Dead_GrowthAlive";
	public string grownActivateAnimation = "Tree_XL_Dead_Activate";
	public string grownZapAnimation = "Tree_XL_Dead_Zap";
	public float minGlow = 3;
	public float maxGlow = 6;
	[Tooltip("The lower the trunkTolerance, the closer leaves need to be to the trees center to initially attach")]
	public float trunkTolerance = 0.2f;
	public float glowDamage = 2f;
	/// <summary>
	/// Minimum leaf length for any glow; leafLength must also exceed leavesOnLastGlow.
	/// </summary>
	private float _leafThreshold = 1;
	public bool maxLeavesDrawn;

	Animator _animator;
	[Header("Sounds")]
	protected AudioSource _audioSource;
	public AudioClip glowSound = null;
	public AudioClip zapSound = null;
	HeartSpawner _heartSpawner;

	public bool needsCanopy = true;

	void Awake() {
		_audioSource = GetComponent<AudioSource>();
		_animator = GetComponent<Animator>();
		// The animator stays off until a glow or zap needs it.
		_animator.enabled = false;	
		_heartSpawner = GetComponent<HeartSpawner>();
	}

	public void CheckForGlow(bool fromLoad = false) {
		if(leavesOnTrunk && leafLength >= _leafThreshold && leafLength > leavesOnLastGlow) {
			// Glow size is a quarter of the leaf length clamped to minGlow..maxGlow. With the
			// defaults, leafLength 16 gives 4, 8 gives 3, and 30 gives 6, which also sets
			// maxLeavesDrawn.
			float glowAmount = Mathf.Clamp(leafLength / 4, minGlow, maxGlow);
			if(glowAmount == maxGlow) {
				maxLeavesDrawn = true;
			}
			glowComponent.Grow(glowAmount);
			if(_animator) {
				_animator.enabled = true;
				// The first glow plays the activate animation, and later glows on an already
				// glowing tree play the zap animation.
				if(!glowing) {
					if(!fromLoad) {
						_audioSource.PlayOneShot(glowSound);
						if(_heartSpawner) {
							// Drop chance scales from 0 at minGlow to 0.35 at maxGlow, so glow 4
							// gives 0.35 × 1/3 ≈ 0.117. The sound and the heart roll are both
							// skipped when restoring from a load.
							_heartSpawner.dropChance = 0.35f * ((glowAmount - minGlow) / (maxGlow - minGlow));
							_heartSpawner.TrySpawnHeart();
						}
					}
					_animator.Play(activateAnimation);
				} else {
					_animator.Play(zapAnimation);
				}
			}
			glowing = true;
			Messenger.instance.Publish("tree",new Message(this, "glow"));
			// Storing the length here keeps the same leaves from triggering another glow.
			leavesOnLastGlow = leafLength;
			if (Liquids.instance) {
				Liquids.instance.RequestBoundsUpdate(1, false);
			}
		}
	}

	public void Zap() {
		if(_animator && glowing) {
			_animator.enabled = true;
			_animator.Play(zapAnimation);
			// The zap sound is skipped while the source is already playing, so repeated zaps do
			// not stack.
			if(zapSound && !_audioSource.isPlaying) {
				_audioSource.PlayOneShot(zapSound);
			}
		}
	}

	public void GrowAnimation() {
		if(!grown) {
			grown = true;
			// Runs once. Later activate and zap calls use the larger tree's clips, and the growth
			// clip depends on whether the tree already glows.
			activateAnimation = grownActivateAnimation;
			zapAnimation = grownZapAnimation;
			if(glowing) {
				_animator.Play(growAliveAnimation);
			} else {
				_animator.Play(growDeadAnimation);
			}
		}
	}
}
