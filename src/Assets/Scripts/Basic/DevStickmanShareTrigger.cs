/*
 * Gives the player one secret stickman drawing per level. Start removes the trigger in levels
 * already recorded; otherwise it picks a random name from Constants.DevStickmen that is not yet in
 * collectedSecretStickmen. Touching the trigger records the level, loads that name's JSON drawing
 * from the asset bundle and shows it on the receive screen.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DevStickmanShareTrigger : MonoBehaviour 
{
    public LevelID levelID;

    private string _dataName;

    private void Start()
    {
        if (SaveGameManager.instance.saveData.collectedDevStickmenLevels.Contains(levelID))
        {
            Destroy(gameObject);
            return;
        }

        var indices = new List<string>(Constants.DevStickmen);
        for (int i = 0; i < SaveGameManager.instance.saveData.collectedSecretStickmen.Count; ++i)
        {
            indices.Remove(SaveGameManager.instance.saveData.collectedSecretStickmen[i]);
        }

        // Integer Random.Range excludes its upper bound, so any index of the list can come out;
        // the list must hold at least one name.
        _dataName = indices[UnityEngine.Random.Range(0, indices.Count)];
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !Player.instance.isDead)
        {           
            SaveGameManager.instance.saveData.collectedDevStickmenLevels.Add(levelID);

            var text = Epic2AssetBundleManager.AssetBundleManager.Load<TextAsset>("DevStickmenData/" + _dataName).text;
            var data = JsonConvert.DeserializeObject<DrawingData>(text);
            data.name = _dataName;
            GameScreen.instance.ShowRecieveDrawing(data, true, false);

            Destroy(gameObject);
        }
    }
}
