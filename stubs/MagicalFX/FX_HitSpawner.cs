// Replacement for the asset-store script MagicalFX.FX_HitSpawner: the fireball it sits on flies to targetObj and,
// on reaching it, tells its master: PlayerFireOK for the player's side, FireOK for an enemy's.
using UnityEngine;

namespace MagicalFX
{
	public class FX_HitSpawner : MonoBehaviour
	{
		public GameObject master;
		public GameObject targetObj;
		public BattleSystem bs;
		public bool playerAttack;
		public float speed = 10f;
		bool hit;

		void Update ()
		{
			if (hit || !targetObj) {
				return;
			}
			transform.position = Vector3.MoveTowards (transform.position, targetObj.transform.position, speed * Time.deltaTime);
			if (Vector3.Distance (transform.position, targetObj.transform.position) < 0.1f) {
				hit = true;
				if (master) {
					master.SendMessage (playerAttack ? "PlayerFireOK" : "FireOK");
				}
				Destroy (gameObject);
			}
		}
	}
}
