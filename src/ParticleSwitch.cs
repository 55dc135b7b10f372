/*
 * Switches emission on this object's ParticleSystem through ParticleOn and ParticleOff, starting
 * off unless startOnAwake is set. EmitParticle emits one particle on demand.
 */
using UnityEngine;

public class ParticleSwitch : MonoBehaviour {

	private ParticleSystem ps;
	public bool startOnAwake;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem> ();
		if (!startOnAwake) {
			ParticleOff ();
		}
	}

	private void EmitParticle () {
		ps.Emit (1);
	}
	
	private void ParticleOn () {
		ps.enableEmission = true;
	}

	private void ParticleOff () {
		ps.enableEmission = false;
	}
}
