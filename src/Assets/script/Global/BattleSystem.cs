using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

public class BattleSystem : MonoBehaviour {

	public UIOperator ui;
	public bool battleStart;
	public bool escaped;
	public bool lose;
	public bool noChangeBattleBGM;
	public string nowEnemyObjID = string.Empty;
	public List<GameObject> enemyObj = new List<GameObject>();
	public List<float> hpList = new List<float>();
	public List<float> attList = new List<float>();
	public List<float> agtList = new List<float>();
	public List<float> bufAgtList = new List<float>();
	public List<float> bufDefList = new List<float>();
	public List<float> bufFireDamageList = new List<float>();
	public int maxIceTime = 2;
	public int maxThunderTime = 2;
	public int maxFireTime = 3;
	public float maxMoonPower = 5;
	public int nowTurnNum;
	public string nowMagicType = string.Empty;
	public bool magicEffecting;
	public bool enemyMagic;
	public float recentMagicDamage;
	public GameObject attackDashTarget;
	public int attackStep;
	public GameObject cameraObj;
	public float basicSight = 25;
	public GameObject cameraTargetObj;
	public Vector3 rCameraPositionWithPlayerObj;
	public bool eventShaking;
	public bool cameraTraceForNowEnemy;
	public bool cameraTraceToNowTarget;
	public bool wideCameraMode;
	public bool noWideCameraMode;
	public bool absoluteWiding;
	public GameObject subPlayer;
	public GameObject friendPlayer;
	public bool subActing;
	public bool turnActing;
	public bool subPlayerActed;
	public bool friendPlayerActed;
	public bool subPlayerBeforeActed;
	public bool friendPlayerBeforeActed;
	public bool afterSubPlayerTurn;
	public bool afterFriendPlayerTurn;
	public bool patAttack;
	public float shield;
	public GameObject shieldObj;

	DataSet dataSet;
	EventOperator eo;
	GameObject playerObj;
	Player player;

	//敵ごとの値 (hpList等と同じ番号)
	List<float> maxHpList = new List<float>();
	List<float> oriAgtList = new List<float>();
	List<float> aDefList = new List<float>();
	List<float> mDefList = new List<float>();
	List<GameObject> hpBarList = new List<GameObject>();
	GameObject fieldEnemy;//イベントポイントの敵オブジェ

	//agtListの番号: 敵0..n-1, ルナn, パットn+1 (行動の順番を持たないパットは入らない)
	int playerNum;
	List<bool> actedList = new List<bool>();
	bool subTurn;//パット・ゲストが単独で行動中

	AgtPanel agtPanel;
	MoonBar moonBar;
	float moonPower;
	GameObject targettingCircle;
	GameObject turnCircle;

	int targetNum;
	Vector3 iniPos;
	Vector3 enemyIniPos;
	int enemyAttackStep;

	int magicSlotNum;
	magicStat nowMagic;
	GameObject magicTarget;

	GameObject cameraTarget;
	Vector3 cameraLookPoint;
	Vector3 battleCenter;
	float shakeTime;
	float shakePower;
	Vector3 shakeBasePos;

	//シーンに入るたびに (DataSet.SetSystemManager)
	public void SetUI(){
		ui = GetComponent<UIOperator>();
		dataSet = GetComponent<DataSet>();
		eo = GetComponent<EventOperator>();
		cameraObj = GameObject.Find("mainCamera");
		shakeTime = 0;
	}

