/*
 * PutOffEffect drops each listed particle system to an emission rate of 1, then destroys this
 * object 1.5 s later.
 */
using UnityEngine;

public class EffectOff : MonoBehaviour {
	public ParticleSystem[] pts;

	private void PutOffEffect () {
		for (int i = 0 ; i < pts.Length ; i++){
			pts[i].GetComponent<ParticleSystem>().emissionRate = 1f;
		}

		Invoke ("DestroyEffect" , 1.5f);
	}

	private void DestroyEffect () {
		Destroy (gameObject);
	}
}
