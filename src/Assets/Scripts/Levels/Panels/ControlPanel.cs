/*
 * Drives a panel's Animator from three sources: inspector trigger flags polled in Update, direct
 * calls, or a "Crush" message on the "ControlPanel" messenger key. Once crushed, the panel ignores
 * every later button, switch or crush request. It subscribes in Start and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;

public class ControlPanel : MonoBehaviour {

    /// <summary>
    /// One-shot flags: Update clears each one before acting on it, so setting one fires a single
    /// action.
    /// </summary>
    public bool buttonTrigger = false;
    public bool switch1Trigger = false;
    public bool switch2Trigger = false;
    public bool crushTrigger = false;
    

    private Animator _anim;

    private bool _crushed;

    // Use this for initialization
    void Start () {
        _anim = GetComponent<Animator>();

        Messenger.instance.Subscribe("ControlPanel", OnControlPanelMessage);
	}

    private void Update() {
        if (buttonTrigger) {
            buttonTrigger = false;
            Button();
        }

        if (switch1Trigger) {
            switch1Trigger = false;
            Switch(1);
        }

        if (switch2Trigger) {
            switch2Trigger = false;
            Switch(2);
        }

        if (crushTrigger) {
            crushTrigger = false;

            Crush();
        }
    }

    public void Button() {
        if (!_crushed) {
            _anim.SetTrigger("Button");
        }
    }
  
    public void Switch(int number) {
        if (!_crushed) {
            // The trigger name is built from the number, so 2 fires "Switch2".
            _anim.SetTrigger("Switch" + number);
        }
    }

    public void Crush() {
        if (!_crushed) {
            // The crushed state is recorded even without an Animator, so later requests stay
            // ignored.
            if (_anim) {
                _anim.SetTrigger("Crush");
                _anim.SetBool("IsCrushed", true);
            }

            _crushed = true;
        }
    }

    private void OnControlPanelMessage(Message message) {
        if(message.message == "Crush") {
            Crush();
        }
    }

    private void OnDestroy() {
        // The messenger may already be destroyed during teardown, so it is checked first.
        if(Messenger.instance) {
            Messenger.instance.Unsubscribe("ControlPanel", OnControlPanelMessage);
        }
    }
}
