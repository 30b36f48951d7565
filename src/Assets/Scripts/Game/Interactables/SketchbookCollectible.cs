/*
 * A sketchbook pickup that marks the sketchbook collected and saves as soon as pickup starts. Its
 * coroutine ends the cinematic, publishes "SketchbookCutscene" on the "cutscene" channel and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class SketchbookCollectible : Collectible
{
    public override void OnCollect()
    {
        // Saving here happens at pickup, before the cinematic begins.
        base.OnCollect();
        SaveGameManager.instance.saveData.sketchbookCollected = true;
        SaveGameManager.instance.SaveGameData();
    }

    /// <summary>
    /// Unlike the base coroutine, this one never calls OnCollectFinished, so the override below is
    /// not reached from collection.
    /// </summary>
    protected override IEnumerator StartCollection()
    {
        yield return new WaitForEndOfFrame();
        if (cutsceneInfo.enabled)
        {
            MusicController.instance.ItemCollect();
            MainCamera.instance.StartCinematic(transform.position + cutsceneInfo.targetOffset, cutsceneInfo.zoomLevel, true, true, true);
        }
        yield return new WaitForSeconds(pickUpTime);
        if (cutsceneInfo.enabled)
        {
            MainCamera.instance.EndCinematic(false);
            Messenger.instance.Publish("cutscene", new Message(this, "SketchbookCutscene"));
            yield return new WaitForSeconds(0.5f);
        }
        Destroy(this.gameObject);
    }

    public override void OnCollectFinished()
    {
        base.OnCollectFinished();
    }
}