	//Battle:敵ID,敵ID...
	public void SetBattle(string[] eventData){
		playerObj = dataSet.playerObj;
		player = playerObj.GetComponent<Player>();
		string[] ids = eventData[1].Split(',');
		nowEnemyObjID = ids[0];

		battleStart = true;
		escaped = false;
		lose = false;
		recentMagicDamage = 0;
		shield = 0;
		moonPower = 0;
		attackStep = 0;
		enemyAttackStep = 0;
		targetNum = 0;
		subTurn = false;
		turnActing = false;
		subPlayerBeforeActed = false;
		friendPlayerBeforeActed = false;
		afterSubPlayerTurn = false;
		afterFriendPlayerTurn = false;

		enemyObj.Clear(); hpList.Clear(); attList.Clear(); agtList.Clear(); actedList.Clear();
		bufAgtList.Clear(); bufDefList.Clear(); bufFireDamageList.Clear();
		maxHpList.Clear(); oriAgtList.Clear(); aDefList.Clear(); mDefList.Clear(); hpBarList.Clear();

		fieldEnemy = null;
		if(eo.nowEventPoint){
			fieldEnemy = eo.nowEventPoint.GetComponent<EventLoader>().enemyObj;
		}

		Vector3 front = playerObj.transform.TransformDirection(Vector3.forward);
		Vector3 side = playerObj.transform.TransformDirection(Vector3.right);
		battleCenter = playerObj.transform.position;
		for(int i = 0; i < ids.Length; i++){
			GameObject obj = fieldEnemy;
			// The first id reuses the enemy placed at the event point, if there is one.
			if(i > 0 || !fieldEnemy){
				//物語がその場に置いた敵 (MakeLuna2, MakeObject) はそのまま戦う
				obj = GameObject.Find(ids[i]);
				// Spawns a fresh copy when the name isn't in the scene, is already fighting, or is
				// a companion. Side offsets for 3 enemies are -2, 0 and 2 units, 4 units in front.
				if(!obj || enemyObj.Contains(obj) || obj == subPlayer || obj == friendPlayer){
					obj = Instantiate(Resources.Load("Enemy/" + ids[i]) as GameObject,
					playerObj.transform.position + front * 4f + side * (i * 2f - ids.Length + 1f), Quaternion.identity) as GameObject;
					obj.name = ids[i];
				}
			}
			TurnTo(obj, playerObj.transform.position);
			enemyObj.Add(obj);
			battleCenter += obj.transform.position;

			enemyStat eStat = GetEnemyStat(ids[i]);
			hpList.Add(float.Parse(eStat.hp, CultureInfo.InvariantCulture));
			maxHpList.Add(float.Parse(eStat.hp, CultureInfo.InvariantCulture));
			attList.Add(float.Parse(eStat.att, CultureInfo.InvariantCulture));
			oriAgtList.Add(float.Parse(eStat.agt, CultureInfo.InvariantCulture));
			aDefList.Add(float.Parse(eStat.aDef, CultureInfo.InvariantCulture));
			mDefList.Add(float.Parse(eStat.mDef, CultureInfo.InvariantCulture));
			bufAgtList.Add(0);
			bufDefList.Add(0);
			bufFireDamageList.Add(0);
			// Floored at 1 so every living enemy still gets a turn.
			agtList.Add(Mathf.Max(1, oriAgtList[i]));
			actedList.Add(false);

			obj.GetComponent<Warrior>().SetBattleInfo(gameObject, i);

			ui.CreateInstantWindow("enemyHpBar");
			SetFollower(ui.instPanel, obj);
			hpBarList.Add(ui.instPanel);
			SetEnemyHpBar(i);
		}
		// Averages the player and all enemies, which is why the divisor is count + 1.
		battleCenter /= ids.Length + 1;

		//ルナ
		playerNum = enemyObj.Count;
		agtList.Add(Mathf.Max(1, dataSet.agt * dataSet.agtEffectByAnimal));
		actedList.Add(false);

		//パット (順番の指定がないパットはAGTで行動する)
		if(subPlayer){
			SubPlayer sp = subPlayer.GetComponent<SubPlayer>();
			sp.SetStart();
			if(!sp.actBeforePlayerTurn && !sp.actAfterPlayerTurn && !sp.actAfterEnemyTurn){
				float subAgt = dataSet.agt;
				enemyStat pStat = GetEnemyStat(subPlayer.name);
				if(pStat != null){
					subAgt = float.Parse(pStat.agt, CultureInfo.InvariantCulture);
				}
				agtList.Add(Mathf.Max(1, subAgt));
				actedList.Add(false);
			}
		}
		if(friendPlayer){
			friendPlayer.GetComponent<SubPlayer>().SetStart();
		}

		//UI
		ui.CreateInstantWindow("agtPanel");
		agtPanel = ui.instPanel.GetComponent<AgtPanel>();
		agtPanel.bs = this;
		agtPanel.SetStart();

		ui.CreateInstantWindow("moonBar");
		moonBar = ui.instPanel.GetComponent<MoonBar>();

		targettingCircle = Instantiate(Resources.Load("UI/targettingCircle_blue") as GameObject, enemyObj[0].transform.position, Quaternion.identity) as GameObject;
		turnCircle = Instantiate(Resources.Load("UI/turnCircle") as GameObject, playerObj.transform.position, Quaternion.identity) as GameObject;

		ui.playUI.ShowBottomBar();
		SetPlayerBar();

		cameraObj.GetComponent<Camera>().fieldOfView = basicSight;
		CameraToNowTargetCharacter(null);

		Invoke("NextTurn", 1f);
	}

