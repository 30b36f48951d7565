/*
 * Turns a finished drawing into rain that falls for a while and then shrinks away. Complete starts
 * rain when there is more than one line or the first line's squared 2D bounds size exceeds 1;
 * otherwise the drawing goes straight to disappearing. CreateRain outlines the points into a mesh
 * for a particle object and spawns a separate effect object offset below. Update counts rainTime
 * down, then shrinks the drawing to zero over disappearTime, stopping the emitter and destroying
 * the effect object partway, and finally destroys the drawing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RainDrawing : AdaptiveDrawing
{
	
	public float rainTime = 3f;
	public float disappearTime = 1.5f;
	public GameObject rainParticleSystem;
	public ParticleEmitter rainParticleEmitter;
	public GameObject rainEffectBounds;
	public Mesh rainMesh;
	public bool raining = false;

	/// <summary>
	/// GetProjectedPosition casts from this same offset, so a Rainable hit ends up under the effect
	/// object.
	/// </summary>
	Vector3 _effectOffset = new Vector3(0f, -8f, 6f);
	Vector3 _effectScale = new Vector3(10f, 10f, 20f);
	
	float _rainTimer;
	bool _disappearing;
	float _disappearTimer;
	
	Vector3 _initialScale;
	
	public override void Awake() {
		base.Awake();
		drawingType = DrawingType.Rain;
		_lineColor = EpicColors.Blue;

		heightOffset = 18f;
	}

	public override Drawing NewDrawingOfThisType() {
		var drawing = new GameObject().AddComponent<RainDrawing>();
		drawing.gameObject.name = "rain";
		return drawing;
	}

	public override void Update() {
		
		base.Update();
		
		if (!_disappearing) {
			if (raining) {
				_rainTimer -= Time.deltaTime;
				if (_rainTimer <= 0f) {
					_disappearing = true;
					_disappearTimer = disappearTime;
				}
			}
		} else {
			_disappearTimer -= Time.deltaTime;
			
			if (raining) {
				// This test uses last frame's scale. The scale is 1 - (elapsed/disappearTime)^2 of
				// its start value, so it reaches 0.8 about 0.67 s into the default 1.5 s.
				if (transform.localScale.x <= 0.8f * _initialScale.x) {
					raining = false;
					rainParticleEmitter.emit = false;
					Destroy(rainEffectBounds.gameObject);
				}
			}

			transform.localScale = Vector3.Lerp(_initialScale, Vector3.zero, Mathf.Pow(1f - _disappearTimer / disappearTime, 2f));
			
			if (_disappearTimer <= 0f) {
				_disappearing = false;
				Destroy(gameObject);

			}
		}
	}
	
	public override void Complete() {
		base.Complete();
		
		// lines needs at least one entry, since lines[0] is read when it holds exactly one.
		if (lines.Count > 1 || lines[0].abstractBounds2d.size.sqrMagnitude > 1f) {
			CreateRain();
		} else {
			_disappearing = true;
			_disappearTimer = disappearTime;
		}
		
		_initialScale = transform.localScale;
	}
	
	/// <summary>
	/// The particle setup runs once, but a new effect object is created on every call, even while
	/// rain is already falling.
	/// </summary>
	public void CreateRain() {
		if (!raining) {
			
			GetRainMesh();
		
			rainParticleSystem = Instantiate(DrawingManager.instance.rainParticlesObject) as GameObject;
			rainParticleSystem.transform.parent = this.transform;
			rainParticleSystem.name = "rain particles";
			rainParticleSystem.transform.position = transform.position;
			rainParticleSystem.GetComponent<MeshFilter>().mesh = rainMesh;
			rainParticleEmitter = rainParticleSystem.GetComponent<ParticleEmitter>();
			rainParticleEmitter.emit = true;
			rainParticleSystem.transform.localScale = Vector3.one;
			
			_rainTimer = rainTime;
			
			raining = true;

		}

			// The effect object is not parented, so the shrinking in Update does not scale it;
			// Update destroys it instead.
			rainEffectBounds = Instantiate(DrawingManager.instance.rainEffectObject) as GameObject;
			rainEffectBounds.transform.position = transform.position + _effectOffset;
			
			_effectScale = new Vector3(width * 1.8f, _effectScale.y, _effectScale.z);
			rainEffectBounds.transform.localScale = _effectScale;
	}

	/// <summary>
	/// Collects every line's abstract points and sorts them with SortVector3. With more than three
	/// points, it reduces them to a chain from the first sorted point p1 to the last, p2, over the
	/// points on one side of the line p1–p2. The result is drawn as a 0.1-thick XY Line whose mesh
	/// becomes rainMesh. Three or fewer points are used as sorted, and at least one point is
	/// needed.
	/// </summary>
	public void GetRainMesh() {
		List<Vector3> outList = new List<Vector3>();
		
		foreach (Line line in lines) {
			outList.AddRange(line.abstractPoints);
		}
		
		outList.Sort(DrawingUtilities.SortVector3);

		if (outList.Count > 3) {

			List<Vector3> pointSet = new List<Vector3>();
			
			Vector3 p1 = outList[0];
			outList.RemoveAt(0);
			Vector3 p2 = outList[outList.Count-1];
			outList.RemoveAt(outList.Count-1);
			
			foreach (Vector3 v in outList) {
				// Example: with p1 (0,0) and p2 (4,0), v (2,-1) gives -4 and is kept, while v
				// (2,1) gives 4 and is dropped.
				float z = (p1.x - v.x) * (p2.y - v.y) - (p2.x - v.x) * (p1.y - v.y);
				
				if (z < 0)
				{
					pointSet.Add(v);
				}
			}

			outList.Clear();

			List<Vector3> outList2 = new List<Vector3>();



			pointSet.Add(p2);
			outList2.Add(p1);
			
			while ( pointSet.Count != 0 ) {
				outList2.Add(pointSet[0]);
				pointSet.RemoveAt(0);
				
				// While the last three points do not turn the negative way, that is while the
				// cross of V3−V2 and V1−V2 is at least 0, the middle point is dropped, as in one
				// half of a monotone-chain hull.
				while(outList2.Count >= 3)
				{
					
					int last=outList2.Count - 1;
					Vector2 V1 = outList2[last];
					Vector2 V2 = outList2[last-1];
					Vector2 V3 = outList2[last-2];
					float z = (V3.x - V2.x) * (V1.y - V2.y) - (V1.x-V2.x) *(V3.y - V2.y);
					
					if (z >= 0) 
					{
						outList2.RemoveAt(last - 1);
					}
					else
					{
						break;
					}
				}
			}
			
			outList.AddRange(outList2);
		}

		Line rainMeshLine = new Line(_lineShader, _lineColor, 0.1f, LineMeshType.XY, this.transform);
		
		var previousV = outList[0];

		for (int i = 0; i < outList.Count-1; i++) {
			
			var v = outList[i+1];
			rainMeshLine.AddSegment(previousV, v);
			previousV = v;
		}

		rainMesh = rainMeshLine.mesh;
		rainMeshLine = null;
	}
	/// <summary>
	/// First sweeps a capsule of radius height/2, whose ends sit width/2 - height/2 to each side in
	/// x, along the camera ray through worldPoint + _effectOffset against Rainable colliders. On a
	/// hit, it returns the point on the screenPoint ray nearest the hit minus _effectOffset.
	/// Otherwise it shifts worldPoint and the ray by heightOffset and raycasts against _layerMask.
	/// </summary>
	protected override Vector3 GetProjectedPosition(Vector3 screenPoint) {

		Vector3 newOffset = Vector3.zero;
		
		RaycastHit hit;
		
		Ray originalRay = mainCamera.ScreenPointToRay(mainCamera.WorldToScreenPoint(worldPoint + _effectOffset));
		
		var effectPoint = Vector3.zero;

		Debug.DrawRay(originalRay.origin, originalRay.direction * 1000f, Color.red, 10f);
		
		// With width 10 and height 4, the capsule ends sit 3 units to each side, so the swept
		// shape spans 10 across.
		var gapThing = width / 2f - height / 2f;

		var vectorA = originalRay.origin;
		vectorA.x -= gapThing;

		var vectorB = originalRay.origin;
		vectorB.x += gapThing;

		Debug.DrawRay(vectorA, originalRay.direction * 1000f, Color.green, 10f);
		Debug.DrawRay(vectorB, originalRay.direction * 1000f, Color.green, 10f);

		if ( Physics.CapsuleCast( vectorA, vectorB, height/2f, originalRay.direction, out hit, 1000f, LayerMaskConstants.Rainable) ) {

			effectPoint = hit.point;
				
			Debug.Log("Found a rainable! " + hit.collider.name + ", " + hit.collider.transform.position);
				
		}
		
		if (effectPoint != Vector3.zero) {

			Vector3 desiredHitPoint = effectPoint - _effectOffset;
			
			Debug.Log("EffectPoint: " + effectPoint + ". Offset: " + _effectOffset + ". DesiredPosition: " + desiredHitPoint);
						
			var currentRay = mainCamera.ScreenPointToRay(screenPoint);
			
			var point = desiredHitPoint - currentRay.origin;
			// ScreenPointToRay returns a unit direction, so this dot product is the distance to
			// the point on the ray closest to desiredHitPoint.
			var distance = Vector3.Dot(currentRay.direction, point);
			
			return currentRay.origin + currentRay.direction * distance;
		}
		
		if (heightOffset != 0) {
			float angle = mainCamera.transform.rotation.eulerAngles.x * Mathf.PI / 180f;
			// With heightOffset 18, a pitch of 90 degrees gives (0, -18, 0) and a pitch of 0 gives
			// (0, 0, -18).
			newOffset = new Vector3(0f, Mathf.Sin(angle), Mathf.Cos(angle)) * -heightOffset;
			// worldPoint is a field, so this shift persists and adds up over repeated calls.
			worldPoint += newOffset;
		}
		
		Vector3 protectedWorldPoint = worldPoint;
		
		Ray protectedRay = mainCamera.ScreenPointToRay(screenPoint);
		protectedRay.origin += newOffset;
		
		if (Physics.Raycast(protectedRay, out hit, 10000f, _layerMask)) {
			protectedWorldPoint = hit.point;
		}
		
		return protectedWorldPoint;
	}
	
}
