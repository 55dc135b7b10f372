using UnityEngine;
using System.Collections.Generic;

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

	public void SetUI(){}
	public void SetBattle(string[] eventData){}
	public void Attack(){}
	public void Spell(){}
	public void UseItem(){}
	public void Escape(){}
	public void UseMagic(string num){}
	public void ItemUsed(){}
	public void EndAttackAction(){}
	public void AttackShake(float multiplier){}
	public void AttackShake_magic(float power){}
	public void AttackMagicEffect(string type){}
	public void PutMagicCircle(GameObject target, string magicString){}
	public void SendAttDamageToEnemy(int num, float power){}
	public void SendMagicDamageToTargetEnemy(int num, float power, float multiplier, float defEffect, string magicType){}
	public void GetAttackDamage(float power){}
	public void SetEnemyHpBar(int num){}
	public void SetPlayerBar(){}
	public void SetTargettingCircle(GameObject target){}
	public void SetTurnCirclePosition(){}
	public void SetEnemyReadyToAttackDash(){}
	public void CameraToNowTargetCharacter(GameObject target){}
	public void ShakeScreen(float power, float time){}
	public void ShowGreenText(GameObject target, string s){}
	public void ShowBlueText(GameObject target, string s){}
	public void CheckPlayerAct(){}
	public void EndTurn(){}
	public void EndEnemyTurn(){}
	public void EndBattle(){}
	public int BattleCount(){ return 0; }
}