	enemyStat GetEnemyStat(string id){
		for(int i = 0; i < dataSet.enemyStats.Count; i++){
			if(dataSet.enemyStats[i].enemyID == id){
				return dataSet.enemyStats[i];
			}
		}
		return null;
	}

	//水平に相手の方を向く
	void TurnTo(GameObject obj, Vector3 target){
		obj.transform.LookAt(target);
		obj.transform.rotation = Quaternion.Euler(0, obj.transform.rotation.eulerAngles.y, 0);
	}

	//UIをキャラに付いて行かせる
	void SetFollower(GameObject obj, GameObject target){
		DamageText follower = obj.GetComponent<DamageText>();
		follower.targetObj = target;
		follower.ui = ui;
		follower.backUI = ui.backUI;
	}

	//-順番----------------------------------------------------------
	//一巡の間、まだ行動していない者の中でAGTの一番高い者が行動する
	void NextTurn(){
		if(!battleStart){
			return;
		}
		int next = -1;
		for(int i = 0; i < agtList.Count; i++){
			// Ties go to the lower index, because the comparison is strict.
			if(agtList[i] > 0 && !actedList[i] && (next == -1 || agtList[i] > agtList[next])){
				next = i;
			}
		}
		// Everyone has acted, so a new round starts. The recursion ends after one reset because
		// Luna's entry is always eligible.
		if(next == -1){
			for(int i = 0; i < actedList.Count; i++){
				actedList[i] = false;
			}
			NextTurn();
			return;
		}
		actedList[next] = true;
		nowTurnNum = next;
		wideCameraMode = false;
		noWideCameraMode = false;
		cameraObj.GetComponent<Camera>().fieldOfView = basicSight;

		if(next < playerNum){
			EnemyTurn();
		}else if(next == playerNum){
			CheckPlayerAct();
		}else{
			SetTurnCirclePosition();
			turnActing = true;
			subTurn = true;
			subPlayer.GetComponent<SubPlayer>().Act();
		}
	}

	//ルナの行動前に行動するゲスト・パットを先に行動させ、最後にルナのコマンド
	public void CheckPlayerAct(){
		if(!battleStart){
			return;
		}
		// Lets one companion act per call and returns. The flags clear only when Luna's command
		// window finally opens.
		if(friendPlayer && !friendPlayerBeforeActed && friendPlayer.GetComponent<SubPlayer>().actBeforePlayerTurn){
			friendPlayerBeforeActed = true;
			friendPlayer.GetComponent<SubPlayer>().Act();
			return;
		}
		if(subPlayer && !subPlayerBeforeActed && subPlayer.GetComponent<SubPlayer>().actBeforePlayerTurn){
			subPlayerBeforeActed = true;
			subPlayer.GetComponent<SubPlayer>().Act();
			return;
		}
		friendPlayerBeforeActed = false;
		subPlayerBeforeActed = false;

		CameraToNowTargetCharacter(null);
		SetTurnCirclePosition();
		ui.CreateWindow("battleButtonWindow");
	}

	//誰かの行動が終わった
	public void EndTurn(){
		if(!battleStart){
			return;
		}
		// 1 means only Luna is left, so every enemy is dead.
		if(BattleCount() <= 1){
			EndBattle();
			return;
		}
		//ルナの後に行動するゲスト・パット
		if(nowTurnNum == playerNum && !afterSubPlayerTurn){
			if(friendPlayer && !afterFriendPlayerTurn && friendPlayer.GetComponent<SubPlayer>().actAfterPlayerTurn){
				afterFriendPlayerTurn = true;
				friendPlayer.GetComponent<SubPlayer>().Act();
				return;
			}
			if(subPlayer && subPlayer.GetComponent<SubPlayer>().actAfterPlayerTurn){
				afterSubPlayerTurn = true;
				//ゲストの後: ゲストのSubPlayer.EndTurnが印を消すので、パット自身の順番として行動する
				if(afterFriendPlayerTurn){
					nowTurnNum = playerNum + 1;
					turnActing = true;
					subTurn = true;
				}
				subPlayer.GetComponent<SubPlayer>().Act();
				return;
			}
		}
		Invoke("NextTurn", 0.5f);
	}

	public void EndEnemyTurn(){
		if(!battleStart){
			return;
		}
		magicEffecting = false;
		cameraTraceForNowEnemy = false;
		CameraToNowTargetCharacter(null);
		//敵の後に行動するゲスト・パット
		GameObject after = null;
		// If both companions act after enemies, only the guest acts.
		if(friendPlayer && friendPlayer.GetComponent<SubPlayer>().actAfterEnemyTurn){
			after = friendPlayer;
		}else if(subPlayer && subPlayer.GetComponent<SubPlayer>().actAfterEnemyTurn){
			after = subPlayer;
		}
		if(after && BattleCount() > 1){
			turnActing = true;
			subTurn = true;
			after.GetComponent<SubPlayer>().Act();
		}else{
			EndTurn();
		}
	}

