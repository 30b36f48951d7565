/*
 * Builds a hostile stickman's body from a drawing at start and walks it at the player while aware;
 * if a FinalBossInkWell exists, death draws its lines into that well and then fills it.
 */
using System.Collections;
using UnityEngine;
public class EvilStickmanClone : Stickman {
	public CapsuleCollider damagePlayerTrigger;
	public bool aware = true;
	public string drawingDataResource;
	public DrawingType drawingType;
	public FinalBossInkWell inkWell;
	public override void Start(){
		base.Start();
		inkWell = FindObjectOfType<FinalBossInkWell>();
		DrawingData d = new DrawingData();
		bool loadedData = false;
		// Any type other than Friend is treated as Stickman.
		if(drawingType != DrawingType.Friend){
			drawingType = DrawingType.Stickman;
		}
		// A named resource is tried first and counts only if the loaded drawing has a name;
		// otherwise the player's selected drawing of that type is used.
		if(drawingDataResource != null && drawingDataResource != string.Empty){
			d = SaveGameManager.instance.LoadFromResources(drawingDataResource);
			loadedData = d.name != null && d.name != string.Empty;
		}
		if(loadedData == false){
			loadedData = SaveGameManager.instance.GetSelectedData(out d, drawingType);
		}
		if(loadedData){
			StickmanDrawing sd = new GameObject().AddComponent<StickmanDrawing>();
			sd.name = d.name;
			sd.gameObject.name = Localization.Get("Stickman");
			sd.LoadDrawing(d, true);
			SetStickmanDrawing(sd);
			sd.Complete();
			sd.combinedMesh.MakeEvil();
		}
		damagePlayerTrigger.height = capsuleCollider.height;
		// The damage trigger matches the body's height and is 0.2 wider in radius.
		damagePlayerTrigger.radius = capsuleCollider.radius + 0.2f;
	}
	public override void UpdateAlive(){
		base.UpdateAlive();
		if(aware){
			WalkToPoint(Player.instance.transform.position);
		}
	}
	public override void Die(DamageSource damageSource = DamageSource.Generic){
		if(!inkWell){
			base.Die(damageSource);
			return;
		}
		isDead = true;
		speedMod = 1f;
		StopMovement();
		CancelAction();
		StartCoroutine(InkWellDeath());
	}
	public IEnumerator InkWellDeath(){
		if(stickman.useCombinedMesh){
			stickman.combinedMesh.Die(LineDeaths.SuckTowardsPoint, null, 1f, 1.1f, inkWell.transform.position);
		}
		else{
			foreach(Line line in stickman.lines){
				line.Die(LineDeaths.SuckTowardsPoint, null, 1f, 1.1f, inkWell.transform.position);
			}
		}
		// The well fills one second after the lines start moving, and the object is removed two
		// seconds later.
		yield return new WaitForSeconds(1f);
		inkWell.Fill();
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
