/*
 * Runs one enemy's turn in a turn-based battle. The battle system calls Act, which branches on
 * enemyID into a melee charge, a spell, a heal or a hand-off. Each branch then runs a chain of
 * delayed Invoke calls, and the chain ends in EndTurn, which returns control through EndEnemyTurn.
 * Melee enemies walk to the player on a NavMeshAgent; Update watches the distance and fires DoAct,
 * then ToIniPos walks them back and Update ends the turn when they arrive. Damage travels between
 * steps in sendingDamage and endTiming, and plusDamage grows after several bosses' hits, so later
 * turns hit harder.
 */
using UnityEngine;
using System.Globalization;

public class EnemyBattle : MonoBehaviour
{
	BattleSystem bs;
	public string enemyID;
	Animator anim;      // 적 애니메이션
	Animation anim2;
	DataSet dataSet;
	/// <summary>
	/// Damage (or heal amount) set in Act and read later by the delayed steps, so it must be set
	/// before those Invokes fire.
	/// </summary>
	float sendingDamage;
	/// <summary>
	/// Grows after each attack of several enemies and is never reset in this class, so each turn
	/// adds to the next one's damage.
	/// </summary>
	float plusDamage;
	float att, sp;
	/// <summary>
	/// Seconds that SendDamage and SendTemarDamage wait before calling EndTurn.
	/// </summary>
	float endTiming;
	/// <summary>
	/// Prefab name loaded from Effect/ or MagicPlan/magic_; for luna2 it also decides in UseMagic
	/// between casting a spell and healing.
	/// </summary>
	string magicName;
	int magicNum;
	/// <summary>
	/// Counts every Act call; lighteningDragon picks its thunder effect by this count.
	/// </summary>
	int attackTimes;
	bool distanceCheckingWithPlayer; // 플레이어와의 거리 체크

	public float untilDamage;
	UnityEngine.NavMeshAgent agent;
	/// <summary>
	/// Spot where the charge began; ToIniPos walks back to it, and it is zeroed on arrival.
	/// </summary>
	Vector3 iniPos;
	bool toIniPos;
	/// <summary>
	/// Hit count of luna2's melee combo: it starts at 1 and grows by one per combo until it reaches
	/// maxAttackTime.
	/// </summary>
	int growingAttackTimes = 1;
	/// <summary>
	/// temar breathes fire when this is a multiple of 3, so on its 1st, 4th and 7th turns
	/// (attackStep 0, 3, 6).
	/// </summary>
	int attackStep;
	public int maxAttackTime;
	public string attackSound;

	void Start ()
	{
		// 컴포넌트 획득
		GameObject sys = GameObject.Find("SystemManager").gameObject;
		// SystemManager must exist and hold both components; every later step uses bs and dataSet.
		bs = sys.GetComponent<BattleSystem>();
		dataSet = sys.GetComponent<DataSet>();
		// 애니메이션 획득
		if (gameObject.GetComponent<Animator>())
		{
			anim = GetComponent<Animator>();
		}
		if (gameObject.GetComponent<Animation>())
		{
			anim2 = GetComponent<Animation>();
		}
		// Stats are parsed with InvariantCulture so a dot decimal reads the same on any device
		// locale; with no matching enemyID, att and sp stay 0.
		for(int i = 0; i < dataSet.enemyStats.Count; i ++)
		{
			if(dataSet.enemyStats[i].enemyID == enemyID)
			{
				att = float.Parse(dataSet.enemyStats[i].att, CultureInfo.InvariantCulture);     // 공격력 획득
				sp = float.Parse(dataSet.enemyStats[i].sp, CultureInfo.InvariantCulture);     // sp 획득
				break;
			}
		}
	}

