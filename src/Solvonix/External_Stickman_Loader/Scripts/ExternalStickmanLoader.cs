/*
 * Setting loadStickmen makes the next frame deserialize up to eight bundled JSON drawings into
 * DrawingData and save them to slots 0 to 7. The flag is then cleared, so the load runs once.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ExternalStickmanLoader : MonoBehaviour {
	
	public TextAsset slot1;
	public TextAsset slot2;
	public TextAsset slot3;
	public TextAsset slot4;
	public TextAsset slot5;
	public TextAsset slot6;
	public TextAsset slot7;
	public TextAsset slot8;
	
	public bool loadStickmen = false;

	void Update () {
		if(loadStickmen) {
			LoadStickman(slot1,0);
			LoadStickman(slot2,1);
			LoadStickman(slot3,2);
			LoadStickman(slot4,3);
			LoadStickman(slot5,4);
			LoadStickman(slot6,5);
			LoadStickman(slot7,6);
			LoadStickman(slot8,7);
			loadStickmen = false;
		}
	}

	public void LoadStickman(TextAsset textAsset, short index) {
		// Empty slots are skipped, leaving that save index untouched.
		if(textAsset != null) {
			string encodedJson = textAsset.ToString();
			DrawingData drawingData = JsonConvert.DeserializeObject<DrawingData>(encodedJson);
			SaveGameManager.instance.SaveDrawing(drawingData,index);
		}
	}
}
