/*
 * At Start it parses a drawing from a JSON text asset and removes itself if that drawing's name is
 * already among the collected secret stickmen. Otherwise, when a living player enters the trigger,
 * it shows the drawing and destroys itself.
 */
using UnityEngine;
using Newtonsoft.Json;

public class EasterEggDrawingShareTrigger : MonoBehaviour
{
    public TextAsset drawing;

    DrawingData _data;

    void Start()
    {
        _data = JsonConvert.DeserializeObject<DrawingData>(drawing.ToString());
        if (SaveGameManager.instance.saveData.collectedSecretStickmen.Contains(_data.name))
        {
            Destroy(gameObject);
            return;
        }
    }

	public virtual void OnTriggerEnter(Collider other)
	{
        if (enabled && other.CompareTag("Player") && Player.instance.isDead == false)
        {
            GameScreen.instance.ShowRecieveDrawing(_data);
            Destroy(gameObject);
            return;
        }
	}
}