	//ルナと、まだ生きている敵の数
	public int BattleCount(){
		int count = 1;
		for(int i = 0; i < hpList.Count; i++){
			// Dead enemies are exactly 0, because DamageEnemy clamps.
			if(hpList[i] != 0){
				count++;
			}
		}
		return count;
	}

	GameObject NowTurnObj(){
		if(nowTurnNum < playerNum){
			return enemyObj[nowTurnNum];
		}else if(nowTurnNum == playerNum){
			return playerObj;
		}
		return subPlayer;
	}

	//-ルナのコマンド------------------------------------------------
	void CloseCommandWindow(){
		if(ui.nowPanel && ui.nowPanel.name == "battleButtonWindow"){
			ui.CloseNowWindow();
		}
	}

	//生きている敵を狙う
	void SetTargetNum(){
		// If every enemy is dead, targetNum is left unchanged.
		if(hpList[targetNum] == 0){
			for(int i = 0; i < hpList.Count; i++){
				if(hpList[i] != 0){
					targetNum = i;
					break;
				}
			}
		}
	}

	float StopDistance(GameObject obj){
		float d = obj.GetComponent<Obj_basic>().attackStopDistance;
		// 0 means unset, so 1.5 is used.
		if(d == 0){
			d = 1.5f;
		}
		return d;
	}

	public void Attack(){
		CloseCommandWindow();
		SetTargetNum();
		attackDashTarget = enemyObj[targetNum];
		SetTargettingCircle(attackDashTarget);
		iniPos = playerObj.transform.position;
		player.agent.stoppingDistance = 0;
		player.agent.speed = 10f;
		player.agent.SetDestination(attackDashTarget.transform.position);
		player.Animate("run_1", 0.1f);
		cameraTraceToNowTarget = true;
		CameraToNowTargetCharacter(playerObj);
		attackStep = 1;
	}

	//攻撃アニメーションの終わり (EndAttackAction)
	public void EndAttackAction(){
		if(attackStep == 2){
			player.Animate("idle", 0.1f);
		}
	}

	//ルナの一撃 (Player.SetDamage)
	public void AttackShake(float multiplier){
		// For example, str 10 × 1.5 + sp 4 × 0.5 gives 17 at multiplier 1.
		float power = Mathf.Floor((dataSet.str * dataSet.weaponStrEffect + dataSet.sp * dataSet.weaponStrBySPEffect) * multiplier);
		dataSet.PlaySound(player.attackSound);
		Instantiate(Resources.Load("Effect/" + player.attackEffect) as GameObject, attackDashTarget.transform.position, Quaternion.identity);
		ShakeScreen(0.1f * multiplier, 0.3f);
		SendAttDamageToEnemy(targetNum, power);

		//月の力: 攻撃で溜まり、満ちると月の一撃
		if(dataSet.fastMoonCharge){
			moonPower += 2;
			moonBar.UpGage(2);
		}else{
			moonPower += 1;
			moonBar.UpGage(1);
		}
		// The bar must pass maxMoonPower. With the default of 5, that is the 6th hit at +1 per
		// hit, or the 3rd hit at +2 (2, 4, 6).
		if(moonPower > maxMoonPower){
			moonPower = 0;
			moonBar.ResetGage();
			dataSet.PlaySound("moonPowerCharged");
			AttackShake_magic(dataSet.sp * 3);
		}
	}

	public void AttackShake_magic(float power){
		ShakeScreen(0.3f, 0.5f);
		SendMagicDamageToTargetEnemy(targetNum, power, 1f, 1f, "moon");
	}

	//武器の属性 (氷・炎)
	public void AttackMagicEffect(string type){
		if(hpList[targetNum] != 0){
			SetBuf(targetNum, type);
		}
	}

	public void Spell(){
		ui.CreateWindow("panel_battleMagicWindow");
	}

