/*
 * Moves an effect object along a cubic Bezier curve through Pt_0 to Pt_3 in local space. Nothing
 * moves until IsRenderTrail is set. The curve parameter then grows by Accel per second. Past 1 the
 * object snaps to Pt_3. After that it stops its child emitters past 1.5 and destroys itself past
 * 2.0, or at once when isImmediateDestory is set. SizeUpPaticle scales the particles and the
 * transform together.
 */
using UnityEngine;

public class CBezier : MonoBehaviour {
	
	// Curve control variables
	public Vector3 Pt_0 = Vector3.zero;
	public Vector3 Pt_1 = Vector3.zero;
	public Vector3 Pt_2 = Vector3.zero;
	public Vector3 Pt_3 = Vector3.zero;
	
	private bool isRenderTrail	= false;
	private bool isCompleteTrail	= false;
	
	private bool isEmitterOff	= false;
	public bool isImmediateDestory = false;

	private float sumTime	= 0;
	private float accel		= 1;
	
	// Store the interpolated values
	private Vector3 Q0 = Vector3.zero;
	private Vector3 Q1 = Vector3.zero;
	private Vector3 Q2 = Vector3.zero;
	private Vector3 R0 = Vector3.zero;
	private Vector3 R1 = Vector3.zero;
	private Vector3 B	= Vector3.zero;
	
	private void Update() {
		if(!IsRenderTrail) {
			return;
		}
		
 		// sumTime is the curve parameter t. With accel 1 the trip takes one second, and with accel
 		// 2 it takes half a second.
 		sumTime += Time.deltaTime * accel;
		
		if(sumTime <= 1.0f) {
  			// This is De Casteljau's method: three lerps between neighbouring points, then two,
  			// then one. Example on one axis with points 0,0,0,1 at t=0.5: Q=0,0,0.5, then
  			// R=0,0.25, then B=0.125.
  			Q0 = Pt_0 + (Pt_1 - Pt_0) * sumTime;
  			Q1 = Pt_1 + (Pt_2 - Pt_1) * sumTime;
  			Q2 = Pt_2 + (Pt_3 - Pt_2) * sumTime;
 			
  			R0 = Q0 + (Q1 - Q0) * sumTime;
  			R1 = Q1 + (Q2 - Q1) * sumTime;
	
  			B = R0 + (R1 - R0) * sumTime;
		
			transform.localPosition = B;
		} else {
			
			// The last curve frame can stop short of t=1, so the end point is set exactly here.
			if(!transform.localPosition.Equals(Pt_3)) {
				transform.localPosition = Pt_3;	
			}
			
			if(isImmediateDestory) {
				DestroyImmediate(this.gameObject);
				return;
			}
			
			// After arrival, time keeps running at the same rate. Emitters stop between 1.5 and
			// 2.0, and the object is destroyed after 2.0.
			if(sumTime > 2.0f) {
				DestroyImmediate(this.gameObject);
			} else if(sumTime > 1.5f) {
				DisappearChildObject();
			}
		}
	}
	
	//----------------------
	// fade out the particle
	//----------------------
	private void DisappearChildObject() {
		// This flag makes the emitters be switched off only once.
		if(isEmitterOff) {
			return;
		}

		ParticleEmitter[] tmpEmitters = GetComponentsInChildren<ParticleEmitter>();
		
		for(int i=0; i<tmpEmitters.Length; i++) {
			tmpEmitters[i].emit	= false;
		}
		isEmitterOff	= true;
		
	}
	
	//--------------------
	// amplify the particle
	//--------------------
	public void SizeUpPaticle(float multiple) {
		
		ParticleEmitter[] tmpEmitters = GetComponentsInChildren<ParticleEmitter>();
		
		// Legacy ParticleEmitter children take priority. ParticleSystem children are scaled only
		// when no emitters are found.
		if(tmpEmitters.Length > 0) {
			foreach(ParticleEmitter tmpEmitter in tmpEmitters) {
				tmpEmitter.minSize	*= multiple;
				tmpEmitter.maxSize	*= multiple;
			}
		} else {
			ParticleSystem[] tmpSystems = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem tmpSystem in tmpSystems) {
				tmpSystem.startSpeed		*= multiple;
				tmpSystem.startSize 		*= multiple;
				tmpSystem.gravityModifier   *= multiple;
			}
		}
		
		this.gameObject.transform.localScale = this.gameObject.transform.localScale * multiple;
		
	}
	
	
	public float SumTime {
		get {
			return sumTime;
		}
		set {
			sumTime	= value;
		}
	}
	
	public float Accel {
		get {
			return accel;
		}
		set {
			accel	= value;
		}
	}
	
	public bool IsCompleteTrail {
		get {
			return isCompleteTrail;
		}
		set {
			isCompleteTrail	= value;
		}
	}
	
	/// <summary>
	/// Update advances the curve only while this is true.
	/// </summary>
	public bool IsRenderTrail {
		get {
			return isRenderTrail;
		}
		set {
			isRenderTrail	= value;
		}
	}
	
}
