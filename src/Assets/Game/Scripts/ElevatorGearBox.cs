/*
 * Powers an elevator from a set of power boxes. Each frame Update sets elevator.Powered true only
 * when every box is activated, which overwrites the elevator's own value. It shows that, or
 * fakePowered, on the animator's Powered bool. On a change it plays the power-on clip and starts
 * the source's clip one second later, or stops the audio. A ControlPanel "Crush" message clears
 * fakePowered, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class ElevatorGearBox : MonoBehaviour
{
	public Wireable[] powerBoxes;
	public Elevator elevator;
	
	bool _lastPowered;
	bool _elevatorRaised;
	bool _elevatorLowered;
	Animator _anim;
	AudioSource _audioSource;
	public AudioClip powerOnClip;

    public bool fakePowered;

	void Start()
	{
		_anim = GetComponentInChildren<Animator>();
		_audioSource = GetComponent<AudioSource>();
        Messenger.instance.Subscribe(CustomMessageType.ControlPanel.ToString(), new System.Action<Message>(OnControlPanelMessage));
	}
	
	void Update()
	{
		if (elevator)
		{
			elevator.Powered = true;
			// The loop stops at the first inactive box; an empty array leaves the elevator
			// powered.
			for (int i = 0; i < powerBoxes.Length && elevator.Powered; ++i)
			{
				if (!powerBoxes[i].activated)
				{
					elevator.Powered = false;
				}
			}
			_anim.SetBool("Powered", elevator.Powered || fakePowered);
			
			if (_lastPowered != elevator.Powered)
			{
				_lastPowered = elevator.Powered;
				if (_lastPowered)
				{
					if (powerOnClip)
					{
						_audioSource.PlayOneShot(powerOnClip);
					}
					_audioSource.PlayDelayed(1.0f);
				}
				else
				{
					_audioSource.Stop();
				}
			}
		}
    }

    void OnControlPanelMessage(Message message)
    {
        if (message.message == "Crush")
            fakePowered = false;
    }

    void OnDestroy()
	{
        if (Messenger.instance)
            Messenger.instance.Unsubscribe(CustomMessageType.ControlPanel.ToString(), OnControlPanelMessage);
	}
}