	public void UseMagic(string num){
		int slot = int.Parse(num);
		if(dataSet.mp < dataSet.needMPforMagic[slot]){
			ui.ShowInfoText(13, true);
			return;
		}
		ui.CloseNowWindow();
		CloseCommandWindow();
		dataSet.mp -= dataSet.needMPforMagic[slot];
		SetPlayerBar();

		magicSlotNum = slot;
		// The magic ID is the part before '+' in the first comma field.
		string id = dataSet.magicSlot[slot].Split(',')[0].Split('+')[0];
		for(int i = 0; i < dataSet.magicStats.Count; i++){
			if(dataSet.magicStats[i].ID == id){
				nowMagic = dataSet.magicStats[i];
				break;
			}
		}
		SetTargetNum();
		if(nowMagic.prop == "recoverHP"){
			magicTarget = playerObj;
		}else{
			magicTarget = enemyObj[targetNum];
			// Range 1 hits every enemy in MagicHit and widens the camera.
			if(dataSet.magicTargetRange[slot] == 1){
				wideCameraMode = true;
			}
		}
		magicEffecting = true;
		CameraToNowTargetCharacter(magicTarget);
		PutMagicCircle(magicTarget, dataSet.magicSlot[slot]);
		Invoke("CastMagic", 2f);
	}

	void CastMagic(){
		Instantiate(Resources.Load("MagicPlan/magic_" + nowMagic.ID) as GameObject, magicTarget.transform.position, Quaternion.identity);
		Invoke("MagicHit", float.Parse(nowMagic.shakeTiming, CultureInfo.InvariantCulture));
	}

	void MagicHit(){
		float power = dataSet.magicPower[magicSlotNum];
		if(nowMagic.prop == "recoverHP"){
			dataSet.hp += power;
			if(dataSet.hp > dataSet.maxHp){
				dataSet.hp = dataSet.maxHp;
			}
			ShowGreenText(playerObj, "HP+" + power);
			SetPlayerBar();
		}else if(dataSet.magicTargetRange[magicSlotNum] == 1){
			for(int i = 0; i < enemyObj.Count; i++){
				SendMagicDamageToTargetEnemy(i, power, 1f, 1f, nowMagic.prop);
			}
		}else{
			SendMagicDamageToTargetEnemy(targetNum, power, 1f, 1f, nowMagic.prop);
		}
		ShakeScreen(float.Parse(nowMagic.shakePower, CultureInfo.InvariantCulture), float.Parse(nowMagic.shakeTime, CultureInfo.InvariantCulture));
		Invoke("EndMagic", 1.5f);
	}

	void EndMagic(){
		magicEffecting = false;
		wideCameraMode = false;
		EndTurn();
	}

	public void PutMagicCircle(GameObject target, string magicString){
		dataSet.PlaySound("magicCircle_1");
		GameObject magicPlan = Instantiate(Resources.Load("MagicPlan/magicPlan") as GameObject, target.transform.position, Quaternion.identity) as GameObject;
		magicPlan.name = "magicPlan";
		for(int i = 0; i < 3; i++){
			// magicString needs at least three comma fields. An empty field falls back to the
			// basic_i texture.
			string part = magicString.Split(',')[i].Split('+')[0];
			if(part == string.Empty){
				part = "basic_" + i;
			}
			magicPlan.transform.Find("plan_" + i).GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("MagicPlan/magicCircle_" + part) as Texture;
		}
		Destroy(magicPlan, 2f);
	}

	public void UseItem(){
		ui.CreateWindow("itemBoxPanel");
	}

	//ItemBoxPanelでアイテムを使った: アイテム情報とアイテム箱を閉じて、ターン終了
	public void ItemUsed(){
		ui.CloseNowWindow();
		ui.CloseNowWindow();
		CloseCommandWindow();
		Invoke("EndTurn", 1f);
	}

	//AGTで逃げる確率。逃げたらイベントは最後のステップへ (報酬なし)
	public void Escape(){
		CloseCommandWindow();
		float enemyAgt = 0;
		for(int i = 0; i < playerNum; i++){
			if(agtList[i] > enemyAgt){
				enemyAgt = agtList[i];
			}
		}
		// Chance is Luna's AGT over her AGT plus the fastest living enemy's. For example, 10
		// against 30 gives 25%.
		if(Random.Range(0f, agtList[playerNum] + enemyAgt) < agtList[playerNum]){
			escaped = true;
			eo.escaped = true;
			EventLoader eventLoader = eo.nowEventPoint.GetComponent<EventLoader>();
			eventLoader.eventStep = eventLoader.eventList.Length - 2;
			EndBattle();
		}else{
			Invoke("EndTurn", 0.5f);
		}
	}

	//-ダメージ------------------------------------------------------
	public void SendAttDamageToEnemy(int num, float power){
		if(hpList[num] == 0){
			return;
		}
		// For example, power 20, aDef 8 and thunder -0.4 give floor(20 - 4.8) = 15. At least 1
		// always lands.
		float damage = Mathf.Floor(power - aDefList[num] * (1f + bufDefList[num]));
		if(damage < 1){
			damage = 1;
		}
		DamageEnemy(num, damage);
	}

