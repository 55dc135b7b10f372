/*
 * Drives the player character: it swaps weapons, summons, mounts and dismounts companion animals,
 * picks animation clips for the rider and the mount, schedules timed multi-hit attacks, and
 * applies stat gains and costs. Shared game state sits on the DataSet, EventOperator, UIOperator
 * and BattleSystem components of the "SystemManager" object, which SetStart looks up once.
 * SetWeapon and SetAnimal call SetStart themselves, and most other methods need it to have run
 * first. Follow-up steps such as Attack3 to Attack6, EndTurn, Reanimation, PatIdle and
 * PatChangeMessage are scheduled by name with Invoke.
 */
using UnityEngine;
using System.Globalization;

public class Player : MonoBehaviour {
	/// <summary>
	/// Replaced by SetStart with the DataSet found on "SystemManager", so any value set in the
	/// inspector is overwritten on the first call.
	/// </summary>
	public DataSet dataSet;
	public PlayControl play;
	/// <summary>
	/// The weapon object currently held. SetWeapon replaces it with a new instance named "stick",
	/// and HideStick/ShowStick toggle its MeshRenderer while mirroring it into dataSet.stickObj.
	/// </summary>
	public GameObject stick;
	/// <summary>
	/// Local riding flag kept next to dataSet.ridingMode. SetAnimalStats changes only the DataSet
	/// copy for most animals, so the two can differ.
	/// </summary>
	public bool ridingMode;
	/// <summary>
	/// Taken from the mount's Riding component. LateUpdate pins the "Bip001" bone to it every
	/// frame.
	/// </summary>
	public GameObject ridingPoint;
	/// <summary>
	/// Current companion or mount instance, or null when there is none.
	/// </summary>
	public GameObject patObj;
	private GameObject pObj;
	public NavMeshAgent agent;
	private EventOperator eo;
	Animator anim;
	BattleSystem bs;
	/// <summary>
	/// Makes SetStart do its lookups only once.
	/// </summary>
	private bool setting;
	UIOperator ui;
	public bool changeEffect;
	/// <summary>
	/// The companion most recently dismounted by SetOffAnimal, which leaves it in the scene.
	/// ResetAnimal summons it again by name, and SetAnimal destroys it.
	/// </summary>
	GameObject oldPat;
	/// <summary>
	/// While true, SpecialEvent moves the player to handPoint every LateUpdate.
	/// </summary>
	bool catchedByIceMoster;
	GameObject handPoint;
	bool fireAttack;
	public bool finalAttackBlast;
	public bool iceAttack;
	public bool iceAttackBlast;
	public bool moonAttackBlast;
	public string attackSound = "punch_1";
	public string attackEffect = "attackNormalEffect";
	ParticleSystem smog;
	public GameObject oldPatObj;
	/// <summary>
	/// Toggles so that each Animate schedules one Reanimation, and the replayed call does not
	/// schedule another.
	/// </summary>
	bool reanim;
	/// <summary>
	/// Set by ResetAnimal so that SetAnimal plays the change effect for a riding mount. Walking
	/// companions ignore it, and it is cleared once used.
	/// </summary>
	bool animalHomeEffectWhenSet;
	
	void Start(){
		// The smog particle system is optional. Animate checks for it before starting or stopping
		// it.
		if(transform.Find("walkingSmog"))smog = transform.Find("walkingSmog").GetComponent<ParticleSystem>();

	}

