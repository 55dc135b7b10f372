/*
 * Holds per-object settings for scene characters: sounds, effects, attack range and talk and magic
 * points. It also provides small helpers to loop a sound, start an animation, reparent the object
 * and switch off navigation. Start fetches dataSet only when specificSound1 is set or
 * replaySoundOk is on; otherwise the sound helpers need a dataSet assigned in the inspector.
 */
using UnityEngine;

public class Obj_basic : MonoBehaviour
{
	// 기본 오브젝트
	public DataSet dataSet;    		      // 데이터셋
	public string attackSound = string.Empty;
	public string attackStartSound = string.Empty;
	public string attackEffect = string.Empty;  // 공격 이펙트
	public string iniAnimation = string.Empty;  // 초기 애니메이션
	public float attackStopDistance;  		  // 공격 사거리
	public GameObject talkPoint;      		  // 말하는 포인트
	public GameObject subObject1;
	public GameObject subObject2;
	public GameObject subObject3;
	public AudioClip dieSound;        		  // 죽는 사운드
	public AudioClip specificSound1;          // 특정 소리 (오브젝트 전용)
	public bool staticPosition;       		  // 특정 위치를 지킴
	public bool wideScreenBattle;     		  // 가로 스크린 배틀
	public float attackShakeTime;   		  // 공격 이펙트 발동 시간
	public GameObject magicPoint;
	public bool replaySoundOk;
	string replaySoundName;
	float replaySoundTime;
	bool replaying = false;

	void Start ()
	{
		if(specificSound1 != null || replaySoundOk)
		{
			dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet>();
		}
		if(iniAnimation.Length > 0)
		{
			Animate(iniAnimation);
		}
	}

	/// <summary>
	/// Plays the sound once, then ReplaySound2 re-invokes itself every `times` seconds while
	/// replaying stays true. Calls made while a loop is running are ignored.
	/// </summary>
	public void ReplaySound(string s, float times)
	{
		if(!replaying)
		{
			replaySoundName = s;
			replaying = true;
			replaySoundTime = times;
			dataSet.PlaySound(replaySoundName);
			Invoke ("ReplaySound2", replaySoundTime);
		}
	}
	public void StopReplaySound()
	{
		replaying = false;
		// CancelInvoke clears every pending Invoke on this component, not only the sound loop.
		CancelInvoke();
	}
	void ReplaySound2()
	{
		if(replaying)
		{
			dataSet.PlaySound(replaySoundName);
			Invoke("ReplaySound2", replaySoundTime);
		}
	}

	/// <summary>
	/// Plays the state at once with no cross-fade, preferring the Animator over the legacy
	/// Animation.
	/// </summary>
	void Animate(string s)
	{
		if(GetComponent<Animator>())
		{
			GetComponent<Animator>().Play(s);
		}
		else
		{
			GetComponent<Animation>().Play(s);
		}
	}

	void PlaySound1()
	{
		dataSet.PlaySound(specificSound1);
	}

	void SetParentObj(string s)
	{
		transform.SetParent(GameObject.Find(s).transform);
	}

	/// <summary>
	/// Disables the agent and makes any Rigidbody kinematic, so physics no longer moves the object
	/// either.
	/// </summary>
	void NavMeshOff()
	{
		GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
		if(GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
}