	public void SendMagicDamageToTargetEnemy(int num, float power, float multiplier, float defEffect, string magicType){
		if(hpList[num] == 0){
			return;
		}
		float damage = Mathf.Floor(power * multiplier - mDefList[num] * defEffect * (1f + bufDefList[num]));
		if(damage < 1){
			damage = 1;
		}
		recentMagicDamage = damage;
		DamageEnemy(num, damage);
		// Debuffs land only on survivors.
		if(hpList[num] != 0){
			SetBuf(num, magicType);
		}
	}

	void DamageEnemy(int num, float damage){
		hpList[num] -= damage;
		ShowText(enemyObj[num], damage.ToString(), Color.white);
		if(hpList[num] <= 0){
			hpList[num] = 0;
			// AGT -1 drops the enemy from the turn order. It must stay aligned with the other
			// per-enemy lists, so it is never removed.
			agtList[num] = -1;
			agtPanel.SetBar();
			if(enemyObj[num].GetComponent<Obj_basic>().dieSound){
				dataSet.PlaySound(enemyObj[num].GetComponent<Obj_basic>().dieSound);
			}
			enemyObj[num].SetActive(false);
		}
		SetEnemyHpBar(num);
	}

	//氷: AGT低下、雷: 防御低下、炎: 火傷が重なる (敵のターンにダメージ)
	void SetBuf(int num, string type){
		nowMagicType = type;
		if(type == "ice"){
			// Each hit is -20%, bottoming out at -60% after three hits. Fire stacks have no cap.
			bufAgtList[num] = Mathf.Max(bufAgtList[num] - 0.2f, -0.6f);
		}else if(type == "thunder"){
			bufDefList[num] = Mathf.Max(bufDefList[num] - 0.2f, -0.6f);
		}else if(type == "fire"){
			bufFireDamageList[num]++;
		}
		enemyObj[num].GetComponent<Warrior>().CheckBuf();
		SetEnemyAgt(num);
	}

	void SetEnemyAgt(int num){
		if(hpList[num] != 0){
			// For example, base 10 at -60% gives 4. It never drops below 1 while alive.
			agtList[num] = Mathf.Max(1, oriAgtList[num] * (1f + bufAgtList[num]));
			agtPanel.SetBar();
		}
	}

	//敵からルナへ
	public void GetAttackDamage(float power){
		if(!battleStart){
			return;
		}
		//ブラックジョーが守っている
		if(subPlayer && subPlayer.GetComponent<SubPlayer>().blackJoeHitReadyOk){
			enemyMagic = false;
			subPlayer.GetComponent<SubPlayer>().BlackJoeHit();
			return;
		}
		// Shield always counts. Armor counts only against physical hits. enemyMagic is cleared
		// after every hit, so each magic hit must set it again.
		float damage = power - shield;
		if(!enemyMagic){
			damage -= dataSet.def + dataSet.animalDef;
		}
		enemyMagic = false;
		damage = Mathf.Floor(damage);
		if(damage < 1){
			damage = 1;
		}
		dataSet.hp -= damage;
		if(dataSet.hp < 0){
			dataSet.hp = 0;
		}
		ShowText(playerObj, damage.ToString(), Color.red);
		SetPlayerBar();
		if(dataSet.hp == 0){
			Lose();
		}
	}

	public void SetEnemyHpBar(int num){
		hpBarList[num].GetComponent<Slider>().value = hpList[num] / maxHpList[num];
		hpBarList[num].transform.Find("Text").GetComponent<Text>().text = hpList[num] + " / " + maxHpList[num];
		hpBarList[num].SetActive(hpList[num] != 0);
	}

	public void SetPlayerBar(){
		ui.playUI.SetHpBar();
	}

	void ShowText(GameObject target, string s, Color color){
		ui.CreateInstantWindow("damageText");
		GameObject damageText = ui.instPanel;
		damageText.GetComponent<Text>().text = s;
		damageText.GetComponent<Text>().color = color;
		SetFollower(damageText, target);
		Destroy(damageText, 1.5f);
	}

	public void ShowGreenText(GameObject target, string s){
		ShowText(target, s, Color.green);
	}

	public void ShowBlueText(GameObject target, string s){
		ShowText(target, s, Color.blue);
	}

	public void SetTargettingCircle(GameObject target){
		targettingCircle.transform.position = target.transform.position;
	}

