/*
 * Picks the level's music from how many goblinks are awake, recounting whenever a "goblink"
 * message reports wakedistance, wake or destroyed. More than three awake queues Special2, one to
 * three queues Special1, and none queues Calm; each branch dequeues the other two. The goblink
 * list is gathered once in Start, and the subscription is dropped in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level7Music : MonoBehaviour
{
    int _goblinksAwake;
    List<EnemyGoblink> _goblinks;

    private void Start()
    {
        // FindObjectsOfType skips inactive objects, and anything created later is not counted.
        _goblinks = new List<EnemyGoblink>(FindObjectsOfType<EnemyGoblink>());
        Messenger.instance.Subscribe("goblink", OnGoblinkMessage);
    }

    void OnGoblinkMessage(Message message)
    {
        if (message.message == "wakedistance" || message.message == "wake" || message.message == "destroyed")
        {
            SetMusic();
        }
    }

    private void OnDestroy()
    {
        if (Messenger.instance)
        {
            Messenger.instance.Unsubscribe("goblink", OnGoblinkMessage);
        }
    }

    void SetMusic()
    {
        _goblinksAwake = 0;
        for (int i = 0; i < _goblinks.Count; i++)
        {
            // Destroyed goblinks compare false through Unity's object bool, so they are skipped.
            if (_goblinks[i] && !_goblinks[i].sleeping && _goblinks[i].currentAction != CreatureAction.Dead)
            {
                _goblinksAwake++;
            }
        }
        if (_goblinksAwake > 3)
        {
            MusicController.instance.QueueMusic(MusicQueue.Special2);
            MusicController.instance.DequeueMusic(MusicQueue.Special1);
            MusicController.instance.DequeueMusic(MusicQueue.Calm);
        }
        else if (_goblinksAwake > 0)
        {
            MusicController.instance.QueueMusic(MusicQueue.Special1);
            MusicController.instance.DequeueMusic(MusicQueue.Special2);
            MusicController.instance.DequeueMusic(MusicQueue.Calm);
        }
        else
        {
            MusicController.instance.QueueMusic(MusicQueue.Calm);
            MusicController.instance.DequeueMusic(MusicQueue.Special1);
            MusicController.instance.DequeueMusic(MusicQueue.Special2);
        }
    }
}