	/// <summary>
	/// Heals this enemy by floor(sendingDamage) at its index in bs.enemyObj, which matches its slot
	/// in hpList, then ends the turn after 1 s. If the object is not in the list, no EndTurn is
	/// scheduled.
	/// </summary>
	void OverHeal()
	{
		for(int i = 0; i < bs.enemyObj.Count; i ++)
		{
			if(bs.enemyObj[i] == gameObject)
			{
				dataSet.PlaySound("magic_1");
				Instantiate(Resources.Load("Effect/healEffect") as GameObject, 
				transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity);
				bs.hpList[i] += Mathf.FloorToInt(sendingDamage);
				bs.SetEnemyHpBar(i);
				Invoke("EndTurn", 1);
				break;
			}
		}
	}

	void Update()
	{
		if(distanceCheckingWithPlayer)
		{
			// Fires DoAct once the enemy is within 1.2 units; clearing the flag keeps it from
			// firing again on later frames.
			if(Vector3.Distance(dataSet.playerObj.transform.position, transform.position) < 1.2f)
			{
				// 전투 액션 들어감
				DoAct();
				distanceCheckingWithPlayer = false;
			}
		}
		if(toIniPos)
		{
			// remainingDistance is only read once pathPending is false, so a path still being
			// computed is not taken as arrival.
			if(!agent.pathPending && agent.remainingDistance < 0.1f)
			{
				transform.LookAt(dataSet.playerObj.transform.position);
				// 각도 조정
				transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
				Animate ("idle");
				Invoke("EndTurn", 0.5f);
				iniPos = new Vector3(0, 0, 0);
				toIniPos = false;
			}
		}
	}

	/// <summary>
	/// Setting the destination to the current position halts the charge in place before the hit
	/// animation plays.
	/// </summary>
	void DoAct()
	{
		switch(enemyID)
		{
		case "crown":
			agent.speed = 3f;
			agent.destination = transform.position;
			Animate("attack");
			Invoke("CrownExplosion1", 0.4f); // 보스 1단계 능력: 1타
			break;
		case "nightmare":
			agent.speed = 4f;
			agent.destination = transform.position;
			Animate("attack");
			Invoke("NightmareAttack", 0.4f); // 보스 2단계 능력: 1타
			break;
		case "rivia":
			agent.speed = 4f;
			agent.destination = transform.position;
			Animate("attack");
			Invoke("RiviaAttack", 0.4f); // 보스 3단계 능력: 1타
			break;
		case "luna2":
			agent.speed = 4f;
			agent.destination = transform.position;
			// The first luna2 combo uses the plain attack. Later combos cross-fade to a numbered
			// state (growingAttackTimes 3 plays "attack_3") and add an opening hit at 0.5 s before
			// Luna2Attack runs at 1.2 s.
			if(growingAttackTimes == 1)
			{
				Animate ("attack");
				Invoke("Luna2Attack", 0.5f);
			}
			else
			{
				GetComponent<Animator>().CrossFade("attack_" + growingAttackTimes, 0.1f);
				Invoke("ShakeEndSendDamage2", 0.5f);
				Invoke("Luna2Attack", 1.2f);
			}
			break;
		}
	}