	public void SetTurnCirclePosition(){
		turnCircle.transform.position = NowTurnObj().transform.position;
	}

	//-敵のターン----------------------------------------------------
	void EnemyTurn(){
		int num = nowTurnNum;
		if(bufFireDamageList[num] > 0){
			// Burn before acting is 5% of max HP per stack, rounded up. For example, 120 HP and 2
			// stacks give 12. A burn kill ends the turn here.
			DamageEnemy(num, Mathf.Ceil(maxHpList[num] * 0.05f * bufFireDamageList[num]));
		}
		if(hpList[num] == 0){
			EndTurn();
			return;
		}
		enemyObj[num].GetComponent<Warrior>().CheckBufTime();
		SetEnemyAgt(num);

		SetTurnCirclePosition();
		cameraTraceForNowEnemy = true;
		if(enemyObj[num].GetComponent<EnemyBattle>()){
			enemyObj[num].GetComponent<EnemyBattle>().Act();
		}else{
			SetEnemyReadyToAttackDash();
		}
	}

	//普通の敵の攻撃: ルナへ走って一撃、元の位置へ
	public void SetEnemyReadyToAttackDash(){
		GameObject enemy = enemyObj[nowTurnNum];
		enemyIniPos = enemy.transform.position;
		NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
		agent.enabled = true;
		agent.stoppingDistance = 0;
		agent.speed = 6f;
		agent.SetDestination(playerObj.transform.position);
		AnimateEnemy(enemy, "run");
		SetTargettingCircle(playerObj);
		enemyAttackStep = 1;
	}

	void EnemyAttackHit(){
		GameObject enemy = enemyObj[nowTurnNum];
		string sound = enemy.GetComponent<Obj_basic>().attackSound;
		if(sound.Length == 0){
			sound = "punch_1";
		}
		dataSet.PlaySound(sound);
		string effect = enemy.GetComponent<Obj_basic>().attackEffect;
		if(effect.Length == 0){
			effect = "attackNormalEffect";
		}
		Instantiate(Resources.Load("Effect/" + effect) as GameObject, playerObj.transform.position, Quaternion.identity);
		ShakeScreen(0.3f, 0.5f);
		GetAttackDamage(attList[nowTurnNum]);
		// Lose has already ended the battle, so there is no run back.
		if(battleStart){
			Invoke("EnemyToIniPos", 0.8f);
		}
	}

	void EnemyToIniPos(){
		GameObject enemy = enemyObj[nowTurnNum];
		enemy.GetComponent<NavMeshAgent>().SetDestination(enemyIniPos);
		AnimateEnemy(enemy, "run");
		enemyAttackStep = 3;
	}

	void AnimateEnemy(GameObject enemy, string s){
		if(enemy.GetComponent<Animator>()){
			enemy.GetComponent<Animator>().CrossFade(s, 0.2f);
		}else{
			enemy.GetComponent<Animation>().CrossFade(s, 0.2f);
		}
	}

	void Update(){
		if(!battleStart){
			return;
		}
		//ルナの攻撃 (3はPlayer.EndTurnから)
		if(attackStep == 1){
			if(Vector3.Distance(playerObj.transform.position, attackDashTarget.transform.position) < StopDistance(attackDashTarget)){
				player.agent.SetDestination(playerObj.transform.position);
				player.Animate("attack_1", 0.1f);
				player.SetDamage(1 + dataSet.addedAttackTime);
				attackStep = 2;
			}
		}else if(attackStep == 3){
			player.Animate("run_1", 0.1f);
			player.agent.SetDestination(iniPos);
			attackStep = 4;
		}else if(attackStep == 4 && !player.agent.pathPending && player.agent.remainingDistance < 0.1f){
			attackStep = 0;
			TurnTo(playerObj, attackDashTarget.transform.position);
			player.Animate("idle", 0.1f);
			player.agent.speed = dataSet.SetWalkSpeed();
			cameraTraceToNowTarget = false;
			EndTurn();
		}

		//敵の攻撃
		if(enemyAttackStep == 1){
			GameObject enemy = enemyObj[nowTurnNum];
			if(Vector3.Distance(enemy.transform.position, playerObj.transform.position) < StopDistance(enemy)){
				enemy.GetComponent<NavMeshAgent>().SetDestination(enemy.transform.position);
				AnimateEnemy(enemy, "attack");
				Invoke("EnemyAttackHit", 0.5f);
				enemyAttackStep = 2;
			}
		}else if(enemyAttackStep == 3 && !enemyObj[nowTurnNum].GetComponent<NavMeshAgent>().pathPending && enemyObj[nowTurnNum].GetComponent<NavMeshAgent>().remainingDistance < 0.1f){
			GameObject enemy = enemyObj[nowTurnNum];
			enemyAttackStep = 0;
			TurnTo(enemy, playerObj.transform.position);
			AnimateEnemy(enemy, "idle");
			EndEnemyTurn();
		}

		//パット・ゲストの単独の行動が終わった (SubPlayer.EndTurnでturnActingがオフ)
		if(subTurn && !turnActing){
			subTurn = false;
			subPlayerActed = false;
			friendPlayerActed = false;
			EndTurn();
		}
	}