	/// <summary>
	/// Only a walking companion's agent is toggled. A mount's agent stays disabled while it is
	/// parented to the player.
	/// </summary>
	void SetAnimalNavOff(){
		if(patObj){
			if(ridingMode == false)patObj.GetComponent<NavMeshAgent>().enabled = false;
		}
	}
	void SetAnimalNavOn(){
		if(patObj){
			if(ridingMode == false)patObj.GetComponent<NavMeshAgent>().enabled = true;
		}
	}
	public void SetWeapon(string s){
		// dataSet may still be null here, so the lookups run first.
		SetStart();
		GameObject oldObj = stick.gameObject;
		// Spawns the prefab from "Character/weapon/" plus the name at the old stick's pose and
		// under the same parent. A missing prefab makes Resources.Load return null, and
		// Instantiate then throws.
		GameObject o = Instantiate(Resources.Load ("Character/weapon/" + s) as GameObject, stick.transform.position, stick.transform.rotation) as GameObject;
		o.transform.SetParent(stick.transform.parent);
		stick = o;
		stick.name = "stick";
		dataSet.stickObj = stick;
		Destroy(oldObj);
		// At home the new weapon is hidden right away.
		if(dataSet.nowHome == true){
			HideStick();
		}
		// Every modifier and flag returns to its default before the switch. A weapon name with no
		// case keeps these defaults: factors of 1, no SP bonus, no blade and the punch sound.
		dataSet.weaponStrEffect = 1f;
		dataSet.weaponSpEffect = 1f;
		dataSet.weaponMpEffect = 1f;
		dataSet.weaponNightMpEffect = 1f;
		dataSet.weaponStrBySPEffect = 0f;
		dataSet.bladeMode = false;
		fireAttack = false;
		finalAttackBlast = false;
		iceAttack = false;
		iceAttackBlast = false;
		moonAttackBlast = false;
		dataSet.weapon = s;
		attackSound = "punch_1";
		attackEffect = "attackNormalEffect";

		dataSet.bladeHPMinus = 0f;
		dataSet.growingSword = false;
		dataSet.fastMoonCharge = false;
		// Each case overrides only some fields. For example, aruaWand leaves weaponNightMpEffect
		// at 1 and keeps the default sound.
		switch (s){
			case"durokGlove":
			dataSet.weaponStrEffect = 2f;
			dataSet.weaponSpEffect = 1.3f;
			dataSet.weaponMpEffect = 1f;
			dataSet.weaponStrBySPEffect = 1f;
			attackSound = "explosion_3";
			attackEffect = "meteoExplosion";
			break;

			case"moonWand4":
			dataSet.weaponStrEffect = 1.4f;
			dataSet.weaponSpEffect = 1.4f;
			dataSet.weaponMpEffect = 1f;
			moonAttackBlast = true;
			attackSound = "explosion_3";
			attackEffect = "moonBlastAttack2";
			dataSet.fastMoonCharge = true;
			break;

			case"riviaWeapon":
			dataSet.growingSword = true;
			dataSet.bladeMode = true;
			dataSet.weaponStrEffect = 1.3f;
			dataSet.weaponSpEffect = 1.3f;
			attackEffect = "darkAttack";
			attackSound = "fireout1";
			break;

			case"justiceSword":
			dataSet.growingSword = true;
			dataSet.bladeMode = true;
			dataSet.weaponStrEffect = 1.25f;
			dataSet.weaponSpEffect = 0.8f;
			attackSound = "swording_2";
			break;
			
			case"nightmareSword":
			dataSet.bladeMode = true;
			dataSet.weaponStrEffect = 3.6f;
			dataSet.weaponSpEffect = 0.8f;
			attackSound = "fireout1";
			attackEffect = "darkAttack";
			dataSet.bladeHPMinus = 0.05f;
			break;
			
			case"iceHammer":
			dataSet.bladeMode = true;
			dataSet.weaponStrEffect = 1.3f;
			dataSet.weaponSpEffect = 0.9f;
			iceAttack = true;
			attackSound = "explosion_3";
			attackEffect = "attackIceEffect";
			iceAttackBlast = true;
			break;
			
			case"fireHeart":
			dataSet.bladeMode = true;
			dataSet.weaponStrEffect = 1.4f;
			dataSet.weaponSpEffect = 0.8f;
			attackSound = "fireHeartSwing";
			attackEffect = "attackFireEffect";
			fireAttack = true;
			finalAttackBlast = true;
			break;
			
			case"aruaWand":
			dataSet.weaponStrEffect = 0.5f;
			dataSet.weaponSpEffect = 1.4f;
			dataSet.weaponMpEffect = 1.2f;
			break;
			
			case"moonWand2":
			dataSet.weaponStrEffect = 1.1f;
			dataSet.weaponSpEffect = 1.1f;
			dataSet.weaponMpEffect = 0.9f;
			break;
			
			case"moonWand3":
			dataSet.weaponStrEffect = 1.1f;
			dataSet.weaponSpEffect = 1.2f;
			dataSet.weaponMpEffect = 0.9f;
			moonAttackBlast = true;
			break;
			
		}
	}
	void SetAttackTime(string num){
		// int.Parse throws on text that is not a whole number.
		dataSet.addedAttackTime = int.Parse(num);
	}
	void EndTurn(){
		// Sets the battle system's attackStep to 3. This is the last action of every SetDamage
		// schedule.
		bs.attackStep = 3;
	}
	/// <summary>
	/// num is the number of hits, from 1 to 5. The first hit fires at once, later hits fire at
	/// cumulative delays, and EndTurn follows after a final pause. For num 4: Attack3 at 0.8 s,
	/// Attack4 at 1.6 s, Attack5 at 1.9 s and EndTurn at 3.0 s. Any other value schedules nothing,
	/// so EndTurn is not reached from here.
	/// </summary>
	public void SetDamage(int num){
		// When mounted, the mount's clip is reset to idle first, using legacy Animation if present
		// and Animator otherwise.
		if(dataSet.ridingMode == true){
			if(patObj){
				if(patObj.GetComponent<Animation>())patObj.GetComponent<Animation>().Play("idle");
				else patObj.GetComponent<Animator>().Play("idle");
			}
		}
		switch(num){
		case 1:
			Attack2();
			Invoke("EndTurn",0.9f);
			break;
		case 2:
			Attack2();
			Invoke("Attack3",0.8f);
			Invoke("EndTurn",0.8f+0.9f);
			break;
		case 3:
			Attack2();
			Invoke("Attack3",0.8f);
			Invoke("Attack4",0.8f+0.8f);
			Invoke("EndTurn",0.8f+0.8f+0.9f);
			break;
		case 4:
			Attack2();
			Invoke("Attack3",0.8f);
			Invoke("Attack4",0.8f+0.8f);
			Invoke("Attack5",0.8f+0.8f+0.3f);
			Invoke("EndTurn",0.8f+0.8f+0.3f+1.1f);
			break;
		// Only a five-hit attack reaches Attack6, the finisher, at 2.4 s. EndTurn follows at 3.8
		// s.
		case 5:
			Attack2();
			Invoke("Attack3",0.8f);
			Invoke("Attack4",0.8f+0.8f);
			Invoke("Attack5",0.8f+0.8f+0.3f);
			Invoke("Attack6",0.8f+0.8f+0.3f+0.5f);
			Invoke("EndTurn",0.8f+0.8f+0.3f+0.5f+1.4f);
			break;
		}
		
	}
	/// <summary>
	/// Runs on every hit. Attack2 checks only ice, so the first hit never gets the fire effect.
	/// </summary>
	void CheckIceAttack(){
		if(iceAttack == true){
			bs.AttackMagicEffect("ice");
		}
	}
	void CheckFireAttack(){
		if(fireAttack == true){
			bs.AttackMagicEffect("fire");
		}
	}
	void Attack2(){
		CheckIceAttack();
		bs.AttackShake(0.8f);
	}
	void Attack3(){
		ui.MiniTalkWindow(dataSet.playerObj,"1592",2f);
		CheckIceAttack();
		CheckFireAttack();
		bs.AttackShake(2f);
	}
	void Attack4(){
		CheckIceAttack();
		CheckFireAttack();
		bs.AttackShake(1.5f);
	}
	void Attack5(){
		CheckIceAttack();
		CheckFireAttack();
		bs.AttackShake(1.8f);
	}
	/// <summary>
	/// The finisher checks its blast flags in order: ice, then fire (finalAttackBlast), then moon,
	/// then the plain finisher. SetWeapon sets at most one of them.
	/// </summary>
	void Attack6(){
		CheckIceAttack();
		CheckFireAttack();
		if(iceAttackBlast == true){
			ui.MiniTalkWindow(dataSet.playerObj,"1591",1.5f);
			Instantiate(Resources.Load ("Effect/attackIce") as GameObject, bs.attackDashTarget.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			bs.AttackShake(3.8f);
		}else if(finalAttackBlast == true){
			ui.MiniTalkWindow(dataSet.playerObj,"1591",1.5f);
			Instantiate(Resources.Load ("Effect/fireHeartExplosion") as GameObject, bs.attackDashTarget.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			// Switch 209 raises the fire finisher's shake from 4.5 to 5.9.
			if(dataSet.switchList[209] == true){
				bs.AttackShake(5.9f);
			}else{
				bs.AttackShake(4.5f);
			}
		}else if(moonAttackBlast == true){
			ui.MiniTalkWindow(dataSet.playerObj,"1591",1.5f);
			Instantiate(Resources.Load ("Effect/moonBlastAttack_big") as GameObject, bs.attackDashTarget.transform.position, Quaternion.identity);
			dataSet.PlaySound("explosion_3");
			// The moon blast scales with current SP: sp 20 gives AttackShake_magic(60).
			bs.AttackShake_magic(dataSet.sp * 3);
		}else{
			ui.MiniTalkWindow(dataSet.playerObj,"1590",1.4f);
			bs.AttackShake(3f);
		}
	}
	public void SetStart(){
		if(setting == false){
			// GameObject.Find returns null when no "SystemManager" exists, so this line throws.
			// The player also needs a "Bip001" child.
			GameObject cObj = GameObject.Find("SystemManager").gameObject;
			dataSet = cObj.GetComponent<DataSet>();
			eo = cObj.GetComponent<EventOperator>();
			ui = cObj.GetComponent<UIOperator>();
			bs = cObj.GetComponent<BattleSystem>();
			agent = GetComponent<NavMeshAgent>();
			dataSet.playerAnimator = GetComponent<Animator>();
			pObj = transform.Find("Bip001").gameObject;
			anim = GetComponent<Animator>();
			setting = true;
		}
	}
	/// <summary>
	/// Runs after animation, so the rider's bone position set here wins over the animated pose. The
	/// pin is skipped while dataSet.homing is true.
	/// </summary>
	void LateUpdate(){
		if(dataSet){
			if(dataSet.homing == false){
				if(ridingMode == true && pObj && ridingPoint){
					pObj.transform.position = ridingPoint.transform.position;
				}
			}
		SpecialEvent();
		
		}
	}
	public void SetWalkSpeed() {
		if(ridingMode == true){
			SetAnimalStats();
		}else{
			GetComponent<NavMeshAgent>().speed = dataSet.walkSpeed;	
		}
	}
	/// <summary>
	/// Starts from the reset values of SetOffAnimalStats, then applies the animal's bonuses. Names
	/// with no case keep only the reset values. With def 10: jirconiaJunior-pat gives floor(15)+2 =
	/// 17, bossBoar-pat gives floor(5)+2 = 7, and angryBoar gives floor(1)+2 = 3.
	/// </summary>
	void SetAnimalStats(){
		SetOffAnimalStats();
		switch(dataSet.nowAnimalName){
			case "jirconiaJunior-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 2.5f;
			dataSet.animalDef = Mathf.Floor(dataSet.def*1.5f)+2;
			break;
			// This case sets no riding flag, only ruminaid.
			case "gremy-pat":
			dataSet.ruminaid = true;
			break;
			case "bossBoar-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 4.7f;
			dataSet.animalDef = Mathf.Floor(dataSet.def*0.5f)+2;
			break;
			case "angryBoar":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 5.5f;
			dataSet.animalDef = Mathf.Floor(dataSet.def*0.1f)+2;
			break;
			case "ruka-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 6.5f;
			dataSet.agtEffectByAnimal = 2f;
			break;
			case "pinkTurtle-swim-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 1.5f;
			dataSet.waterAgtEffect = 1f;
			dataSet.animalDef = Mathf.Floor(dataSet.def*0.5f);
			break;
			case "turtle-swim-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 1.5f;
			dataSet.animalDef = Mathf.Floor(dataSet.def*1f);
			break;
			case "blueWolf-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 5f;
			break;
			case "grayWolf-pat":
			dataSet.ridingMode = true;
			dataSet.animalSpeed = 5f;
			break;
			case "ballbat-pat":
			// Clears both riding flags, unlike the other cases.
			ridingMode = false;
			dataSet.ridingMode = false;
			break;
		}
		// The speed is taken after the stats change, so the animal's speed and effects apply.
		agent.speed = dataSet.SetWalkSpeed();
		// Any name containing "swim" allows swimming and asks the "seaArea" object, if present, to
		// run Check.
		if(dataSet.nowAnimalName.Contains("swim") == true){
			if(GameObject.Find("seaArea")){
				GameObject.Find("seaArea").SendMessage("Check");
			}
			dataSet.swimOK = true;
		}else{
			dataSet.swimOK = false;
		}
	}
	public void SetOffAnimalStats(){
		dataSet.waterAgtEffect = 0f;
		dataSet.agtEffectByAnimal = 1f;
		dataSet.animalDef = 0f;
		dataSet.walkSpeed = 3.5f;
		dataSet.animalSpeed = 0f;
		// Sets the speed on dataSet.playerObj's agent, not on this object's agent field.
		dataSet.playerObj.GetComponent<NavMeshAgent>().speed = dataSet.walkSpeed;
		dataSet.ruminaid = false;
	}
	void SetOffNormalAnimal() {
		// Only a walking companion with a non-empty name triggers the hint window and dismount.
		if(dataSet.ridingMode == false && dataSet.nowAnimalName.Length > 0){
			dataSet.PlaySound("questionSound");
			ui.CreateInstantWindow("blackInfoWindow_bottom");
			SetOffAnimal();
		}
	}
	void ResetAnimal() {
		// Writes the old companion's name back and lets SetAnimal build a fresh instance.
		// SetAnimal destroys oldPat.
		if(oldPat){
			play.StopMoving();
			dataSet.nowAnimalName = oldPat.name;
			animalHomeEffectWhenSet = true;
			SetAnimal();
		}
	}
	public void SetOffAnimal() {
		if(patObj){
			// When dismounting from a ride, the hint is shown at most three times in total. The
			// count is kept in PlayerPrefs under "patOffSign".
			if(ridingMode == true && PlayerPrefs.GetInt("patOffSign") < 3){
				dataSet.PlaySound("questionSound");
				ui.CreateInstantWindow("blackInfoWindow_bottom");
				PlayerPrefs.SetInt("patOffSign", PlayerPrefs.GetInt("patOffSign") + 1);
			}
			ui.SetOffSign(patObj);
			patObj.transform.SetParent(null);
			if(patObj.GetComponent<Animation>())patObj.GetComponent<Animation>().Play("idle");
			else patObj.GetComponent<Animator>().Play("idle");
			// The companion is detached and left where it stands, idle and with its agent on, so
			// ResetAnimal can restore it later.
			oldPat = patObj.gameObject;
			oldPatObj = patObj;
			if(patObj.GetComponent<NavMeshAgent>())patObj.GetComponent<NavMeshAgent>().enabled = true;
			patObj = null;
			bs.subPlayer = null;
			dataSet.nowAnimalName = string.Empty;
			ridingMode = false;
			dataSet.ridingMode = false;
			SetOffAnimalStats();
			// When swimming, the player gets speed 1, a hidden stick and the swim clip instead of
			// the normal walk speed.
			if(dataSet.swimmingMode == false){
				agent.speed = dataSet.SetWalkSpeed();
			}else{
				agent.speed = 1f;
				HideStick();
				Animate("swim",0.2f);
			}
		}
	}
	/// <summary>
	/// Like SetOffAnimal, but it destroys the companion and keeps no oldPat record, then plays
	/// idle_standing directly.
	/// </summary>
	public void SetOffAnimal2() {
		if(patObj){
			patObj.transform.SetParent(null);
			Destroy(patObj);
			patObj = null;
			bs.subPlayer = null;
			dataSet.nowAnimalName = string.Empty;
			ridingMode = false;
			dataSet.ridingMode = false;
			SetOffAnimalStats();
			agent.speed = dataSet.SetWalkSpeed();
			GetComponent<Animator>().Play("idle_standing");
		}
	}
	void PatChangeMessage() {
		// Scheduled 1 s after an existing companion is replaced. blackJoe gets no info text.
		if(dataSet.nowAnimalName != "blackJoe"){
			ui.ShowInfoText(66, true);
		}
	}
	public void SetAnimal() {
		SetStart();
		// Names that are "none", empty or a single character do not summon anything. They fall
		// through to the riding branch at the bottom.
		if(dataSet.nowAnimalName != "none" && dataSet.nowAnimalName.Length > 1){
			//Make Pat Status
			int samePatSign = 0;
			//Save Animal When New One
			for(int i = 0; i < dataSet.animalList.Count; i++)if(dataSet.animalList[i] == dataSet.nowAnimalName){
				samePatSign +=1;
				break;
			}
			// A name is added to animalList only the first time it is seen.
			if(samePatSign == 0)dataSet.animalList.Add(dataSet.nowAnimalName);
			if(GameObject.Find("animalPointCenter")){
				GameObject aPoint = GameObject.Find("animalPointCenter").gameObject;
				aPoint.SendMessage("SummonPat",dataSet.nowAnimalName);
				// When both exist, the old dismounted companion is reported to "animalPointCenter"
				// rather than the current one.
				if(oldPat != null){
					aPoint.SendMessage("AddPat",oldPat.name);
				}else if(patObj != null){
					aPoint.SendMessage("AddPat",patObj.name);
				}
			}
			if(patObj){
				Invoke("PatChangeMessage",1f);
				Instantiate(Resources.Load("Effect/homeMagicAfter") as GameObject,patObj.transform.position,Quaternion.identity);
				dataSet.PlaySound("magic_1");//Change Effect
				Destroy(patObj);
			}
			if(oldPat){
				Instantiate(Resources.Load ("Effect/homeMagicAfter") as GameObject,oldPat.transform.position,Quaternion.identity);
				Destroy(oldPat);
			}
			Vector3 s = transform.position;
			// If no "Enemy/" prefab exists for the name, patT is null and the next line throws.
			GameObject patT = Resources.Load ("Enemy/"+dataSet.nowAnimalName) as GameObject;
			bool riding = false;
			// A prefab with a Riding component becomes a mount spawned on the player. Other
			// prefabs spawn at the "patPoint" child and walk alongside.
			if(patT.GetComponent<Riding>()){
				riding = true;
			}else{
				s = transform.Find("patPoint").transform.position;
			}
			GameObject o = Instantiate(patT, s, transform.rotation) as GameObject;
			if(riding == true){
				o.transform.SetParent(transform);
				// A mount's agent and collider are turned off while it is parented to the player,
				// so they do not act against the parent.
				if(o.GetComponent<NavMeshAgent>()){
					o.GetComponent<NavMeshAgent>().enabled = false;
				}
				if(o.GetComponent<CapsuleCollider>()){
					o.GetComponent<CapsuleCollider>().enabled = false;
				}
				Animate("idle_riding",0f);
				ridingPoint = o.GetComponent<Riding>().ridingPoint;
				ridingMode = true;
				patObj = o;
				patObj.name = dataSet.nowAnimalName;
				if(changeEffect == true || animalHomeEffectWhenSet == true){//Change Effect
					Instantiate(Resources.Load("Effect/homeMagicAfter") as GameObject,patObj.transform.position,Quaternion.identity);
					dataSet.PlaySound("magic_1");
					changeEffect = false;
					animalHomeEffectWhenSet = false;
					ui.ShowInfoText(125, true);
				}
				SetAnimalStats();
			}else{
				// An agent is added only when the prefab lacks one. It uses high acceleration and
				// turning, and stops 3.1 units short of its target.
				if(o.GetComponent<NavMeshAgent>() == null){
					o.AddComponent<NavMeshAgent>();
					o.GetComponent<NavMeshAgent>().acceleration = 800f;
					o.GetComponent<NavMeshAgent>().angularSpeed = 800f;
					o.GetComponent<NavMeshAgent>().speed = dataSet.SetWalkSpeed();
					o.GetComponent<NavMeshAgent>().radius = 0.01f;
					o.GetComponent<NavMeshAgent>().stoppingDistance = 3.1f;
				}
				ridingMode = false;
				dataSet.ridingMode = false;
				Animate("idle_standing",0.2f);
				patObj = o;
				patObj.name = dataSet.nowAnimalName;
				if(changeEffect == true){//Change Effect
					Instantiate(Resources.Load("Effect/homeMagicAfter") as GameObject,patObj.transform.position,Quaternion.identity);
					dataSet.PlaySound("magic_1");
					changeEffect = false;
					ui.ShowInfoText(125, true);
				}
				SetAnimalStats();
			}
			if(dataSet.nowAnimalName == "blackJoe"){
				// The integer overload excludes its upper bound, so the id is 2550 to 2554.
				int a = Random.RandomRange(2550,2555);
				ui.MiniTalkWindow(patObj,a.ToString());
			}
			// A companion with a SubPlayer component is registered with the battle system.
			if(o.GetComponent<SubPlayer>()){
				bs.subPlayer = o;
			}
		}else if(ridingMode == true){
			patObj = null;
			Animate("idle_standing",0f);
			GetComponent<Player>().ridingMode = false;
			SetOffAnimalStats();
		}
	}
	/// <summary>
	/// Central animation dispatch. It stores the requested name, handles smog and the stick, and
	/// when riding maps the name to a rider clip plus a mount clip. For example, Animate("walk",
	/// 0.2f) while riding crossfades the player to run_riding and the mount to "run".
	/// </summary>
	public void Animate(string aName,float times){
		if(smog){
			if(aName.Contains("run") == false){
				smog.Stop();
			}else{
				smog.Play();
			}
		}
		// Stored before any remapping, so Reanimation later replays the name that was originally
		// requested.
		dataSet.nowAnimationName = aName;
		string addAnim = "idle";
		// Stick visibility follows the clip only outside events. It is hidden for swim clips when
		// not riding.
		if(eo.eventOperating == false){
			if(aName.Contains("swim") == true && ridingMode == false){
				HideStick();
			}else{
				ShowStick();
			}
		}
		bool isSwim = false;
		if(ridingMode == true){
			bool isAttack = false;
			// A swim request on a mount that cannot swim becomes run_riding when the agent is
			// moving and idle_riding otherwise.
			if(aName.Contains("swim") == true && dataSet.ridingMode == true && dataSet.swimOK == false){
				if(agent.velocity.magnitude > 0f){
					aName = "run_riding";
					addAnim = "run";
				}else{
					aName = "idle_riding";
					addAnim = "idle";
				}
			}
			if(isAttack == false){
				if(aName.Contains("idle") == true){
					aName = "idle_riding";
					addAnim = "idle";
				}else if(aName.Contains("run") == true || aName.Contains("walk") == true){
					aName = "run_riding";
					addAnim = "run";
				}else if(aName == "attackWithPat"){
					aName = "attack_1";
					addAnim = "attack";
				}else if(aName == "attack_1"){
					addAnim = "idle";
					// After a mounted attack_1, the mount goes back to idle 0.2 s later.
					Invoke("PatIdle",0.2f);
				}else if(aName.Contains("jump") == true){
					addAnim = "attack";
				}
			}
			// Swimming mounts use the legacy Animation "swim" clip, so they need an Animation
			// component.
			if(aName.Contains("swim")){
				anim.CrossFade("run_riding",0.2f);
				patObj.GetComponent<Animation>().CrossFade("swim",0.2f);
				isSwim = true;
			}else if(patObj.GetComponent<Animation>()){
				patObj.GetComponent<Animation>().CrossFade(addAnim,0.1f);
			}else{
				patObj.GetComponent<Animator>().CrossFade(addAnim,0.1f);
			}
			// homeMagic lowers the mount by 0.35 and sets the agent's base offset to 5.
			if(aName == "homeMagic"){
				if(agent){
					patObj.transform.position -= new Vector3(0f,0.35f,0f);
					agent.baseOffset = 5f;
				}
			}
		}else if(aName.Contains("idle") == true){
			// When not riding, an idle request while swimming plays "swim" instead.
			if(dataSet.swimmingMode == true){
				anim.CrossFade("swim",0.2f);
				isSwim = true;
			}
		}
		if(isSwim == false && anim){
			// A time of 0 switches instantly; any other value crossfades over that many seconds.
			if(times == 0f){
				anim.Play(aName);
			}else{
				anim.CrossFade(aName,times);
			}
		}
		// Outside events, each Animate replays the stored clip 0.25 s later. The replayed call
		// flips reanim back, so the chain stops after one repeat.
		if(eo.eventOperating == false){
			if(reanim == false){
				Invoke("Reanimation",0.25f);
				reanim = true;
			}else{
				reanim = false;
			}
		}
	}
	void Reanimation() {
		Animate(dataSet.nowAnimationName,0.2f);
	}
	void PatIdle() {
		// Uses legacy Animation if the mount has it, and Animator otherwise.
		if(patObj.GetComponent<Animation>()){
			patObj.GetComponent<Animation>().CrossFade("idle",0.1f);
		}else{
			patObj.GetComponent<Animator>().CrossFade("idle",0.1f);
		}
	}
	public void HideStick() {
		if(stick){
			// Hiding also clears dataSet.stickObj, and ShowStick restores it.
			// HideStickAndSetOffPat hides the renderer but leaves stickObj set.
			dataSet.stickObj = null;
			stick.GetComponent<MeshRenderer>().enabled = false;
		}
	}
	void HideStickAndSetOffPat() {
		if(stick){
			stick.GetComponent<MeshRenderer>().enabled = false;
		}
		SetOffAnimal();
	}
	void ShowStick() {
		if(stick){
			dataSet.stickObj = stick;
			stick.GetComponent<MeshRenderer>().enabled = true;
		}
	}
	void ShowWarpList(){
		ui.ShowWarpList();
	}
	void ShowMiniStat(int num){
		// The panel is created only if absent. The bar index follows the callers: 0 HP, 1 MP, 2
		// SP, 3 STR, 4 AGT, 5 DEF.
		if(GameObject.Find("miniStatPanel") == null){
			ui.CreateInstantWindow("miniStatPanel");
		}
		MakeWhiteBox("miniStatPanel_sub/statBar_"+num);
	}
	void MakeWhiteBox(string s){
		if(GameObject.Find(s)){
			GameObject statBar = GameObject.Find(s).gameObject;
			// The box is placed under the canvas and scaled by multiRatio before it is moved under
			// the stat bar.
			GameObject whiteBox = Instantiate(Resources.Load("UI/whiteBox2") as GameObject, statBar.transform.position, Quaternion.identity) as GameObject;
			whiteBox.transform.SetParent(ui.canvasTransform);
			whiteBox.transform.localScale *= ui.multiRatio;
			whiteBox.transform.SetParent(statBar.transform);
		}
	}
	void UseHP_percent(string s){
		// Resets timeScale to 1. s is a fraction in invariant format, and the cost is floor(maxHp
		// × s + 1): maxHp 120 with "0.1" costs 13. HP never goes below 0.
		Time.timeScale = 1f;
		dataSet.hp -= Mathf.Floor(dataSet.maxHp *float.Parse(s, CultureInfo.InvariantCulture)+1f);
		if(dataSet.hp < 0f){
			dataSet.hp = 0f;
		}
	}
	void UseMP_percent(string s){
		Time.timeScale = 1f;
		dataSet.mp -= Mathf.Floor(dataSet.maxMp * float.Parse(s, CultureInfo.InvariantCulture)+1f);
		if(dataSet.mp < 0f){
			dataSet.mp = 0f;
		}
	}
	public void UpSP_percent(string s){
		// The gain is floor(GetSP() × s), kept within 3 to 50. GetSP 200 with "0.1" gives 20,
		// while "0.5" gives 100, capped to 50.
		float num = Mathf.Floor (dataSet.GetSP() * float.Parse(s, CultureInfo.InvariantCulture));
		if(num < 3f){
			num = 3;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.sp += num;
		ui.ShowInstantInfoWindow(85,"#power",num.ToString());
		ShowMiniStat(2);
	}
	void UpSP_Arua(){
		// Gains a fifth of SP plus 5 with no cap: GetSP 40 gives 13.
		float num = Mathf.Floor(dataSet.GetSP() * 0.2f)+5;
		dataSet.sp += num;
		ui.ShowInstantInfoWindow(85,"#power",num.ToString());
		ShowMiniStat(2);
	}
	
	public void UpHP_percent(string s){
		// Raises maxHp, not current hp, within the same 3 to 50 limits.
		float num = Mathf.Floor(dataSet.maxHp * float.Parse(s, CultureInfo.InvariantCulture));
		if(num < 3f){
			num = 3f;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.maxHp += num;
		ui.ShowInstantInfoWindow(84,"#power",num.ToString());
		ShowMiniStat(0);
	}
	public void UpMP_percent(string s){
		float per = float.Parse(s, CultureInfo.InvariantCulture);
		float num = Mathf.Floor(dataSet.maxMp * per);
		if(num < 3f){
			num = 3f;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.maxMp += num;
		ui.ShowInstantInfoWindow(86,"#power",num.ToString());
		ShowMiniStat(1);
	}
	/// <summary>
	/// The float overloads display s.ToString(), while the string overloads display the text
	/// exactly as given.
	/// </summary>
	void UpSP(float s){
		dataSet.sp += s;
		ui.ShowInstantInfoWindow(85,"#power",s.ToString());
		ShowMiniStat(2);
	}
	void UpSP(string s){
		dataSet.sp += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(85,"#power",s);
		ShowMiniStat(2);
	}
	
	void UpHP(string s){
		dataSet.maxHp += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(84,"#power",s);
		ShowMiniStat(0);
	}
	void UpHP(float s){
		dataSet.maxHp += s;
		ui.ShowInstantInfoWindow(84,"#power",s.ToString());
		ShowMiniStat(0);
	}
	void UpMP(float s){
		dataSet.maxMp += s;
		ui.ShowInstantInfoWindow(86,"#power",s.ToString());
		ShowMiniStat(1);
	}
	void UpMP(string s){
		dataSet.maxMp += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(86,"#power",s);
		ShowMiniStat(1);
	}
	void UpSTR(string s){
		dataSet.str += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(87,"#power",s);
		ShowMiniStat(3);
	}
	void UpSTR(float s){
		dataSet.str += s;
		ui.ShowInstantInfoWindow(87,"#power",s.ToString());
		ShowMiniStat(3);
	}
	public void UpSTR_percent(string s){
		float num = Mathf.Floor(dataSet.str * float.Parse(s, CultureInfo.InvariantCulture));
		if(num < 3f){
			num = 3f;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.str += num;
		ui.ShowInstantInfoWindow(87,"#power",num.ToString());
		ShowMiniStat(3);
	}
	void UpDEF(float s){
		dataSet.def += s;
		ui.ShowInstantInfoWindow(88,"#power",s.ToString());
		ShowMiniStat(5);
	}
	
	void UpDEF(string s){
		dataSet.def += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(88,"#power",s);
		ShowMiniStat(5);
	}
	public void UpDEF_percent(string s){
		float num = Mathf.Floor(dataSet.def * float.Parse(s, CultureInfo.InvariantCulture));
		if(num < 3f){
			num = 3f;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.def += num;
		ui.ShowInstantInfoWindow(88,"#power",num.ToString());
		ShowMiniStat(5);
	}
	void UpAGT(float s){
		dataSet.agt += s;
		ui.ShowInstantInfoWindow(89,"#power",s.ToString());
		ShowMiniStat(4);
	}
	void UpAGT(string s){
		dataSet.agt += float.Parse(s, CultureInfo.InvariantCulture);
		ui.ShowInstantInfoWindow(89,"#power",s);
		ShowMiniStat(4);
	}
	public void UpAGT_percent(string s){
		float num = Mathf.Floor(dataSet.agt * float.Parse(s, CultureInfo.InvariantCulture));
		// AGT uses a minimum of 2 instead of 3.
		if(num < 2f){
			num = 2f;
		}else if(num > 50f){
			num = 50f;
		}
		dataSet.agt += num;
		ui.ShowInstantInfoWindow(89,"#power",num.ToString());
		ShowMiniStat(4);
	}
	void SetMishelAsFriend() {
		// Points patObj at an existing scene object without spawning anything. OffMishel only
		// drops the reference.
		patObj = GameObject.Find("mishel");
		dataSet.nowAnimalName = "mishel";
	}
	void OffMishel() {
		patObj = null;
		dataSet.nowAnimalName = string.Empty;
	}
	void IceMonsterHand() {
		// The agent is disabled so it does not move the player while SpecialEvent holds them at
		// the hand point.
		handPoint = GameObject.Find("iceMonster").GetComponent<Obj_basic>().subObject1;
		transform.position = handPoint.transform.position;
		agent.enabled = false;
		Animate("catched",0f);
		catchedByIceMoster = true;
	}
	void SetOffIceHand() {
		catchedByIceMoster = false;
	}
	void SpecialEvent() {
		// Called from LateUpdate, so the held position is set again after each frame's movement.
		if(catchedByIceMoster == true){
			transform.position = handPoint.transform.position;
		}
	}
}
