/*
 * Fills a three-slot magic selection window from the shared DataSet and turns a chosen slot into
 * its effect. Start reads each slot string, fills the slot text and circle images, hides empty
 * slots and points the buttons at this object. UseMagic branches: during battle it passes the slot
 * to BattleSystem, otherwise it heals at once after MP and HP checks. PutMagicPlan starts a timed
 * Invoke chain: MagicEffect 1s later, OpenPanel 1.5s after that, then YesClose 0.5s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSelectionBattleWindow : MonoBehaviour
{
		private DataSet dataSet;
		private BattleSystem battleSystem;
		private UIOperator ui;
		private EventOperator eo;
		private int slotNum;
		private bool setting;

		private void Start ()
		{
				// All four collaborators come from one scene object named SystemManager, so Start
				// throws if it is missing.
				GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
				dataSet = systemManager.GetComponent<DataSet> ();
				ui = systemManager.GetComponent<UIOperator> ();
				battleSystem = systemManager.GetComponent<BattleSystem> ();
				eo = systemManager.GetComponent<EventOperator> ();

				string NowWindowSub = gameObject.name + "_sub/";
				for (int i = 0; i < 3; i++) { //魔法枠3つ
						string magicName = string.Empty;
						for (int j = 0; j < dataSet.magicStats.Count; j++) {
								// The id is the text before the first '+' in the slot's first
								// comma field, e.g. "A+2,B," gives "A"; if no entry matches, the
								// name stays empty.
								if (dataSet.magicNameStats [j].id == dataSet.magicSlot [i].Split (',') [0].Split ('+') [0]) {
										magicName = dataSet.magicNameStats [j].name;
										break;
								}
						}
						string targetSide = string.Empty;
						// The power label is info text 4 unless the property is 4; a property
						// outside 0–4 leaves the target side empty.
						string powerText = GetInfoText (4);
						switch (dataSet.magicProp [i]) {
						case 0: //補助
								targetSide = ui.GetInfoText (8);
								break;
						case 1: //攻撃
								targetSide = ui.GetInfoText (7);
								break;
						case 2: //回復
								targetSide = ui.GetInfoText (9);
								break;
						case 3: //状態異常+補助
								targetSide += ui.GetInfoText (132);
								break;
						case 4: //反射
								targetSide = ui.GetInfoText (129);

								powerText = GetInfoText (458);
								break;
						}
						// The slot text has four lines: name, target side, power value and MP
						// cost.
						transform.Find (NowWindowSub + "text_slot_" + i).GetComponent<Text> ().text = magicName + "\n" + GetInfoText (5) + ":" + targetSide + "\n" + powerText + ":" + dataSet.magicPower [i] + "\n" + GetInfoText (6) + ":" + dataSet.needMPforMagic [i];
				}

				transform.Find (NowWindowSub + "button_magicSlot_0").GetComponent<ButtonBasic> ().targetObj = gameObject;
				transform.Find (NowWindowSub + "button_magicSlot_1").GetComponent<ButtonBasic> ().targetObj = gameObject;
				transform.Find (NowWindowSub + "button_magicSlot_2").GetComponent<ButtonBasic> ().targetObj = gameObject;
				transform.Find (NowWindowSub + "button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;

				for (int i = 0; i < 3; i++) {//設定3つ分
						for (int j = 0; j < 3; j++) { //効果3つ分
								// Each slot string needs at least three comma fields, or indexing
								// by j throws.
								string effectNum = dataSet.magicSlot [i].Split (',') [j].Split ('+') [0];
								if (effectNum == string.Empty) {
										effectNum = "basic_1";
										// An empty first field marks the slot as unused, so its
										// box and text are removed while its button images still
										// get the basic_1 circle.
										if (j == 0) {
												Destroy (transform.Find (NowWindowSub + "box_" + i).gameObject);
												Destroy (transform.Find (NowWindowSub + "text_slot_" + i).gameObject);
										}
							
								}
								transform.Find (NowWindowSub + "button_magicSlot_" + i + "/Image_" + j).GetComponent<Image> ().sprite = Resources.Load ("MagicPlan/magicCircle_" + effectNum, typeof(Sprite)) as Sprite;

						}

				}

				// setting turns true 0.2s after Start.
				Invoke ("SettingOK", 0.2f);
		}

		private void ShowInfoWindow ()
		{
				ui.ShowInfoWindow (126);
		}

		private void PutMagicPlan (GameObject targetObj)
		{
 						dataSet.PlaySound ("magicCircle_1");
				GameObject magicPlan = Instantiate (Resources.Load ("MagicPlan/magicPlan") as GameObject, targetObj.transform.position, Quaternion.identity) as GameObject;
				magicPlan.name = "magicPlan";
				for (int i = 0; i < 3; i++) { //設定3つ分
						// Empty fields fall back by position to basic_0, basic_1 or basic_2.
						string effectNum = dataSet.magicSlot [slotNum].Split (',') [i].Split ('+') [0];
						if (effectNum == string.Empty) {
								effectNum = "basic_" + i;
						}
						// Reading .material gives this renderer its own material instance, so
						// other magicPlan copies keep their textures.
						magicPlan.transform.Find ("plan_" + i).GetComponent<MeshRenderer> ().material.mainTexture = Resources.Load ("MagicPlan/magicCircle_" + effectNum) as Texture;
								
				}
				Invoke ("MagicEffect", 1);
				
		}

		private void MagicEffect ()
		{
				// This uses the same clamp as UseMagic: HP 90, max 100 and power 30 give 100,
				// though the popup still shows HP+30.
				dataSet.mp -= dataSet.needMPforMagic [slotNum];
				dataSet.hp += dataSet.magicPower [slotNum];
				if (dataSet.hp > dataSet.maxHp) {
						dataSet.hp = dataSet.maxHp;
				}
				battleSystem.ShowGreenText (dataSet.playerObj, "HP+" + dataSet.magicPower [slotNum]);
			
				string magicNum = dataSet.magicSlot [slotNum].Split (',') [0].Split ('+') [0];
				// The effect prefab is chosen by the slot's id and spawned half a unit above the
				// player.
				GameObject magicObj = Instantiate (Resources.Load ("MagicPlan/magic_" + magicNum) as GameObject, dataSet.playerObj.transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
				magicObj.name = "magicObj";
				
				Invoke ("OpenPanel", 1.5f);
		}

		private void OpenPanel ()
		{
				// This replays the open animation on the _sub panel, and YesClose is invoked by
				// name 0.5s later.
				transform.Find (gameObject.name + "_sub").GetComponent<Animator> ().Play ("panel_normalOpen");
				Invoke ("YesClose", 0.5f); 
		}

		private void CloseWindow ()
		{
				Destroy (transform.Find (gameObject.name + "_sub/button_close").gameObject);
				ui.CloseNowWindow ();
		}

		/// <summary>
		/// num is the slot index as text and must parse as an integer, or int.Parse throws.
		/// </summary>
		private void UseMagic (string num)
		{
				if (battleSystem.battleStart == true) { //戦闘中は戦闘中専用の処理
						// In battle only an empty first field is rejected here before the slot
						// goes to BattleSystem.UseMagic.
						if (dataSet.magicSlot [int.Parse (num)].Split (',') [0].Length == 0) {
								ui.ShowInfoText (110, true);
								return;
						}
						battleSystem.UseMagic (num);
						return;
				}
				slotNum = int.Parse (num);
				if (dataSet.magicSlot [slotNum].Contains ("r") == false) {//反射無し
						ui.ShowInfoText (64, true);
				} else {
						if (dataSet.mp < dataSet.needMPforMagic [slotNum]) {////mp不足
								ui.ShowInfoText (13, true);
						} else {
								// At or above max HP it shows message 115 and spends no MP.
								if (dataSet.hp >= dataSet.maxHp) {
										ui.ShowInfoText (115, true);
								} else {
										dataSet.mp -= dataSet.needMPforMagic [slotNum];
										eo.eventOperating = true;
										dataSet.PlaySound ("magicCircle_1");
										dataSet.hp += dataSet.magicPower [slotNum];
										if (dataSet.hp > dataSet.maxHp) {
												dataSet.hp = dataSet.maxHp;
										}
										ui.playUI.SetHpBar ();
										// The info window gets the power value to put in place of
										// "#power".
										ui.ShowInstantInfoWindow (113, "#power", dataSet.magicPower [slotNum].ToString());
								}

						}
				}
			
		}

		private void SettingOK ()
		{
				setting = true;
		}

		private string GetInfoText (int num)
		{
				return ui.GetInfoText (num);
		}
}