	//-カメラ--------------------------------------------------------
	public void CameraToNowTargetCharacter(GameObject target){
		cameraTarget = target;
		if(target){
			cameraLookPoint = target.transform.position;
		}else{
			cameraLookPoint = battleCenter;
		}
	}

	public void ShakeScreen(float power, float time){
		// The base is captured only when no shake is running, so overlapping shakes don't creep
		// the camera.
		if(shakeTime <= 0){
			shakeBasePos = cameraObj.transform.position;
		}
		shakePower = power;
		shakeTime = time;
	}

	void LateUpdate(){
		if(shakeTime > 0){
			shakeTime -= Time.deltaTime;
			if(eventShaking && cameraTargetObj){
				shakeBasePos = cameraTargetObj.transform.position + rCameraPositionWithPlayerObj;
			}
			cameraObj.transform.position = shakeBasePos;
			if(shakeTime > 0){
				cameraObj.transform.position += new Vector3(Random.Range(-shakePower, shakePower), Random.Range(-shakePower, shakePower), 0);
			}
		}else if(battleStart){
			if(cameraTraceToNowTarget && cameraTarget){
				cameraLookPoint = cameraTarget.transform.position;
			}
			if(cameraTraceForNowEnemy && nowTurnNum < playerNum){
				cameraLookPoint = enemyObj[nowTurnNum].transform.position;
			}
			Vector3 diff = cameraLookPoint + eo.rCameraPositionWithPlayerObj - cameraObj.transform.position;
			// Eases toward the target. At 60 fps this closes about 5% of the gap per frame.
			cameraObj.transform.position += diff * Mathf.Min(1f, Time.deltaTime * 3f);
			Camera camera = cameraObj.GetComponent<Camera>();
			if(absoluteWiding || (wideCameraMode && !noWideCameraMode)){
				// Widens 30° per second up to basicSight + 15. At the default, that is 25 to 40 in
				// 0.5 s.
				camera.fieldOfView = Mathf.Min(camera.fieldOfView + 30f * Time.deltaTime, basicSight + 15f);
			}
		}
	}

	//-戦闘終了------------------------------------------------------
	void CleanUp(){
		battleStart = false;
		// Drops pending NextTurn, EnemyAttackHit and magic steps so none of them run after the
		// battle.
		CancelInvoke();
		attackStep = 0;
		enemyAttackStep = 0;
		subTurn = false;
		magicEffecting = false;
		enemyMagic = false;
		cameraTraceForNowEnemy = false;
		cameraTraceToNowTarget = false;
		wideCameraMode = false;
		CloseCommandWindow();
		for(int i = 0; i < enemyObj.Count; i++){
			enemyObj[i].GetComponent<Warrior>().EndBattle();
			// The event's own enemy stays in the scene only if it is still alive. Spawned enemies
			// are always removed.
			if(enemyObj[i] != fieldEnemy || hpList[i] == 0){
				Destroy(enemyObj[i]);
			}
			Destroy(hpBarList[i]);
		}
		Destroy(agtPanel.gameObject);
		Destroy(moonBar.gameObject);
		Destroy(targettingCircle);
		Destroy(turnCircle);
		shield = 0;
		if(shieldObj){
			Destroy(shieldObj);
		}
		player.agent.speed = dataSet.SetWalkSpeed();
		cameraObj.GetComponent<Camera>().fieldOfView = basicSight;
	}

	//勝ち・逃げ: イベントの続きへ (EventOperator.EndBattle)
	public void EndBattle(){
		// Guards against a second call, since cleanup destroys the UI objects.
		if(!battleStart){
			return;
		}
		CleanUp();
		eo.EndBattle();
	}

	//負け: ホームの魔法と同じく家へ
	void Lose(){
		lose = true;
		// battleStart is now false, so any callbacks still arriving return early.
		CleanUp();
		Invoke("ToHome", 1f);
	}

	void ToHome(){
		ui.playUI.ToHome();
	}
}
