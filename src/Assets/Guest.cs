/*
 * Makes an object follow the player as a companion. SetGuest adds and tunes a NavMeshAgent and
 * finds the player. Update then re-targets the player every frame and switches between run and
 * idle by the agent's velocity until EndGuest stops it.
 */
using UnityEngine;

public class Guest : MonoBehaviour
{
	UnityEngine.NavMeshAgent agent;
	GameObject playerObj;
	UnityEngine.NavMeshAgent playerAgent;
	Animator anim;
	bool endGuest;

	/// <summary>
	/// Update does nothing until this has run, because playerObj stays null.
	/// </summary>
	void SetGuest()
	{
		if(GetComponent<UnityEngine.NavMeshAgent>() == null)
		{
			gameObject.AddComponent<UnityEngine.NavMeshAgent>();
		}
		agent = gameObject.GetComponent<UnityEngine.NavMeshAgent>();
		agent.speed = 3.5f;
		agent.angularSpeed = 3000;
		agent.acceleration = 500.0f;
		agent.radius = 0.5f;
		// 2.5 matches the distance beyond which Update plays the run animation.
		agent.stoppingDistance = 2.5f;
		playerObj = GameObject.Find("playerObj").gameObject;
		playerAgent = playerObj.GetComponent<UnityEngine.NavMeshAgent>();
		anim = GetComponent<Animator>();
		if(gameObject.name == "crown")
		{
			// "crown" is placed one unit to the player's right and one behind, in the player's
			// local frame.
			transform.position = playerObj.transform.position 
				+ playerObj.transform.TransformDirection(Vector3.right)
					+  playerObj.transform.TransformDirection(Vector3.back);
			transform.rotation = playerObj.transform.rotation;
		}
	}

	void EndGuest()
	{
		endGuest = true;
	}

	void Update()
	{
		if(!endGuest)
		{
			if(playerObj)
			{
				agent.SetDestination(playerObj.transform.position);
				if (agent.velocity.magnitude > 0)
				{
					if(Vector3.Distance(playerObj.transform.position, transform.position) > 2.5f) // 지정된 거리보다 멀면 뛴다.
					{
						// Skipped while already running or in a transition, so the cross-fade is
						// not restarted every frame.
						if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.run") && !anim.IsInTransition(0))
						{
							anim.CrossFade("run", 0.1f);
						}
					}
				}
				else
				{
					if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.idle") && !anim.IsInTransition(0))
					{
						anim.CrossFade("idle", 0.1f);
					}
				}
			}
		}
	}
}