	/// <summary>
	/// Hits for 220 + plusDamage, then grows plusDamage by floor(4.5% of maxHp), with a floor of
	/// 80: maxHp 1000 gives 45, raised to 80; maxHp 4000 gives 180.
	/// </summary>
	void NightmareAttack()
	{
		dataSet.PlaySound("fireout1");
		Instantiate(Resources.Load("Effect/darkAttack") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(220 + plusDamage);
		float p = Mathf.Floor(dataSet.maxHp * 0.045f);
		if(p < 80)
		{
			p = 80;
		}
		plusDamage += p;
		Invoke("ToIniPos", 1f);
	}

	void RiviaAttack()
	{
		dataSet.PlaySound("fireout1");
		Instantiate(Resources.Load("Effect/darkAttack") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		bs.ShakeScreen(0.5f, 1f);
		// Example: maxHp 2000 and def 100 give 400 + floor(500 + 50) = 950, plus plusDamage. The
		// growth after the hit is 5% of maxHp, at least 80.
		bs.GetAttackDamage(400f + Mathf.Floor(dataSet.maxHp * 0.25f + dataSet.def * 0.5f) + plusDamage);
		float p = Mathf.Floor(dataSet.maxHp * 0.05f);
		if(p < 80)
		{
			p = 80;
		}
		plusDamage += p;
		Invoke("ToIniPos", 1f);
	}

	/// <summary>
	/// Shakes the screen and deals damage without ending the turn, so combo hits can call it
	/// repeatedly.
	/// </summary>
	void ShakeEndSendDamage(float power)
	{
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(power);
	}

	void ShakeEndSendDamage2()
	{
		dataSet.PlaySound(attackSound);
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(sendingDamage);
	}

	/// <summary>
	/// Lands the first combo hit, then schedules the remaining hits at fixed offsets and ToIniPos
	/// after the last one. Example with sendingDamage 100 at count 4: 100 here, 80 from Attack2,
	/// 200 at 0.8 s, 150 at 1.6 s, and the walk back at 2.5 s. DoAct's 100 opening hit comes on top
	/// of these.
	/// </summary>
	void Luna2Attack()
	{
		dataSet.PlaySound(attackSound);
		Instantiate(Resources.Load("Effect/attackNormalEffect") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		ShakeEndSendDamage(sendingDamage);
		if(growingAttackTimes < 2)
		{
			Invoke("ToIniPos", 0.8f);
		}
		else
		{
			switch(growingAttackTimes)
			{
			case 2:
				Attack2();
				Invoke("ToIniPos", 0.9f);
				break;
			case 3:
				Attack2();
				Invoke("Attack3", 0.8f);
				Invoke("ToIniPos", 0.8f + 0.9f);
				break;
			case 4:
				Attack2();
				Invoke("Attack3", 0.8f);
				Invoke("Attack4", 0.8f + 0.8f);
				Invoke("ToIniPos", 2.5f);
				break;
			case 5:
				Attack2();
				Invoke("Attack3", 0.8f);
				Invoke("Attack4", 0.8f + 0.8f);
				Invoke("Attack5", 0.8f + 0.8f + 0.3f);
				Invoke("ToIniPos", 3f);
				break;
			case 6:
				Attack2();
				Invoke("Attack3", 0.8f);
				Invoke("Attack4", 0.8f + 0.8f);
				Invoke("Attack5", 0.8f + 0.8f + 0.3f);
				Invoke("Attack6", 0.8f + 0.8f + 0.3f + 0.5f);
				Invoke("ToIniPos", 3.8f);
				break;
			}
		}		

		// The count is raised only after this combo is scheduled, so the next turn gets one more
		// hit.
		if(growingAttackTimes < maxAttackTime)
		{
			growingAttackTimes ++;
		}
	}

	void Attack2()
	{
		dataSet.PlaySound(attackSound);
		ShakeEndSendDamage(sendingDamage * 0.8f);
	}
	void Attack3()
	{
		dataSet.PlaySound(attackSound);
		bs.ui.MiniTalkWindow(gameObject, "1592", 2f);
		ShakeEndSendDamage(sendingDamage * 2f);
	}
	void Attack4()
	{
		dataSet.PlaySound(attackSound);
		ShakeEndSendDamage(sendingDamage * 1.5f);
	}
	void Attack5()
	{
		dataSet.PlaySound(attackSound);
		ShakeEndSendDamage(sendingDamage * 1.8f);
	}

	/// <summary>
	/// The finisher checks player flags in the order ice, final, moon. The moon branch scales with
	/// dataSet.sp instead of sendingDamage, and switchList[209] raises the final branch's factor
	/// from 4.5 to 5.9.
	/// </summary>
	void Attack6()
	{
		if(dataSet.playerObj.GetComponent<Player>().iceAttackBlast)
		{
			bs.ui.MiniTalkWindow(gameObject, "1591", 1.5f);
			Instantiate(Resources.Load("Effect/attackIce") as GameObject, 
				dataSet.playerObj.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			ShakeEndSendDamage(sendingDamage * 3.8f);
		}
		else if(dataSet.playerObj.GetComponent<Player>().finalAttackBlast)
		{
			bs.ui.MiniTalkWindow(gameObject, "1591", 1.5f);
			Instantiate(Resources.Load("Effect/fireHeartExplosion") as GameObject, 
				dataSet.playerObj.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			if(dataSet.switchList[209])
			{
				ShakeEndSendDamage(sendingDamage * 5.9f);
			}
			else
			{
				ShakeEndSendDamage(sendingDamage * 4.5f);
			}
		}
		else if(dataSet.playerObj.GetComponent<Player>().moonAttackBlast)
		{
			bs.ui.MiniTalkWindow(gameObject, "1591", 1.5f);
			Instantiate(Resources.Load("Effect/moonBlastAttack_big") as GameObject, 
				dataSet.playerObj.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			ShakeEndSendDamage(dataSet.sp * 3f);
		}
		else
		{
			dataSet.PlaySound(attackSound);
			bs.ui.MiniTalkWindow(gameObject, "1590", 1.4f);
			ShakeEndSendDamage(sendingDamage * 3f);
		}
	}

	/// <summary>
	/// Two blasts 0.3 s apart. Starting from plusDamage 0 they deal 60, then 90, leaving plusDamage
	/// at 55, so the next turn opens at 115.
	/// </summary>
	void CrownExplosion1()
	{
		dataSet.PlaySound("explosion_3");
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(60 + plusDamage);
		plusDamage += 10;
		Invoke("CrownExplosion2", 0.3f);
	}

	void CrownExplosion2()
	{
		dataSet.PlaySound("explosion_3");
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(80 + plusDamage);
		plusDamage += 45;
		Invoke("ToIniPos", 1f);
	}

	void ToIniPos()
	{
		Animate("walk");
		agent.destination = iniPos;
		// Zero stopping distance lets the agent actually get within Update's 0.1 arrival
		// threshold.
		agent.stoppingDistance = 0f;
		toIniPos = true;
	}

	/// <summary>
	/// Runs 0.2 s after the charge starts and only switches on Update's distance check.
	/// </summary>
	void CheckDist()
	{
		distanceCheckingWithPlayer = true;
	}

	public void Act()
	{
		attackTimes ++;
		switch(enemyID)
		{
		case "nightmare":
			iniPos = transform.position;
			Animate ("walk");
			// The agent is fetched lazily on the first charge; DoAct, ToIniPos and Update use it,
			// so only charging enemies rely on it.
			if(agent == null)
			{
				agent = GetComponent<UnityEngine.NavMeshAgent>();
			}
			agent.speed = 4f;
			agent.destination = dataSet.playerObj.transform.position;
			agent.stoppingDistance = 0f;
			Invoke("CheckDist", 0.2f);
			break;
		case "crown":
			iniPos = transform.position;
			Animate ("walk");
			if(agent == null)
			{
				agent = GetComponent<UnityEngine.NavMeshAgent>();
			}
			agent.speed = 3f;
			agent.destination = dataSet.playerObj.transform.position;
			agent.stoppingDistance = 0f;
			Invoke("CheckDist", 0.2f);
			break;
		case "jirconia":
			// Adds 100 to this turn's attack value and hands the turn to the battle system's dash
			// attack; no EndTurn is scheduled here.
			bs.attList[bs.nowTurnNum] += 100;
			bs.SetEnemyReadyToAttackDash();
			break;
		case "rivia":
			iniPos = transform.position;
			Animate ("run");
			if(agent == null)
			{
				agent = GetComponent<UnityEngine.NavMeshAgent>();
			}
			agent.speed = 4f;
			agent.destination = dataSet.playerObj.transform.position;
			agent.stoppingDistance = 0f;
			Invoke("CheckDist", 0.2f);
			break;
		case "kate":
			Animate("attack");
			// Random.Range with ints excludes the top, so damage is 120..169; UseMagic also heals
			// kate by the same amount.
			sendingDamage = 120 + Random.Range(0, 50);
			endTiming = 2.5f;
			bs.magicEffecting = true;
			bs.cameraTraceForNowEnemy = false;
			bs.CameraToNowTargetCharacter(dataSet.playerObj);
			Invoke("UseMagic", 1f);
			break;
		case "necomis-pat":
			// Values 0..9: 0-2 is the dash (3 in 10), 3-7 is the spell (5 in 10), 8-9 is an
			// 80-point self-heal (2 in 10).
			int tmpCnt = Random.Range(0, 10);
			Debug.Log (tmpCnt);
			if(tmpCnt < 3) // 30퍼센트
			{
				bs.SetEnemyReadyToAttackDash();
			}
			else if(tmpCnt > 2 && tmpCnt < 8) // 50퍼센트
			{
				bs.ui.MiniTalkWindow (gameObject, "3435");
				Animate("attack");
				sendingDamage = sp + Random.RandomRange(0, 100);
				endTiming = 2;
				bs.magicEffecting = true;
				bs.cameraTraceForNowEnemy = false;
				bs.CameraToNowTargetCharacter(dataSet.playerObj);
				bs.PutMagicCircle(dataSet.playerObj, "m#innc5i,,");
				Invoke("UseMagic", 2);
			}
			else // 20퍼센트
			{
				Animate("attack");
				sendingDamage = 80;
				endTiming = 2;
				OverHeal();
			}
			break;
		case "tiaris":
			Animate("magic");
			// sp-100 to sp+199. FireMagic only spawns the projectile; the damage is sent when
			// FireOK runs SendDamage.
			sendingDamage = sp + Random.Range (-100, 200);
			magicName = "fireBall";
			Invoke ("FireMagic", 0.5f);
			break;
		case "lighteningDragon": // 라이트닝 드래곤
			Animate("magic");
			// This turn uses the plusDamage from before the growth; the random 80..124 increase
			// only counts from the next turn.
			sendingDamage = sp + plusDamage;
			plusDamage += Random.Range(80, 125);
			endTiming = 3;
			bs.magicEffecting = true;
			bs.cameraTraceForNowEnemy = false;
			bs.CameraToNowTargetCharacter(dataSet.playerObj);
			bs.PutMagicCircle(dataSet.playerObj, "m#innc7t,,");
			Invoke ("UseMagic", 2);
			break;
		case "temar": // 테마르
			bool breathOk = false;
			if(attackStep % 3 == 0)
			{
				breathOk = true;
			}
			if(breathOk)
			{
				dataSet.PlaySound ("dragon_1");
				Animate("stand_breath");
				Invoke("MakeTemarFire", 0.3f);
				// Example: maxHp 1000 and plusDamage 0 give 2200 + 600 = 2800. Non-breath turns
				// deal bs.attList[0] through TemarAttack2.
				sendingDamage = 2200 + Mathf.FloorToInt(dataSet.maxHp * 0.6f) + plusDamage;
				plusDamage += 150;
				endTiming = 3;
				bs.magicEffecting = true;
				bs.cameraTraceForNowEnemy = false;
				bs.CameraToNowTargetCharacter(dataSet.playerObj);
				Invoke ("UseMagic", 1f);
			}
			else
			{
				bs.magicEffecting = true;
				bs.cameraTraceForNowEnemy = false;
				bs.CameraToNowTargetCharacter(dataSet.playerObj);
				Invoke ("TemarAttack", 0.5f);
			}
			attackStep ++;
			break;
		case "aramute":
			// Int range with an exclusive top: maxHp 1000 gives 4300..4599, plus plusDamage, which
			// then grows by 5% of maxHp.
			sendingDamage = Random.Range(3600 + Mathf.FloorToInt(dataSet.maxHp * 0.7f), 3600 + dataSet.maxHp) + plusDamage;
			plusDamage += Mathf.FloorToInt(dataSet.maxHp * 0.05f);
			bs.magicEffecting = true;
			endTiming = 2;
			bs.magicEffecting = true;
			bs.cameraTraceForNowEnemy = false;
			bs.CameraToNowTargetCharacter(dataSet.playerObj);
			bs.PutMagicCircle(dataSet.playerObj, "m#innc3t,,");
			Invoke ("UseMagic", 2);
			break;
		case "pope":
			Animate ("magic");
			sendingDamage = sp + plusDamage;
			plusDamage += 25;
			endTiming = 2;
			bs.magicEffecting = true;
			bs.cameraTraceForNowEnemy = false;
			bs.CameraToNowTargetCharacter(dataSet.playerObj);
			bs.PutMagicCircle(dataSet.playerObj, "m#innc4h,,");
			Invoke ("UseMagic", 2);
			break;
		case "mulet":
			bs.magicEffecting = true;
			bs.cameraTraceForNowEnemy = false;
			bs.CameraToNowTargetCharacter(dataSet.playerObj);
			Invoke ("MuletAttack", 1);
			break;
		// luna2 mirrors the player's three magic slots. It may heal, cast the strongest attack
		// spell, or charge in with a physical tackle.
		case "luna2":
			bool normalAttack = true;
			magicNum = 0;
			float tmpDmg = 0;
			bool physicalAttack = false;
			bool healOk = false;
			// When hpList[0] is below 40% of dataSet.maxHp, a 50% roll allows the heal path.
			if(bs.hpList[0] < dataSet.maxHp * 0.4f)
			{
				int lunaMagicCnt = Random.Range(0, 10);
				if(lunaMagicCnt < 5) // 50%확률
				{
					healOk = true;
				}
			}
			if(healOk)
			{
				for(int i = 0; i < 3; i ++)
				{
					// The loop does not break, so the last of the three slots containing "r" wins.
					// magicName keeps the text before the first ',' and then before the first '+'
					// (slot "x+1,y" gives "x").
					if(dataSet.magicSlot[i].Contains("r"))
					{
						tmpDmg = dataSet.magicPower[i];
						magicNum = i;
						magicName = dataSet.magicSlot[magicNum].Split(',')[0].Split('+')[0];
						physicalAttack = true;
					}
				}
			}
			if(!physicalAttack)
			{
				for(int i = 0; i < 3; i ++)
				{
					// Strictly greater, so on equal power the earlier slot is kept.
					if(dataSet.magicSlot[i].Contains("innc") && dataSet.magicPower[i] > tmpDmg)
					{
						tmpDmg = dataSet.magicPower[i];
						magicNum = i;
						magicName = dataSet.magicSlot[magicNum].Split(',')[0].Split('+')[0];
					}
				}
			}
			// A tackle replaces a weak or missing spell only when addedAttackTime exceeds 3 or no
			// spell was found. A too-weak heal can also turn into a tackle this way.
			if(tmpDmg == 0 || tmpDmg < dataSet.str * 1.5f) // 서포트 마법만 들고 있는 나이트메어상대로는 쓸 마법이 없으니 연타가 적어도 물공 태클을 침.
			{
				// 물리태클필요
				if(dataSet.addedAttackTime > 3 || tmpDmg == 0) // 연타횟수가 4보다 작으면 전히를 쓰지 않음. 쓸 마법이 없으면 씀.
				{
					tmpDmg = Mathf.Floor(dataSet.str * dataSet.weaponStrEffect 
						+ dataSet.sp * dataSet.weaponStrBySPEffect);
					normalAttack = false;
				}
			}
			sendingDamage = tmpDmg;
			if(normalAttack)
			{
				Animate("magic");
				if(!physicalAttack)
				{
					endTiming = 2;
					bs.magicEffecting = true;
					bs.cameraTraceForNowEnemy = false;
					bs.CameraToNowTargetCharacter(dataSet.playerObj);
					bs.PutMagicCircle(dataSet.playerObj, dataSet.magicSlot[magicNum]);
				}
				else
				{
					// For a heal, the circle goes on luna2 itself rather than on the player.
					bs.PutMagicCircle(gameObject, dataSet.magicSlot[magicNum]);
				}
				Invoke ("UseMagic", 2);
			}
			else
			{
				iniPos = transform.position;
				Animate("run_1");
				if(agent == null)
				{
					agent = GetComponent<UnityEngine.NavMeshAgent>();
				}
				agent.speed = 4f;
				agent.destination = dataSet.playerObj.transform.position;
				agent.stoppingDistance = 0f;
				Invoke("CheckDist", 0.2f);
			}
			break;
		}
	}

	void MakeTemarFire()
	{
		// Spawns at a scene object named "fPoint", which must exist.
		GameObject fireObj = Instantiate(Resources.Load("Effect/temarFire") as GameObject,
			GameObject.Find ("fPoint").transform.position, Quaternion.identity) as GameObject;
		fireObj.transform.rotation = Quaternion.Euler (0, 0, 0);
		dataSet.PlaySound ("fire_1");
	}

	void TemarAttack()
	{
		Animate("attack");
		Invoke ("TemarAttack2", 0.5f);
	}

	void MuletAttack()
	{
		Animate("attack");
		Invoke ("MuletAttack2", 0.5f);
	}

	void TemarAttack2()
	{
		dataSet.PlaySound("explosion_3");
		Instantiate(Resources.Load("Effect/meteoExplosion") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		bs.ShakeScreen(0.5f, 1f);
		// Uses bs.attList[0] instead of sendingDamage.
		bs.GetAttackDamage(bs.attList[0]);
		Invoke ("EndTurn", 1);
	}
	void MuletAttack2()
	{
		dataSet.PlaySound("explosion_3");
		Instantiate(Resources.Load("Effect/waterEffect3") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		bs.ShakeScreen(0.5f, 1f);
		// Float Random.Range: adds 0 up to floor(70% of maxHp) to bs.attList[0].
		bs.GetAttackDamage(bs.attList[0] + Random.Range(0, Mathf.Floor(dataSet.maxHp * 0.7f)));
		Invoke ("EndTurn", 2);
	}

	// 불 투사체 스폰
	void FireMagic()
	{
		GameObject fireObj;

		fireObj = Instantiate(Resources.Load("Effect/" + magicName) as GameObject,
		                                    	GetComponent<Obj_basic>().talkPoint.transform.position, Quaternion.identity) as GameObject;
		fireObj.transform.LookAt(dataSet.playerObj.transform.position);
		fireObj.GetComponent<MagicalFX.FX_HitSpawner>().master = gameObject;
		fireObj.GetComponent<MagicalFX.FX_HitSpawner>().targetObj = dataSet.playerObj;
		fireObj.GetComponent<MagicalFX.FX_HitSpawner>().bs = bs;
		dataSet.PlaySound ("fire_1");
		endTiming = 2;
		bs.magicEffecting = true;
		bs.cameraTraceForNowEnemy = false;
		bs.CameraToNowTargetCharacter(dataSet.playerObj);
	}
	
	void FireOK()
	{
		SendDamage();
	}

	void UseMagic()
	{
		switch(enemyID)
		{
		case "kate":
			// kate heals itself by the same amount it is about to deal.
			bs.enemyMagic = true;
			magicName = "darkAttack";
			MakeMagic();
			for(int i = 0; i < bs.enemyObj.Count; i ++)
			{
				if(bs.enemyObj[i] == gameObject)
				{
					bs.hpList[i] += Mathf.FloorToInt(sendingDamage);
					bs.SetEnemyHpBar(i);
					break;
				}
			}
			dataSet.PlaySound ("evil_1");
			Invoke("SendDamage", 0.5f);
			break;
		case "necomis-pat":
			bs.enemyMagic = true;
			magicName = "innc5i";
			MakeMagic();
			Invoke("SendDamage", 2f);
			break;
		case "temar":
			bs.enemyMagic = true;
			Invoke("SendTemarDamage", 1f);
			break;
		case "lighteningDragon": // 라이트닝 드래곤
			bs.enemyMagic = true;
			// The effect grows with attackTimes: turn 1 uses thunder3t, turn 4 thunder6t, turn 5
			// on thunder7t. The extra 100 added on those later turns only affects the next turn,
			// because sendingDamage was already set in Act.
			if(attackTimes < 2)
			{
				magicName = "thunder3t";
				Invoke("SendDamage", 2.5f);
				Invoke ("TakeOff", 4f); // 4
			}
			else if(attackTimes < 3)
			{
				magicName = "thunder4t";
				Invoke("SendDamage", 2.5f);
				Invoke ("TakeOff", 4f); // 4
			}
			else if(attackTimes < 4)
			{
				magicName = "thunder5t";
				Invoke("SendDamage", 2.5f);	
				Invoke ("TakeOff", 4f); // 4
			}
			else if(attackTimes < 5)
			{
				magicName = "thunder6t";
				Invoke("SendDamage", 2.5f);
				Invoke ("TakeOff", 4f); // 4
			}
			else
			{
				plusDamage += 100;
				magicName = "thunder7t";
				Invoke("SendDamage", 4f);
				Invoke ("TakeOff", 5f); // 5
			}
			// Runs after magicName is chosen, since MakeMagic loads its prefab by that name.
			MakeMagic();
			break;
		case "pope":
			bs.enemyMagic = true;
			magicName = "holyAttack";
			MakeMagic();
			Invoke("SendDamage", 2);
			break;
		case "aramute":
			bs.enemyMagic = true;
			magicName = "innc3t";
			MakeMagic();
			Invoke("SendDamage", 1);
			break;
		case "luna2":
			if(!magicName.Contains("r")) // 마법
			{
				bs.enemyMagic = true;
				MakePlayerMagic();

				float shakeTime = 2;
				// The shake timing from the spell's stats row sets when the damage lands; without
				// a match it stays at 2 s.
				for(int i = 0; i < dataSet.magicStats.Count; i ++)
				{
					if(dataSet.magicStats[i].ID == magicName)
					{
						shakeTime = float.Parse(dataSet.magicStats[i].shakeTiming, CultureInfo.InvariantCulture);
						break;
					}
				}
				Invoke("SendDamage", shakeTime);
				break;
			}
			else // 물리
			{
				dataSet.PlaySound("magicCircle_1");
				Instantiate(Resources.Load("MagicPlan/magic_" + magicName) as GameObject, 
					transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
				// The heal is added to hpList[0] and shown as green text.
				bs.hpList[0] += Mathf.FloorToInt(sendingDamage);
				bs.SetEnemyHpBar(0);
				bs.ShowGreenText(gameObject, sendingDamage.ToString());
				Invoke ("EndTurn", 2);
			}
			break;
		}
	}

	void TakeOff()
	{
		Animate ("groundStomp");
	}

	void MakeMagic()
	{
		Instantiate(Resources.Load("Effect/" + magicName) as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
	}
	void MakePlayerMagic()
	{
		Instantiate(Resources.Load("MagicPlan/magic_" + magicName) as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Common last step of most attacks; endTiming must already hold the wait before EndTurn.
	/// </summary>
	void SendDamage()
	{
		bs.ShakeScreen(0.5f, 1f);
		bs.GetAttackDamage(sendingDamage);
		Invoke ("EndTurn", endTiming);
	}

	void SendTemarDamage()
	{
		bs.ShakeScreen(0.5f, 1f);
		dataSet.PlaySound ("explosion_3");
		Instantiate(Resources.Load("Effect/meteoExplosion2") as GameObject, 
			dataSet.playerObj.transform.position, Quaternion.identity);
		bs.GetAttackDamage(sendingDamage);
		Invoke ("EndTurn", endTiming);
	}

	void EndTurn()
	{
		bs.EndEnemyTurn();
	}

	/// <summary>
	/// Uses the Animator when there is one, otherwise the legacy Animation; one of the two must
	/// exist.
	/// </summary>
	void Animate(string s)
	{
		if (anim)
		{
			anim.CrossFade(s, 0.2f);
		}
		else
		{
			anim2.CrossFade(s, 0.2f);
		}
	}
}
