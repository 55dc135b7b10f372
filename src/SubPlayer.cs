/*
 * Runs a companion creature's action during turn-based battles. SetStart registers it with the
 * BattleSystem found on the SystemManager object. Act shows the chosen action's text, then ActIt
 * runs a behavior picked by enemyID. Steps are chained by name through Invoke delays and by a
 * small state machine in Update (attackStep 1 approach, 2 strike, 3 return) that moves either this
 * creature's NavMeshAgent or the player's. Damage and heal amounts come from the player's stats in
 * DataSet, are held in the shared power and power2 fields, and are applied through BattleSystem
 * calls. Most paths finish in EndTurn, which hands control back to the battle system or ends the
 * battle.
 */
using System;
using System.Xml.Serialization;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SubPlayer : MonoBehaviour
{
	/// <summary>
	/// Turn slots this creature acts in. SetStart(id) overwrites them for the five IDs it lists;
	/// any other ID keeps whatever value the component already holds.
	/// </summary>
	public bool actBeforePlayerTurn;
	public bool actAfterPlayerTurn;
	public bool actAfterEnemyTurn;
	private BattleSystem bs;
	/// <summary>
	/// Becomes true once SetStart(id) has done its one-time lookup and registration; the
	/// parameterless SetStart never sets it.
	/// </summary>
	private bool setting;
	public string enemyID;
	/// <summary>
	/// Amount for the next damage or heal step. ActIt sets it before the delayed step that reads it
	/// runs.
	/// </summary>
	private float power;
	private DataSet dataSet;
	private GameObject playerObj;
	private Player player;
	private GameObject dashTargetObj;
	private bool dashAttack;
	/// <summary>
	/// Phase of the dash read by Update: 0 idle, 1 approaching, 2 striking while Invoke timers run,
	/// 3 returning to iniPos.
	/// </summary>
	private int attackStep;
	/// <summary>
	/// Index into bs.enemyObj and bs.hpList, kept in step with dashTargetObj.
	/// </summary>
	private int dashTargetNum;
	private Vector3 iniPos;
	private float dashStopDistance;
	private EventOperator eo;
	/// <summary>
	/// Chooses which BattleSystem slot this object registers in and which acted flag EndTurn sets.
	/// </summary>
	private bool friend;
	/// <summary>
	/// Set by AnimalAttack. While it is false, Update tracks the player's agent instead of this
	/// creature's.
	/// </summary>
	private bool selfDashAttack;
	private bool attackHeal;
	/// <summary>
	/// Second amount: the MP part of Heal_hpmp, or the HP that ballbat restores after its hit.
	/// </summary>
	private float power2;
	private NavMeshAgent agent;
	private bool giantMode;
	/// <summary>
	/// Counts guardian acts made with SP of 200 or more; the third one triggers giant mode and
	/// resets the count.
	/// </summary>
	private int attackTimes;
	private Vector3 iniScale;
	private bool growStart;
	private bool miniStart;
	private bool giantCheck;
	private string miniStartSound;
	/// <summary>
	/// Phase counter for blackJoe: 0 walks out to guard the player, 1 and 2 only talk, 3 or more
	/// summons the nuke. BlackJoeHit raises it and DestoryNuke sets it back to 1.
	/// </summary>
	public int blackJoeHit;
	private GameObject nukeObj;
	private bool blackJoeHitReady;
	public bool blackJoeHitReadyOk;
	private Vector3 blackJoeDefPoint;
	public bool blackJoeDown;
	/// <summary>
	/// When true, FindTargetNum picks the highest-HP enemy; otherwise it picks the lowest.
	/// </summary>
	private bool attackHighHP;
	/// <summary>
	/// Player agent speed saved before a joint dash and restored when the player gets back.
	/// </summary>
	private float iniSpeed;
	private bool attackWithPlayerMode;
	/// <summary>
	/// Animation for the next strike. Update resets it to "attack" after one use, so guardian's
	/// attack2 plays only once.
	/// </summary>
	private string attackName = "attack";
	private string magicName;
	private string magicType;
	/// <summary>
	/// Choice made in GetActID, randomly or from battle state, and read later by ActIt.
	/// </summary>
	private int actNum;
	private bool onlyAnimalDash;
	/// <summary>
	/// Bonus that grows with each blackLion or justice act; only SetStart(id) resets it to 0.
	/// </summary>
	private float plusPower;
	/// <summary>
	/// Refreshes the target preference on every call. The lookup, role flags and registration run
	/// only the first time.
	/// </summary>
	public void SetStart(string id)
	{
		plusPower = 0f;
		if (PlayerPrefs.GetInt("patAttack") == 1)
		{
			attackHighHP = true;
		}
		else
		{
			attackHighHP = false;
		}
		if (!setting)
		{
			FindSM();
			enemyID = id;
			// An ID not listed here leaves friend false and registers as the sub player.
			switch (enemyID)
			{
			case "justice":
				friend = true;
				actBeforePlayerTurn = false;
				actAfterPlayerTurn = true;
				actAfterEnemyTurn = true;
				break;
			case "mishel":
				friend = true;
				actBeforePlayerTurn = true;
				actAfterPlayerTurn = false;
				actAfterEnemyTurn = false;
				break;
			case "pieberry":
				friend = true;
				actBeforePlayerTurn = false;
				actAfterPlayerTurn = true;
				actAfterEnemyTurn = false;
				break;
			case "pieberry2":
				friend = true;
				actBeforePlayerTurn = false;
				actAfterPlayerTurn = true;
				actAfterEnemyTurn = false;
				break;
			case "pieberry3":
				friend = true;
				actBeforePlayerTurn = false;
				actAfterPlayerTurn = true;
				actAfterEnemyTurn = false;
				break;
			}
			if (!friend)
			{
				bs.subPlayer = gameObject;
			}
			else
			{
				bs.friendPlayer = gameObject;
			}
			setting = true;
		}
	}
	/// <summary>
	/// Caches components from the object named SystemManager. It reads playerObj from DataSet, so
	/// that must already be set.
	/// </summary>
	private void FindSM()
	{
		GameObject systemManager = GameObject.Find("SystemManager");
		dataSet = systemManager.GetComponent<DataSet>();
		bs = systemManager.GetComponent<BattleSystem>();
		eo = systemManager.GetComponent<EventOperator>();
		playerObj = dataSet.playerObj;
		player = playerObj.GetComponent<Player>();
		if (GetComponent<NavMeshAgent>())
		{
			agent = GetComponent<NavMeshAgent>();
			agent.radius = 0.01f;
		}
	}
	/// <summary>
	/// Refreshes the target preference and repeats the lookup while setting is still false. It
	/// never registers with bs.
	/// </summary>
	public void SetStart()
	{
		if (PlayerPrefs.GetInt("patAttack") == 1)
		{
			attackHighHP = true;
		}
		else
		{
			attackHighHP = false;
		}
		if (!setting)
		{
			FindSM();
		}
	}
	/// <summary>
	/// Spawns the named effect at the talk point, aims it at dashTargetObj and hands the spawner
	/// this object, the target and bs, so dashTargetObj must be chosen first.
	/// </summary>
	private void FireEffect(string s)
	{
		GameObject obj = Instantiate(Resources.Load("Effect/" + s) as GameObject, GetComponent<Obj_basic>().talkPoint.transform.position, Quaternion.identity) as GameObject;
		MagicalFX.FX_HitSpawner component = obj.GetComponent<MagicalFX.FX_HitSpawner>();
		component.master = gameObject;
		component.targetObj = dashTargetObj;
		component.bs = bs;
		component.playerAttack = true;
		obj.transform.LookAt(dashTargetObj.transform.position);
	}
	private void PlayerFireOK()
	{
		bs.SendMagicDamageToTargetEnemy(dashTargetNum, power, 1.2f, 1f, "fire");
		Invoke("EndTurn", 1.5f);
	}
	private void SetCameraToPat()
	{
		bs.cameraTraceToNowTarget = true;
		bs.CameraToNowTargetCharacter(gameObject);
	}
	private void SetOffCamera()
	{
		bs.cameraTraceToNowTarget = false;
	}
	/// <summary>
	/// Starts blackJoe's nuke sequence. NukeAttack follows 1.5 s later; it deals damage through
	/// AttackShake 0.5 s after that and calls EndNukeAttack at 1.5 s, which removes the nuke 0.3 s
	/// later. All are called by name through Invoke, so renaming any method breaks the chain.
	/// </summary>
	private void SummonNuke()
	{
		nukeObj = Instantiate(Resources.Load("Enemy/goldNuke") as GameObject, transform.position, transform.rotation) as GameObject;
		nukeObj.name = "nukeBlackJoe";
		Invoke("NukeSound", 0.1f);
		nukeObj.GetComponent<Animation>().Play("start");
		Invoke("NukeAttack", 1.5f);
	}
	private void NukeAttack()
	{
		nukeObj.GetComponent<Animation>().CrossFade("attack", 0.2f);
		Invoke("AttackShake", 0.5f);
		Invoke("EndNukeAttack", 1.5f);
	}
	private void EndNukeAttack()
	{
		dataSet.PlaySound("magic_1");
		Instantiate(Resources.Load("Effect/summonEffect") as GameObject, transform.position, Quaternion.identity);
		Invoke("DestoryNuke", 0.3f);
	}
	/// <summary>
	/// Shows the mesh hidden in ActIt again and sets the counter back to 1, so later turns return
	/// to the talk phase until BlackJoeHit raises it to 3 again.
	/// </summary>
	private void DestoryNuke()
	{
		transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().enabled = true;
		Animate("sit");
		Destroy(nukeObj);
		Invoke("EndTurn", 1f);
		blackJoeHit = 1;
	}
	private void NukeSound()
	{
		dataSet.PlaySound("dragon_1");
	}
	/// <summary>
	/// GetActID must run before ActIt because it fixes the actNum and attackTimes values that ActIt
	/// branches on. The 0.7 s delay lets the action panel appear first. When bs.BattleCount() is 1
	/// or less, the turn ends at once.
	/// </summary>
	public void Act()
	{
		bs.subActing = true;
		if (bs.BattleCount() > 1)
		{
			string actText = GetActID();
			bs.ui.MakeSubPlayerActPanel(enemyID, actText);
			Invoke("ActIt", 0.7f);
			return;
		}
		EndTurn();
	}
	/// <summary>
	/// Runs the behavior for enemyID. Attack branches fill power and then hand off to AnimalAttack
	/// or AnimalDashAttackWithPlayer. Heal, shield and magic branches schedule their finishing
	/// method by name.
	/// </summary>
	private void ActIt()
	{
		switch (enemyID)
		{
		case "blackLion":
			onlyAnimalDash = true;
			SetCameraToPat();
			// Example: the first act deals 200, then 225, 250 and so on.
			power = 200f + plusPower;
			plusPower += 25f;
			AnimalAttack();
			break;
		case "aslan":
			onlyAnimalDash = true;
			GetComponent<Obj_basic>().attackEffect = "attackStone_small";
			SetCameraToPat();
			// With no recent magic damage the hit equals the player's SP; otherwise it is half of
			// that damage, floored, so 301 gives 150.
			if (bs.recentMagicDamage == 0)
			{
				power = dataSet.GetSP();
				GetComponent<Obj_basic>().attackSound = "explosion_3";
			}
			else
			{
				power = Mathf.FloorToInt(bs.recentMagicDamage * 0.5f);
				GetComponent<Obj_basic>().attackSound = "punch_1";
			}
			AnimalAttack();
			break;
		case "justice":
			onlyAnimalDash = true;
			SetCameraToPat();
			power = 205f + plusPower;
			// Integer Range excludes its upper bound, so the bonus grows by 10 to 14 each act.
			plusPower += UnityEngine.Random.Range(10, 15);
			AnimalAttack();
			break;
		case "blueBird":
			transform.LookAt(playerObj.transform.position);
			// Keeps only the yaw so the model turns toward the player without tilting.
			transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
			dataSet.PlaySound("magic_1");
			MakeEffect(dataSet.playerObj, "healEffect2");
			// Example: maxHp 500 and maxMp 200 heal 85 HP and 40 MP.
			power = Mathf.Round(dataSet.maxHp * 0.17f);
			power2 = Mathf.Round(dataSet.maxMp * 0.2f);
			Invoke("Heal_hpmp", 0.5f);
			break;
		case "bossBoar":
			dataSet.PlaySound("pig_1");
			bs.ui.CallEmotion("bossBoar-pat", "Irritation");
			onlyAnimalDash = true;
			// power is set right after scheduling, well before the 1.5 s delay runs out, so the
			// dash uses the new value.
			Invoke("AnimalDashAttackWithPlayer", 1.5f);
			// Example: maxHp 400 plus def 50 gives floor(585.0) = 585.
			power = Mathf.Floor((dataSet.maxHp + dataSet.def) * 1.3f);
			break;
		case "jirconiaJunior":
			dataSet.PlaySound("dino_1");
			Animate("attack");
			onlyAnimalDash = true;
			Invoke("AnimalDashAttackWithPlayer", 1.5f);
			power = Mathf.Floor(dataSet.def * 3f);
			break;
		case "necomis":
			// actNum is 0 to 9 from GetActID: 0 to 2 is a melee hit, 3 to 7 ice magic, 8 and 9 a
			// heal, about 30/50/20 percent.
			if (actNum < 3)
			{
				onlyAnimalDash = true;
				SetCameraToPat();
				// Integer Range gives 40 to 59 damage.
				power = 40 + UnityEngine.Random.Range(0, 20);
				AnimalAttack();
			}
			else if (actNum > 2 && actNum < 8)
			{
				GetComponent<Animation>().CrossFade("attack", 0.2f);
				dataSet.PlaySound("magic_1");
				// Twice SP plus 0 to 99.
				power = dataSet.sp * 2f + UnityEngine.Random.Range(0, 100);
				dashTargetNum = FindTargetNum();
				dashTargetObj = bs.enemyObj[dashTargetNum];
				bs.magicEffecting = true;
				bs.CameraToNowTargetCharacter(dashTargetObj);
				bs.PutMagicCircle(dashTargetObj, "m#innc5i,,");
				magicName = "innc5i";
				magicType = "ice";
				Invoke("UseMagic", 2f);
			}
			else
			{
				Animate("attack");
				dataSet.PlaySound("magic_1");
				MakeEffect(dataSet.playerObj, "healEffect");
				power = 100f;
				// OverHeal adds the 100 without capping at maxHp.
				Invoke("OverHeal", 1f);
			}
			break;
		case "yellowCat":
			transform.LookAt(playerObj.transform.position);
			transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
			dataSet.PlaySound("magic_1");
			MakeEffect(dataSet.playerObj, "healEffect");
			power = Mathf.Round(dataSet.maxHp * 0.15f);
			power2 = Mathf.Round(dataSet.maxMp * 0.08f);
			Invoke("Heal_hpmp", 0.5f);
			break;
		case "whiteCat":
			transform.LookAt(playerObj.transform.position);
			transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
			dataSet.PlaySound("magic_1");
			MakeEffect(dataSet.playerObj, "healEffect");
			power = Mathf.Round(dataSet.maxHp * 0.12f);
			power2 = Mathf.Round(dataSet.maxMp * 0.12f);
			Invoke("Heal_hpmp", 0.5f);
			break;
		case "blackCat":
			transform.LookAt(playerObj.transform.position);
			transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
			dataSet.PlaySound("magic_1");
			MakeEffect(dataSet.playerObj, "healEffect");
			power = Mathf.Round(dataSet.maxHp * 0.1f);
			power2 = Mathf.Round(dataSet.maxMp * 0.15f);
			Invoke("Heal_hpmp", 0.5f);
			break;
		case "blackJoe":
			if (blackJoeHit == 0)
			{
				SetCameraToPat();
				// Walks to a point one unit in front of the player. Update notices the arrival and
				// finishes the turn.
				agent.stoppingDistance = 0.1f;
				blackJoeDefPoint = playerObj.transform.position + playerObj.transform.TransformDirection(Vector3.forward);
				agent.SetDestination(blackJoeDefPoint);
				blackJoeHitReady = true;
			}
			else if (blackJoeHit < 3)
			{
				// Stands back up if BlackJoeHit knocked it down.
				if (blackJoeDown)
				{
					blackJoeDown = false;
					agent.baseOffset = 1.5f;
					Animate("idle");
				}
				bs.ui.MiniTalkWindow(gameObject, "2556");
				Invoke("EndTurn", 0.5f);
			}
			else
			{
				dataSet.PlaySound("magic_1");
				transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().enabled = false;
				Instantiate(Resources.Load("Effect/summonEffect") as GameObject, transform.position, Quaternion.identity);
				// Float Random.Range includes both ends, so SP 100 gives 550 to 700.
				power = 200f + UnityEngine.Random.Range(dataSet.sp * 3.5f, dataSet.sp * 5f);
				SetDashTargetObj();
				Invoke("SummonNuke", 0.7f);
			}
			break;
		case "guardian":
			SetCameraToPat();
			miniStartSound = "rockRoaring_3";
			iniScale = transform.localScale;
			// attackTimes was raised in GetActID. The third high-SP act switches to the giant
			// attack that hits every enemy, and the count starts over.
			if (attackTimes > 2)
			{
				GetComponent<Obj_basic>().attackStartSound = "rockRoaring_3";
				GetComponent<Obj_basic>().attackShakeTime = 1.8f;
				GetComponent<Obj_basic>().attackStopDistance = 5f;
				GetComponent<Obj_basic>().attackEffect = "attackStone";
				giantMode = true;
				giantCheck = true;
				attackTimes = 0;
				attackName = "attack2";
				// With SP 100 this deals 500 to 600; the normal branch deals 200.
				power = 200f + UnityEngine.Random.Range(dataSet.sp * 3f, dataSet.sp * 4f);
			}
			else
			{
				power = 100f + dataSet.sp;
				GetComponent<Obj_basic>().attackStartSound = string.Empty;
				GetComponent<Obj_basic>().attackStopDistance = 1.5f;
				GetComponent<Obj_basic>().attackEffect = "attackStone_small";
				GetComponent<Obj_basic>().attackShakeTime = 0.4f;
			}
			AnimalAttack();
			break;
		case "tiaris":
			dashTargetNum = FindTargetNum();
			dashTargetObj = bs.enemyObj[dashTargetNum];
			transform.LookAt(dashTargetObj.transform.position);
			GetComponent<Animation>().Play("magic");
			dataSet.PlaySound("fire_1");
			FireEffect("fireBall");
			power = UnityEngine.Random.Range(dataSet.sp, dataSet.sp * 7f);
			break;
		case "mishel":
			GetComponent<Animator>().CrossFade("magic", 0.2f);
			dataSet.PlaySound("magic_1");
			MakeEffect(dataSet.playerObj, "healEffect");
			power = 100f;
			Invoke("Heal", 1f);
			break;
		case "gremy":
			// actNum comes from GetActID: 0 heals 35% of SP, 1 raises a fresh shield of 20% of SP,
			// 2 adds 10% of SP to the current shield (SP 100 with shield 20 gives 30).
			switch (actNum)
			{
			case 0:
				dataSet.PlaySound("magic_1");
				MakeEffect(dataSet.playerObj, "healEffect");
				power = Mathf.Round(dataSet.sp * 0.35f);
				Invoke("Heal", 0.5f);
				break;
			case 1:
				MakeShield(Mathf.Round(dataSet.sp * 0.2f));
				break;
			case 2:
				MakeShield(Mathf.Round(bs.shield + dataSet.sp * 0.1f));
				break;
			}
			break;
		case "blueWolf":
			// The dash starts before power is set. Damage is dealt in AttackShake only after the
			// player arrives in a later frame, so it still reads the new value.
			AnimalDashAttackWithPlayer();
			power = Mathf.Floor(dataSet.str * 4f);
			break;
		case "grayWolf":
			AnimalDashAttackWithPlayer();
			power = Mathf.Floor(dataSet.str * 1.75f);
			break;
		case "badRabit":
			SetCameraToPat();
			power = 25f;
			AnimalAttack();
			break;
		case "ballbat":
			SetCameraToPat();
			attackHeal = true;
			// Half STR plus half SP, floored, and the heal after the hit is capped at 125: STR 180
			// with SP 120 deals 150 and heals 125.
			power = Mathf.Floor(dataSet.str * 0.5f + dataSet.sp * 0.5f);
			if (power < 125f)
			{
				power2 = power;
			}
			else
			{
				power2 = 125f;
			}
			AnimalAttack();
			break;
		case "pieberry":
			GetComponent<Animator>().CrossFade("magic", 0.2f);
			dataSet.PlaySound("magic_1");
			// Integer range gives 116 to 135.
			power = 126 + UnityEngine.Random.RandomRange(-10, 10);
			dashTargetNum = FindTargetNum();
			dashTargetObj = bs.enemyObj[dashTargetNum];
			bs.magicEffecting = true;
			bs.CameraToNowTargetCharacter(dashTargetObj);
			bs.PutMagicCircle(dashTargetObj, "m#innc4f,,");
			Invoke("PieberryMagic1", 2f);
			break;
		case "pieberry2":
			GetComponent<Animator>().CrossFade("magic", 0.2f);
			dataSet.PlaySound("magic_1");
			// Integer range gives 267 to 306.
			power = 287 + UnityEngine.Random.RandomRange(-20, 20);
			int pieberry2Target = FindTargetNum();
			dashTargetNum = pieberry2Target;
			dashTargetObj = bs.enemyObj[pieberry2Target];
			bs.magicEffecting = true;
			bs.wideCameraMode = true;
			bs.noWideCameraMode = false;
			bs.CameraToNowTargetCharacter(dashTargetObj);
			bs.PutMagicCircle(dashTargetObj, "m#innc5f,,");
			Invoke("PieberryMagic2", 2f);
			break;
		case "pieberry3":
			GetComponent<Animator>().CrossFade("magic", 0.2f);
			dataSet.PlaySound("magic_1");
			int pieberry3Target = FindTargetNum();
			dashTargetNum = pieberry3Target;
			dashTargetObj = bs.enemyObj[pieberry3Target];
			bs.magicEffecting = true;
			// actNum is 0 to 19, so 70% of acts hit one target for 470 to 549. The rest cast the
			// area spell for 405 to 464 through PieberryMagic3.
			if (actNum < 14)
			{
				power = 500 + UnityEngine.Random.RandomRange(-30, 50);
				dashTargetNum = pieberry3Target;
				dashTargetObj = bs.enemyObj[pieberry3Target];
				bs.wideCameraMode = false;
				bs.noWideCameraMode = false;
				bs.CameraToNowTargetCharacter(dashTargetObj);
				bs.PutMagicCircle(dashTargetObj, "m#innc5f,,");
				Invoke("PieberryMagic2", 2f);
			}
			else
			{
				bs.wideCameraMode = true;
				bs.noWideCameraMode = false;
				power = 425 + UnityEngine.Random.RandomRange(-20, 40);
				bs.PutMagicCircle(dashTargetObj, "m#innc7f,,,");
				Invoke("PieberryMagic3", 2f);
			}
			bs.CameraToNowTargetCharacter(dashTargetObj);
			break;
		}
	}
	/// <summary>
	/// Returns the UI text for the coming action. For several IDs it also fixes the choice ActIt
	/// will make by setting actNum or attackTimes.
	/// </summary>
	private string GetActID()
	{
		string result = string.Empty;
		switch (enemyID)
		{
		case "jirconiaJunior":
			result = bs.ui.GetInfoText(374);
			break;
		case "blackLion":
			result = bs.ui.GetInfoText(366);
			break;
		case "aslan":
			result = bs.ui.GetInfoText(365);
			break;
		case "justice":
			result = bs.ui.GetInfoText(361);
			break;
		case "blueBird":
			result = bs.ui.GetInfoText(360);
			break;
		case "bossBoar":
			result = bs.ui.GetInfoText(347);
			break;
		case "necomis":
			actNum = UnityEngine.Random.Range(0, 10);
			if (actNum < 3)
			{
				result = bs.ui.GetInfoText(316);
			}
			else if (actNum > 2 && actNum < 8)
			{
				result = bs.ui.GetInfoText(317);
			}
			else
			{
				result = bs.ui.GetInfoText(318);
			}
			break;
		case "yellowCat":
			result = bs.ui.GetInfoText(319);
			break;
		case "whiteCat":
			result = bs.ui.GetInfoText(319);
			break;
		case "blackCat":
			result = bs.ui.GetInfoText(319);
			break;
		case "blackJoe":
			if (blackJoeHit == 0)
			{
				result = bs.ui.GetInfoText(320);
			}
			else if (blackJoeHit < 3)
			{
				result = bs.ui.GetInfoText(321);
			}
			else
			{
				result = bs.ui.GetInfoText(322);
			}
			break;
		case "guardian":
			// Only acts made with SP of at least 200 count toward giant mode.
			if (dataSet.sp >= 200f)
			{
				attackTimes++;
			}
			if (attackTimes > 2)
			{
				result = bs.ui.GetInfoText(323);
			}
			else
			{
				result = bs.ui.GetInfoText(324);
			}
			break;
		case "tiaris":
			result = bs.ui.GetInfoText(325);
			break;
		case "mishel":
			result = bs.ui.GetInfoText(326);
			break;
		case "gremy":
			// Priority order: heal below 60% HP, then a new shield when none exists, otherwise
			// strengthen the current shield.
			if (dataSet.hp < dataSet.maxHp * 0.6f)
			{
				actNum = 0;
				result = bs.ui.GetInfoText(326);
			}
			else if (bs.shield == 0f)
			{
				actNum = 1;
				result = bs.ui.GetInfoText(327);
			}
			else
			{
				actNum = 2;
				result = bs.ui.GetInfoText(328);
			}
			break;
		case "blueWolf":
			result = bs.ui.GetInfoText(329);
			break;
		case "grayWolf":
			result = bs.ui.GetInfoText(330);
			break;
		case "badRabit":
			result = bs.ui.GetInfoText(324);
			break;
		case "ballbat":
			result = bs.ui.GetInfoText(331);
			break;
		case "pieberry":
			result = bs.ui.GetInfoText(332);
			break;
		case "pieberry2":
			result = bs.ui.GetInfoText(333);
			break;
		case "pieberry3":
			actNum = UnityEngine.Random.Range(0, 20);
			// When bs.BattleCount() is 1, the area spell is forced.
			if (bs.BattleCount() == 1)
			{
				actNum = 15;
			}
			if (actNum < 14)
			{
				result = bs.ui.GetInfoText(333);
			}
			else
			{
				result = bs.ui.GetInfoText(334);
			}
			break;
		}
		return result;
	}
	/// <summary>
	/// Walks bs.hpList, comparing the current pick with each next entry and skipping entries equal
	/// to zero. It keeps the lowest HP, or the highest with attackHighHP, and steps past a pick at
	/// or below zero. Example in lowest mode with [0, 50, 30]: i=0 moves num to 1, then i=1 finds
	/// 30 below 50 and returns 2. A one-entry list returns 0.
	/// </summary>
	private int FindTargetNum()
	{
		int num = 0;
		for (int i = 0; i < bs.hpList.Count - 1; i++)
		{
			if (bs.hpList[num] <= 0)
			{
				num++;
			}
			if (!attackHighHP)
			{
				if (bs.hpList[num] > bs.hpList[i + 1] && bs.hpList[i + 1] != 0)
				{
					num = i + 1;
				}
			}
			else if (bs.hpList[num] < bs.hpList[i + 1] && bs.hpList[i + 1] != 0)
			{
				num = i + 1;
			}
		}
		return num;
	}
	/// <summary>
	/// magicName selects the effect resource and magicType the element. Both are set in ActIt
	/// before the 2 s delay.
	/// </summary>
	private void UseMagic()
	{
		Instantiate(Resources.Load("Effect/" + magicName) as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		bs.SendMagicDamageToTargetEnemy(dashTargetNum, power, 1.2f, 1f, magicType);
		Invoke("EndTurn", 4f);
	}
	private void PieberryMagic1()
	{
		Instantiate(Resources.Load("MagicPlan/magic_m#innc4f") as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		bs.SendMagicDamageToTargetEnemy(dashTargetNum, power, 1.2f, 1f, "fire");
		Invoke("EndTurn", 3f);
	}
	/// <summary>
	/// Damage lands 1.6 s after the effect appears, and the turn ends after 3 s.
	/// </summary>
	private void PieberryMagic2()
	{
		Instantiate(Resources.Load("MagicPlan/magic_m#innc5f") as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		Invoke("SendPieberry2Damage", 1.6f);
		Invoke("EndTurn", 3f);
	}
	private void PieberryMagic3()
	{
		Instantiate(Resources.Load("MagicPlan/magic_m#innc7f") as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		Invoke("SendPieberry3Damage", 4f);
		Invoke("EndTurn", 6.5f);
	}
	private void SendPieberry2Damage()
	{
		bs.SendMagicDamageToTargetEnemy(dashTargetNum, power, 2.2f, 1f, "fire");
	}
	/// <summary>
	/// The main target takes full power. Every other enemy with nonzero HP takes 65% to 79% of it,
	/// floored: power 450 at 70% gives 315.
	/// </summary>
	private void SendPieberry3Damage()
	{
		bs.SendMagicDamageToTargetEnemy(dashTargetNum, power, 2.2f, 1f, "fire");
		for (int i = 0; i < bs.enemyObj.Count; i++)
		{
			if (i != dashTargetNum && bs.hpList[i] != 0)
			{
				float ratio = UnityEngine.Random.Range(65, 80) * 0.01f;
				bs.SendMagicDamageToTargetEnemy(i, Mathf.Floor(power * ratio), 2.2f, 1f, "fire");
			}
		}
	}
	/// <summary>
	/// Same split for physical hits; AttackShake uses it in giant mode.
	/// </summary>
	private void SendAttackDamageToAllEnemy()
	{
		bs.SendAttDamageToEnemy(dashTargetNum, power);
		for (int i = 0; i < bs.enemyObj.Count; i++)
		{
			if (i != dashTargetNum && bs.hpList[i] != 0)
			{
				float ratio = UnityEngine.Random.Range(65, 80) * 0.01f;
				bs.SendAttDamageToEnemy(i, Mathf.Floor(power * ratio));
			}
		}
	}
	/// <summary>
	/// Works with either an Animator or a legacy Animation. "attack" starts immediately; every
	/// other state cross-fades over 0.2 s.
	/// </summary>
	public void Animate(string s)
	{
		if (GetComponent<Animator>())
		{
			if (s == "attack")
			{
				GetComponent<Animator>().Play(s);
			}
			else
			{
				GetComponent<Animator>().CrossFade(s, 0.2f);
			}
		}
		else if (s == "attack")
		{
			GetComponent<Animation>().Play(s);
		}
		else
		{
			GetComponent<Animation>().CrossFade(s, 0.2f);
		}
	}
	private void SetDashTargetObj()
	{
		dashTargetNum = FindTargetNum();
		dashTargetObj = bs.enemyObj[dashTargetNum];
	}
	/// <summary>
	/// Starts a dash by this creature. It halts at the larger of the target's and its own
	/// attackStopDistance, so 2.5 against 1.5 gives 2.5. The agent is sent almost to the target so
	/// that Update can stop it at that distance.
	/// </summary>
	private void AnimalAttack()
	{
		selfDashAttack = true;
		bs.patAttack = true;
		SetDashTargetObj();
		float targetStopDistance = dashTargetObj.GetComponent<Obj_basic>().attackStopDistance;
		float ownStopDistance = GetComponent<Obj_basic>().attackStopDistance;
		if (targetStopDistance > ownStopDistance)
		{
			dashStopDistance = targetStopDistance;
		}
		else
		{
			dashStopDistance = ownStopDistance;
		}
		// Slow agents are raised to a speed of 5 for the dash.
		agent.stoppingDistance = 0.2f;
		agent.SetDestination(dashTargetObj.transform.position);
		if (agent.speed < 3.5f)
		{
			agent.speed = 5f;
		}
		bs.SetTargettingCircle(dashTargetObj);
		// Start point for the return leg in ToIniPosAnimal.
		iniPos = transform.position;
		Animate("run");
		attackStep = 0;
		attackStep = 1;
		dashAttack = true;
	}
	/// <summary>
	/// The player's agent runs to the target at speed 13 while this creature stays put.
	/// attackWithPlayerMode makes AttackShake send the player back through ToIniPos.
	/// </summary>
	private void AnimalDashAttackWithPlayer()
	{
		iniSpeed = player.agent.speed;
		player.agent.speed = 13f;
		bs.patAttack = true;
		SetDashTargetObj();
		bs.SetTargettingCircle(dashTargetObj);
		iniPos = playerObj.transform.position;
		player.Animate("run_1", 0.1f);
		player.agent.destination = dashTargetObj.transform.position;
		dashStopDistance = dashTargetObj.GetComponent<Obj_basic>().attackStopDistance;
		attackStep = 0;
		attackStep = 1;
		eo.cameraTraceToPlayer = true;
		attackWithPlayerMode = true;
		dashAttack = true;
	}
	/// <summary>
	/// Public entry point. Each call drops blackJoe to ground level and raises the counter; the
	/// third hit unlocks the nuke in ActIt.
	/// </summary>
	public void BlackJoeHit()
	{
		bs.ui.MiniTalkWindow(gameObject, "1881");
		agent.baseOffset = 0f;
		blackJoeDown = true;
		blackJoeHit++;
		Animate("lose");
	}
	private void Update()
	{
		// Measures horizontal distance only, since the target point takes this object's own
		// height. Within 0.8 it finishes the guard walk, and clearing the ready flag makes this
		// run once.
		if (blackJoeHitReady && Vector3.Distance(new Vector3(blackJoeDefPoint.x, transform.position.y, blackJoeDefPoint.z), transform.position) < 0.8f)
		{
			Invoke("EndTurn", 0.5f);
			transform.rotation = playerObj.transform.rotation;
			bs.ui.MiniTalkWindow(gameObject, "2555");
			blackJoeHitReadyOk = true;
			blackJoeHitReady = false;
		}
		// Giant scaling: growth of 1.05 per frame goes from 1x past 3x in 23 frames, ending near
		// 3.07x. Shrinking at 0.9 per frame continues until the scale is no larger than the saved
		// size. The field of view then snaps to basicSight unless another widening mode is active.
		if (giantCheck)
		{
			if (growStart && !miniStart)
			{
				if (transform.localScale.x < iniScale.x * 3f)
				{
					if (!bs.wideCameraMode && !bs.absoluteWiding && bs.cameraObj.GetComponent<Camera>().fieldOfView < 30f)
					{
						bs.cameraObj.GetComponent<Camera>().fieldOfView += 30f * Time.deltaTime;

					}
					transform.localScale *= 1.05f;
				}
			}
			else if (miniStart)
			{
				if (transform.localScale.x > iniScale.x)
				{
					if (!bs.wideCameraMode && !bs.absoluteWiding && bs.cameraObj.GetComponent<Camera>().fieldOfView > bs.basicSight)
					{
						bs.cameraObj.GetComponent<Camera>().fieldOfView -= 30f * Time.deltaTime;
					}
					transform.localScale *= 0.9f;
				}
				else
				{
					if (!bs.wideCameraMode && !bs.absoluteWiding)
					{
						bs.cameraObj.GetComponent<Camera>().fieldOfView = bs.basicSight;
					}
					giantMode = false;
					growStart = false;
					miniStart = false;
				}
			}
		}
		// attackStep 2 has no branch here. The Invoke timers set in step 1 move it to 3 through
		// SetAttackStep3.
		if (dashAttack)
		{
			if (attackStep == 1)
			{
				if (!selfDashAttack)
				{
					// Player-driven dash: once within dashStopDistance, the player is stopped by
					// making its own position the destination.
					if (Vector3.Distance(playerObj.transform.position, dashTargetObj.transform.position) < dashStopDistance)
					{
						player.agent.destination = playerObj.transform.position;
						if (!onlyAnimalDash)
						{
							player.Animate("attackWithPat", 0.1f);
							Invoke("AttackShake", 0.5f);
						}
						else
						{
							Invoke("AttackShake", GetComponent<Obj_basic>().attackShakeTime);
						}
						attackStep = 2;
					}
				}
				else if (Vector3.Distance(transform.position, dashTargetObj.transform.position) < dashStopDistance)
				{
					agent.SetDestination(transform.position);
					if (GetComponent<Obj_basic>().attackStartSound.Length > 0)
					{
						dataSet.PlaySound(GetComponent<Obj_basic>().attackStartSound);
					}
					if (giantMode)
					{
						iniScale = transform.localScale;
						growStart = true;
					}
					Animate(attackName);
					attackName = "attack";
					// The strike uses the creature's attackShakeTime when positive, otherwise 0.5
					// s. The return starts 0.5 s after the hit.
					float shakeTime = 0.5f;
					if (GetComponent<Obj_basic>().attackShakeTime > 0f)
					{
						shakeTime = GetComponent<Obj_basic>().attackShakeTime;
					}
					Invoke("AttackShake", shakeTime);
					Invoke("ToIniPosAnimal", shakeTime + 0.5f);
					attackStep = 2;
				}
			}
			else if (attackStep == 3)
			{
				if (!selfDashAttack)
				{
					if (player.agent.remainingDistance < 0.1f)
					{
						player.agent.speed = iniSpeed;
						player.Animate("idle", 0.1f);
						playerObj.transform.LookAt(dashTargetObj.transform.position);
						playerObj.transform.rotation = Quaternion.Euler(0f, playerObj.transform.rotation.eulerAngles.y, 0f);
						if (!giantMode)
						{
							Invoke("EndTurn", 0.7f);
						}
						else
						{
							miniStart = true;
							if (miniStartSound.Length > 0)
							{
								dataSet.PlaySound(miniStartSound);
							}
						}
						attackStep = 0;
						bs.patAttack = false;
						dashAttack = false;
					}
				}
				else if (agent.remainingDistance < 0.2f)
				{
					Animate("idle");
					transform.LookAt(dashTargetObj.transform.position);
					transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
					// iniSpeed is only set by a player dash, so zero means there is nothing to
					// restore.
					if (iniSpeed > 0f)
					{
						player.agent.speed = iniSpeed;
					}
					attackStep = 0;
					bs.patAttack = false;
					dashAttack = false;
					// ballbat swaps in power2 and heals; Heal then ends the turn.
					if (attackHeal)
					{
						power = power2;
						dataSet.PlaySound("lightHeal");
						MakeEffect(dataSet.playerObj, "healEffect");
						Heal();
					}
					else
					{
						Invoke("EndTurn", 0.7f);
					}
				}
			}
		}
	}
	/// <summary>
	/// Starts the return leg and begins shrinking a grown guardian. attackStep becomes 3 only after
	/// 0.1 s, giving the agent time to take the new destination before Update reads
	/// remainingDistance.
	/// </summary>
	private void ToIniPosAnimal()
	{
		if (growStart)
		{
			miniStart = true;
		}
		Animate("run");
		agent.SetDestination(iniPos);
		Invoke("SetAttackStep3", 0.1f);
	}
	private void ToIniPos()
	{
		player.Animate("run_1", 0.1f);
		player.agent.stoppingDistance = 0f;
		player.agent.SetDestination(iniPos);
		Invoke("SetAttackStep3", 0.1f);
	}
	private void SetAttackStep3()
	{
		attackStep = 3;
	}
	/// <summary>
	/// Deals the hit, then plays its sound and effect. Without the player, the sound is the
	/// creature's attackSound if non-empty, else punch_1. With the player and onlyAnimalDash it is
	/// the creature's sound as is; otherwise it is the player's sound if set.
	/// </summary>
	private void AttackShake()
	{
		if (!giantMode)
		{
			bs.SendAttDamageToEnemy(dashTargetNum, power);
		}
		else
		{
			SendAttackDamageToAllEnemy();
		}
		string sound = "punch_1";
		if (!attackWithPlayerMode)
		{
			if (GetComponent<Obj_basic>().attackSound.Length > 0)
			{
				sound = GetComponent<Obj_basic>().attackSound;
			}
		}
		else if (onlyAnimalDash)
		{
			sound = GetComponent<Obj_basic>().attackSound;
		}
		else if (playerObj.GetComponent<Player>().attackSound != null && playerObj.GetComponent<Player>().attackSound.Length > 0)
		{
			sound = playerObj.GetComponent<Player>().attackSound;
		}
		dataSet.PlaySound(sound);
		// Looks the target up again in bs.enemyObj if the object reference is gone.
		if (dashTargetObj == null)
		{
			dashTargetObj = bs.enemyObj[dashTargetNum];
		}
		// "player" borrows the player's effect, any other non-empty name is loaded as is, and an
		// empty name falls back to attackNormalEffect.
		string attackEffect = GetComponent<Obj_basic>().attackEffect;
		if (attackEffect == "player")
		{
			Instantiate(Resources.Load("Effect/" + playerObj.GetComponent<Player>().attackEffect) as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		}
		else if (attackEffect.Length > 0)
		{
			Instantiate(Resources.Load("Effect/" + attackEffect) as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		}
		else
		{
			Instantiate(Resources.Load("Effect/attackNormalEffect") as GameObject, dashTargetObj.transform.position, Quaternion.identity);
		}
		bs.ShakeScreen(0.12f, 1f);
		// Only the player is sent back from here; the creature's own return is scheduled in
		// Update.
		if (attackWithPlayerMode)
		{
			Invoke("ToIniPos", 0.8f);
		}
	}
	private void MakeEffect(GameObject tObj, string s)
	{
		Instantiate(Resources.Load("Effect/" + s) as GameObject, tObj.transform.position, Quaternion.identity);
	}
	/// <summary>
	/// Adds power to HP capped at maxHp, refreshes the bar and ends the turn 0.5 s later.
	/// </summary>
	private void Heal()
	{
		dataSet.hp += power;
		if (dataSet.hp > dataSet.maxHp)
		{
			dataSet.hp = dataSet.maxHp;
		}
		bs.SetPlayerBar();
		bs.ShowGreenText(dataSet.playerObj, "HP+" + power);
		Invoke("EndTurn", 0.5f);
	}
	/// <summary>
	/// Same as Heal but without the cap, so HP can exceed maxHp.
	/// </summary>
	private void OverHeal()
	{
		dataSet.hp += power;
		bs.SetPlayerBar();
		bs.ShowGreenText(dataSet.playerObj, "HP+" + power);
		Invoke("EndTurn", 0.5f);
	}
	private void Heal_hpmp()
	{
		dataSet.hp += power;
		dataSet.mp += power2;
		if (dataSet.hp > dataSet.maxHp)
		{
			dataSet.hp = dataSet.maxHp;
		}
		if (dataSet.mp > dataSet.maxMp)
		{
			dataSet.mp = dataSet.maxMp;
		}
		bs.SetPlayerBar();
		bs.ShowGreenText(dataSet.playerObj, "HP+" + power + "\nMP+" + power2);
		Invoke("EndTurn", 0.5f);
	}
	/// <summary>
	/// Creates the shield visual once, parented to the player. It then replaces bs.shield with the
	/// given value instead of adding to it.
	/// </summary>
	private void MakeShield(float shieldPower)
	{
		dataSet.PlaySound("magic_1");
		if (bs.shieldObj == null)
		{
			bs.shieldObj = Instantiate(Resources.Load("Effect/shieldEffect") as GameObject, playerObj.transform.position, Quaternion.identity) as GameObject;
			bs.shieldObj.transform.SetParent(playerObj.transform);
		}
		bs.shield = shieldPower;
		bs.ShowBlueText(dataSet.playerObj, "Def+" + shieldPower);
		Invoke("EndTurn", 0.5f);
	}
	/// <summary>
	/// Closes this creature's action and decides what the battle does next. When bs.BattleCount()
	/// exceeds 1, a before-player-turn act goes on to CheckPlayerAct. An after-turn act closes the
	/// whole turn and clears the after and acted flags; otherwise the camera and turn circle are
	/// reset. In every other case the battle ends.
	/// </summary>
	private void EndTurn()
	{
		SetOffCamera();
		Animate("idle");
		bs.magicEffecting = false;
		if (!friend)
		{
			if (!dataSet.ridingMode)
			{
				// Restores the stopping distance of 3.1, the same value EndBattle sets; this is
				// skipped while riding.
				agent.stoppingDistance = 3.1f;
			}
			bs.subPlayerActed = true;
			bs.turnActing = false;
		}
		else
		{
			bs.friendPlayerActed = true;
			bs.turnActing = false;
		}
		if (bs.BattleCount() > 1)
		{
			if (bs.subPlayerBeforeActed || bs.friendPlayerBeforeActed)
			{
				bs.CheckPlayerAct();
			}
			else if (bs.afterFriendPlayerTurn || bs.afterSubPlayerTurn)
			{
				bs.subActing = false;
				bs.EndTurn();
				bs.afterFriendPlayerTurn = false;
				bs.afterSubPlayerTurn = false;
				bs.friendPlayerActed = false;
				bs.subPlayerActed = false;
			}
			else
			{
				bs.CameraToNowTargetCharacter(null);
				bs.SetTurnCirclePosition();
			}
		}
		else
		{
			bs.EndBattle();
		}
		bs.subActing = false;
	}
	/// <summary>
	/// Resets per-battle state so the next battle starts with blackJoe at phase 0 and the guardian
	/// count at 0. plusPower is reset only by SetStart(id).
	/// </summary>
	public void EndBattle()
	{
		if (blackJoeDown)
		{
			agent.baseOffset = 1.5f;
			Animate("idle");
		}
		attackTimes = 0;
		blackJoeHit = 0;
		blackJoeHitReady = false;
		blackJoeDown = false;
		blackJoeHitReadyOk = false;
		if (agent && !dataSet.ridingMode)
		{
			agent.stoppingDistance = 3.1f;
		}
	}
}
