/*
 * Vanish destroys the parent, or the grandparent when parentParentDestroy is set, unless noDestory
 * is set; DestroySelf removes only this object.
 */
using UnityEngine;

public class VanishAfterAnimation : MonoBehaviour {
	public bool parentParentDestroy;
	public bool noDestory;

	void Vanish () {
		if (!noDestory) {
			if (!parentParentDestroy) {
				Destroy (transform.parent.gameObject);
			} else {
				Destroy (transform.parent.parent.gameObject);
			}
		}
	}

	void DestroySelf () {
		Destroy (gameObject);
	}
}
