// Things in the field: animals, signs and talk, gates, water, switches, the pressure plates, runners and the turtle,
// pets on the field. Each script sits on a scene object placed with its inspector fields, next to Luna.
using UnityEngine;
using Xunit;

public class ThingsTests
{
	// a scene object at a place, as the scene holds it; with a trigger box when size is given
	static GameObject Put(string name, Vector3 pos, float size = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.position = pos;
		// A size of zero or less leaves a bare marker, such as a warp target or hunt point, with
		// no collider. A positive size adds a cube of that edge centred on pos, so 1 gives a box
		// reaching half a unit each way.
		if (size > 0)
		{
			BoxCollider b = g.AddComponent<BoxCollider>();
			b.size = Vector3.one * size;
			// As a trigger, the box reports overlaps without blocking Luna's or an animal's
			// movement.
			b.isTrigger = true;
		}
		return g;
	}

	// a wolf playing its clips by T (Animator or Animation), with a Beast mouth, comes upon the animal of a hunt point
	// at (-6,0,-6); returns the animal
	static GameObject WolfMeetsTheAnimal<T>() where T : Component
	{
		// The wolf starts at z = -1, five units from where the hunt point's animal stands. The
		// first wait lets the animal appear before the wolf comes near.
		GameObject wolf = Put("wolf", new Vector3(-6, 0, -1));
		wolf.AddComponent<T>();
		// The mouth is parented to the wolf so it moves with it. Its Beast points back to the wolf
		// as master, and the callers read the attack from the wolf's T component.
		GameObject mouth = Put("mouth", wolf.transform.position, 1);
		mouth.transform.SetParent(wolf.transform);
		mouth.AddComponent<Beast>().master = wolf;
		Game.Wait(1.5f);
		// The spawned animal is named from its hunt point's coordinates: (-6,0,-6) gives
		// animal_-60-60, just as (8,0,3) gives animal_8030 elsewhere.
		GameObject animal = Game.Find("animal_-60-60");
		// At z = -5.5, the mouth's box reaches half a unit ahead to z = -6, the animal's place.
		// The one-second wait gives the bite time to happen.
		wolf.transform.position = new Vector3(-6, 0, -5.5f);
		Game.Wait(1f);
		return animal;
	}

	static GameObject Luna() { return Game.Find("playerObj"); }
	/// <summary>
	/// Warp jumps the agent straight to the point, while WalkTo only sets a destination that she
	/// walks to over the following waits. The facts walk her where her path must cross a trigger.
	/// </summary>
	static void PutLuna(float x, float z) { Luna().GetComponent<NavMeshAgent>().Warp(new Vector3(x, 0, z)); }
	static void WalkTo(float x, float z) { Luna().GetComponent<NavMeshAgent>().SetDestination(new Vector3(x, 0, z)); }
	/// <summary>
	/// Reads the small talk bubble that the NPC, the touch talk and the turtle all write into.
	/// </summary>
	static string Talk() { return Game.Text("miniTalkBox/Image/Text"); }

	[Fact]
	public void AnimalFleesGoesHomeAndIsCaughtForItsItem()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// The animal number and itemID choose what appears at (8,0,3) and what its catch gives.
		HuntEvent h = Put("huntPoint", new Vector3(8, 0, 3)).AddComponent<HuntEvent>();
		h.animalNum = "0";
		h.itemID = "rabitMeat2";
		Game.Wait(1.5f);
		GameObject animal = Game.Find("animal_8030");
		Assert.Equal("Animal", animal.tag);

		// Luna put two units west of the animal sets it running, and after a second it has gone
		// two units east to (10,0,3).
		PutLuna(6, 3);
		Game.Wait(0.2f);
		Assert.Equal("run", animal.GetComponent<Animator>().state);
		Game.Wait(1f);
		Assert.Equal(new Vector3(10, 0, 3), animal.transform.position);
		// At 8.5, Luna is 1.5 from the animal at 10, which pushes it on another two units to 12.
		PutLuna(8.5f, 3);
		Game.Wait(1.2f);
		Assert.Equal(new Vector3(12, 0, 3), animal.transform.position);
		// With Luna far off at x = 2, the animal walks back from 12 to its home at 8 within four
		// seconds.
		PutLuna(2, 3);
		Game.Wait(4f);
		Assert.Equal(new Vector3(8, 0, 3), animal.transform.position);

		// From half a unit off its home, the animal is caught rather than chased away. It plays
		// lose, its itemID joins myItemList, an item pop sprite shows and the Animal script is
		// disabled.
		PutLuna(7.5f, 3);
		Game.Wait(2f);
		Assert.Equal("lose", animal.GetComponent<Animator>().state);
		Assert.Contains("rabitMeat2", d.myItemList);
		Assert.NotNull(Game.Find("emotionSign/Image").GetComponent<itemMiniPopSprite>());
		Assert.False(animal.GetComponent<Animal>().enabled);
	}

	[Fact]
	public void SignStopsLunaNpcTalksOnceIn3sTouchTalkSaysItsLines()
	{
		Game.Reset();
		FieldScene.Enter();
		// The 1-unit sign trigger spans z 5.5 to 6.5 across her walk to z = 12. Touching it shows
		// info 62 and stops her before the far edge.
		Put("sign", new Vector3(2, 0, 6), 1).AddComponent<SignBoard>().infoID = 62;
		WalkTo(2, 12);
		Game.Wait(2f);
		Assert.Equal("산호가 없으면 바다에 들어갈 수 없다.", Game.Text("infoWindow/infoWindow_sub/infoText"));
		Assert.True(Luna().transform.position.z < 6.5f);

		// The NPC has no trigger of its own. Luna one unit south starts talk 4660 and turns it to
		// yaw 180, facing -z toward her.
		GameObject npc = Put("npc", new Vector3(5, 0, 5));
		npc.AddComponent<TalkWithNPC>().talkNum = "4660";
		Game.Wait(0.1f);
		PutLuna(5, 4);
		Game.Wait(0.1f);
		Assert.Equal("어서 오렴.", Talk());
		Assert.Equal(180f, npc.transform.eulerAngles.y, 1);
		// Removing the bubble, then leaving and returning within half a second, opens no new talk.
		// About three seconds later the NPC has turned back to yaw 0.
		Object.Destroy(GameObject.Find("miniTalkBox"));
		PutLuna(2, 3);
		Game.Wait(0.5f);
		PutLuna(5, 4);
		Game.Wait(0.5f);
		Assert.Null(GameObject.Find("miniTalkBox"));
		Game.Wait(2.5f);
		Assert.Equal(0f, npc.transform.eulerAngles.y, 1);

		// Each touch says the next entry of talkList. Only 4662 is listed in eventTalkNum, so only
		// the second touch places tuto1(Clone), at Luna's position.
		TouchMiniTalk book = Put("book", new Vector3(3, 0, 3)).AddComponent<TouchMiniTalk>();
		book.talkList = new[] { "4661", "4662" };
		book.eventTalkNum = new[] { "4662" };
		book.eventPref = new[] { "tuto1" };
		Game.Wait(0.1f);
		// The script tags its object TouchEvent by the first frame, and a touch is simulated by
		// sending DoMiniTalkEvent.
		Assert.Equal("TouchEvent", book.tag);
		book.SendMessage("DoMiniTalkEvent");
		Engine.Step(0.05f);
		Assert.Equal("낡은 책이다.", Talk());
		Assert.Null(GameObject.Find("tuto1(Clone)"));
		Game.Wait(2f);
		book.SendMessage("DoMiniTalkEvent");
		Engine.Step(0.05f);
		Assert.Equal("무언가 적혀 있다.", Talk());
		Assert.Equal(Luna().transform.position, Game.Find("tuto1(Clone)").transform.position);
		Game.Wait(2f);
		// After both lines, a third touch opens no bubble, so the list does not wrap back to its
		// first entry.
		Object.Destroy(GameObject.Find("miniTalkBox"));
		book.SendMessage("DoMiniTalkEvent");
		Engine.Step(0.05f);
		Assert.Null(GameObject.Find("miniTalkBox"));
	}

	[Fact]
	public void GateLoadsItsMapAtItsWarpPointAndInstantWarpMovesLuna()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		Put("warpTarget", new Vector3(-10, 0, -10));
		// Standing on the warp trigger moves Luna to the bare warpTarget marker within a single
		// 0.05 s step.
		Put("warp", new Vector3(4, 0, 3), 1).AddComponent<InstantWarp>().target = GameObject.Find("warpTarget");
		Game.Wait(0.1f);
		PutLuna(4, 3);
		Engine.Step(0.05f);
		Assert.Equal(new Vector3(-10, 0, -10), Luna().transform.position);

		// By the next frame, MapGate has added a child named enterSign_ plus MapName.
		MapGate gate = Put("gate", new Vector3(-10, 0, -7), 1).AddComponent<MapGate>();
		gate.MapName = "Field_lalaque";
		gate.warpPoint = "fromVillage";
		Game.Wait(0.1f);
		Assert.NotNull(gate.transform.Find("enterSign_Field_lalaque"));
		// The times are read before the walk so the crossing can be shown to add 15 to worldTime
		// and 5 to historyTime.
		float world = d.worldTime; int history = d.historyTime;
		WalkTo(-10, -5);
		Game.Wait(1.5f);
		Assert.Equal("Field_lalaque", Application.loadedLevelName);
		Assert.Equal(world + 15, d.worldTime);
		Assert.Equal(history + 5, d.historyTime);
		Assert.Equal("fromVillage", d.iniStartPos);
		// The loaded map is rebuilt and the point named by iniStartPos is added. Within half a
		// second, Luna stands on it at (30,0,30).
		FieldScene.Build();
		Put("fromVillage", new Vector3(30, 0, 30));
		Game.Wait(0.5f);
		Assert.Equal(new Vector3(30, 0, 30), Luna().transform.position);
	}

	[Fact]
	public void LunaSwimsInTheSeaSlowlyOrFastRidingAndWalksAgainOutside()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// The 2-unit sea spans x 5 to 7 and z 2 to 4, so Luna at (6,3) is inside and at (2,3) is
		// outside. Swimming sets her agent speed to 1.
		GameObject sea = Put("seaArea", new Vector3(6, 1.5f, 3), 2);
		sea.AddComponent<SeaArea>();
		Game.Wait(0.1f);
		NavMeshAgent agent = Luna().GetComponent<NavMeshAgent>();
		PutLuna(6, 3);
		Game.Wait(0.1f);
		Assert.True(d.swimmingMode);
		Assert.Equal(1f, agent.speed);
		// a sea animal swimming out of the sea leaves Luna swimming
		GameObject fish = Put("fish", new Vector3(6.5f, 1.5f, 3), 0.5f);
		fish.tag = "SeaAnimal";
		fish.AddComponent<NavMeshAgent>();
		Game.Wait(0.1f);
		// At z = 10 the fish is out of the trigger. It has been slowed to 0.5, and its leaving
		// does not reset Luna's swimmingMode or speed.
		fish.transform.position = new Vector3(6.5f, 1.5f, 10);
		Game.Wait(0.1f);
		Assert.Equal(0.5f, fish.GetComponent<NavMeshAgent>().speed);
		Assert.True(d.swimmingMode);
		Assert.Equal(1f, agent.speed);
		PutLuna(2, 3);
		Game.Wait(0.1f);
		Assert.False(d.swimmingMode);
		Assert.Equal(d.walkSpeed, agent.speed);

		// Riding is set before she re-enters, so the sea gives the riding swim speed of 4 instead
		// of 1.
		d.ridingMode = true;
		PutLuna(6, 3);
		Game.Wait(0.1f);
		Assert.True(d.swimmingMode);
		Assert.Equal(4f, agent.speed);
	}

	[Fact]
	public void SwitchesTurnOnAndOffAndDestroyEventsRemoveTheirObjects()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// Switch 22 starts on so the touch can be seen to turn it off. Switch 21 sits in both
		// lists and ends off, so the off list wins over the on list.
		d.switchList[22] = true;
		ColliderSwitch cs = Put("switchArea", new Vector3(4, 0, 3), 1).AddComponent<ColliderSwitch>();
		cs.OnSwitchsIfTouch = new[] { 20, 21 };
		cs.OffSwitchsIfTouch = new[] { 21, 22 };
		Game.Wait(0.1f);
		WalkTo(6, 3);
		Game.Wait(1f);
		Assert.True(d.switchList[20]);
		Assert.False(d.switchList[21]);
		Assert.False(d.switchList[22]);

		d.myItemList.Add("rabitMeat2");
		d.animalList.Add("grayWolf");
		d.switchList[224] = true;
		// Each DestroyEvent checks one condition against the state built so far: item held, switch
		// 20 on, switch 21 off, grayWolf owned, onlyNight, destroyAfterEnding, switches 20 and 21
		// both on, and whiteCat owned.
		DestroyEvent[] e = new DestroyEvent[8];
		for (int i = 0; i < e.Length; i++) e[i] = Put("obj" + i, Vector3.zero).AddComponent<DestroyEvent>();
		e[0].destroyItem = "rabitMeat2";
		e[1].destroySingleSwitchIfOn = 20;
		e[2].destroySingleSwitchIfOff = 21;
		e[3].destroyPat = "grayWolf";
		e[4].onlyNight = true;
		e[5].destroyAfterEnding = true;
		e[6].destroySwitchsIfAllOn = new[] { 20, 21 };
		e[7].destroyPat = "whiteCat";
		Game.Wait(0.2f);
		// The first six objects are gone within 0.2 s. obj6 remains because switch 21 is off, and
		// obj7 because whiteCat is not in animalList.
		for (int i = 0; i < 6; i++) Assert.Null(GameObject.Find("obj" + i));
		Assert.NotNull(GameObject.Find("obj6"));
		Assert.NotNull(GameObject.Find("obj7"));
	}

	// the two plates and the door, as the scene holds them
	static void Plates()
	{
		// The door starts at (0,0,10), and its y shows how far the plates have lowered it.
		Put("doorObj", new Vector3(0, 0, 10));
		for (int i = 0; i < 2; i++)
		{
			// Plate i sits at x = 6 + 4i, which puts plate 0 at (6,0,3) and plate 1 at (10,0,3).
			// Each is a 1-unit trigger whose child is handed to TrickButton as its button.
			GameObject plate = Put("switchObj_" + i, new Vector3(6 + 4 * i, 0, 3), 1);
			GameObject button = Put("button", plate.transform.position);
			button.transform.SetParent(plate.transform);
			plate.AddComponent<TrickButton>().button = button;
		}
	}

	[Fact]
	public void PressurePlatesLowerTheDoorByOneOrThreeAndRaiseItAgain()
	{
		Game.Reset();
		// Setting nowAnimalName before entry makes the grayWolf-pat pet present in the village.
		FieldScene.Enter("Village_babellia", d => d.nowAnimalName = "grayWolf-pat");
		Plates();
		GameObject pet = Game.Find("grayWolf-pat");
		// At z = 8 the pet is off both plates, so only Luna presses plate 0.
		pet.transform.position = new Vector3(10, 0, 8);
		Game.Wait(0.1f);
		PutLuna(6, 3);
		// After 2 s on the plate the door has not moved. By 3.5 s it is one unit lower, and the
		// info text follows a second later.
		Game.Wait(2f);
		Assert.Equal(new Vector3(0, 0, 10), Game.Find("doorObj").transform.position);
		Game.Wait(1.5f);
		Assert.Equal(new Vector3(0, -1, 10), Game.Find("doorObj").transform.position);
		Game.Wait(1f);
		Assert.Equal("어디선가 돌문이 움직였다.", Game.Text("panel_infoTextWindow/panel_infoTextWindow_sub/Text").Trim());

		// With the pet on plate 1 as well, both plates are pressed and the door goes down to -3.
		// Taking the pet off raises it back to -1 within half a second.
		pet.transform.position = new Vector3(10, 0, 3);
		Game.Wait(4f);
		Assert.Equal(new Vector3(0, -3, 10), Game.Find("doorObj").transform.position);
		pet.transform.position = new Vector3(10, 0, 8);
		Game.Wait(0.5f);
		Assert.Equal(new Vector3(0, -1, 10), Game.Find("doorObj").transform.position);
	}

	[Fact]
	public void RunnerReachesItsGoalAndTheOldTurtleKnowsThePet()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		d.nowAnimalName = "grayWolf";
		// turtlePoint is the runner's goal and oldPoint is where the turtle walks. The turtle
		// starts two units past the goal.
		Put("turtlePoint", new Vector3(12, 0, 3));
		Put("oldPoint", new Vector3(8, 0, 8));
		GameObject turtle = Put("oldTurtle", new Vector3(14, 0, 3));
		turtle.AddComponent<Animation>();
		turtle.AddComponent<OldTurtle>();
		GameObject wolf = Put("grayWolf", new Vector3(3, 0, 3));
		wolf.AddComponent<NavMeshAgent>();
		wolf.AddComponent<Animator>();
		RunToGoal run = wolf.AddComponent<RunToGoal>();
		run.goalName = "turtlePoint";
		run.speed = 4;
		run.startAnimation = "run";
		run.endAnimation = "idle";
		// With switchOnOff true, reaching the goal turns switch 209 on. Switch 210 comes from the
		// turtle's CheckPat, which gets grayWolf, matching nowAnimalName.
		run.endSwitch = 209;
		run.switchOnOff = true;
		run.endEventTargetObjName = "oldTurtle";
		run.endFunction = "CheckPat";
		run.endFunctionValue = "grayWolf";
		Game.Wait(0.1f);
		// At speed 4, the nine units from x 3 to 12 take about 2.25 s. That is why the wolf is
		// running at 1 s and idle at the goal by 2.5 s.
		wolf.SendMessage("StartRun");
		Game.Wait(1f);
		Assert.Equal("run", wolf.GetComponent<Animator>().state);
		Game.Wait(1.5f);
		Assert.Equal(new Vector3(12, 0, 3), wolf.transform.position);
		Assert.Equal("idle", wolf.GetComponent<Animator>().state);
		Assert.True(d.switchList[209]);
		Assert.True(d.switchList[210]);
		Assert.Equal(new Vector3(8, 0, 8), turtle.transform.position);

		// After 3.2 s more the turtle speaks. After another 3 s it stands within 3.5 units of Luna
		// playing attack.
		Game.Wait(3.2f);
		Assert.Equal("오, 그 아이는...", Talk());
		Game.Wait(3f);
		Assert.True(Vector3.Distance(turtle.transform.position, Luna().transform.position) <= 3.5f);
		Assert.Equal("attack", turtle.GetComponent<Animation>().clipName);
	}

	[Fact]
	public void OwnedPetsStandOnTheFieldAndSummoningTakesOneAway()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// Of the four owned animals, blackJoe and the current pet whiteCat-pat are not placed. The
		// other two stand on different points.
		d.animalList.AddRange(new[] { "yellowCat-pat", "whiteCat-pat", "blackJoe", "grayWolf-pat" });
		d.nowAnimalName = "whiteCat-pat";
		GameObject center = Put("animalPointCenter", Vector3.zero);
		SetAnimalOnField f = center.AddComponent<SetAnimalOnField>();
		// This gives three points at x = -5 with z 0, 2 and 4.
		for (int i = 0; i < 3; i++) f.pointList.Add(Put("animalPoint_" + i, new Vector3(-5, 0, 2 * i)));
		Game.Wait(0.3f);
		Assert.NotNull(GameObject.Find("yellowCat-pat"));
		Assert.NotNull(GameObject.Find("grayWolf-pat"));
		Assert.Null(GameObject.Find("whiteCat-pat"));
		Assert.Null(GameObject.Find("blackJoe"));
		Assert.NotEqual(Game.Find("yellowCat-pat").transform.position, Game.Find("grayWolf-pat").transform.position);

		// SummonPat takes yellowCat-pat off the field, and AddPat puts whiteCat-pat, with an
		// agent, on a free point at x = -5. Both take effect within one step.
		center.SendMessage("SummonPat", "yellowCat-pat");
		center.SendMessage("AddPat", "whiteCat-pat");
		Engine.Step(0.05f);
		Assert.Null(GameObject.Find("yellowCat-pat"));
		Vector3 p = Game.Find("whiteCat-pat").transform.position;
		Assert.NotEqual(Game.Find("grayWolf-pat").transform.position, p);
		Assert.Equal(-5f, p.x);
		Assert.NotNull(Game.Find("whiteCat-pat").GetComponent<NavMeshAgent>());
	}

	// faults: an eaten animal gives nothing; a beginner's catch with the tutorial's items places the tutorial
	[Fact]
	public void BeastEatsAnAnimalForNothingAndABeginnersCatchPlacesTheTutorial()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		d.myItemList.Add("RuaLeaf+2");
		// The two hunt points give two rabbits: animal_8030 for Luna and animal_-60-60 for the
		// wolf.
		foreach (Vector3 p in new[] { new Vector3(8, 0, 3), new Vector3(-6, 0, -6) })
		{
			HuntEvent h = Put("huntPoint", p).AddComponent<HuntEvent>();
			h.animalNum = "0";
			h.itemID = "rabitMeat";
		}
		// The bite plays attack and the animal loses, yet no rabitMeat is counted and no tutorial
		// is placed.
		GameObject eaten = WolfMeetsTheAnimal<Animator>();
		Assert.Equal("attack", Game.Find("wolf").GetComponent<Animator>().state);
		Assert.Equal("lose", eaten.GetComponent<Animator>().state);
		Assert.Equal(0, d.CountItem("rabitMeat"));
		Assert.Null(GameObject.Find("tuto1(Clone)"));

		// Luna's own catch from half a unit off adds one rabitMeat and places tuto1(Clone) on her.
		PutLuna(7.5f, 3);
		Game.Wait(2f);
		Assert.Equal(1, d.CountItem("rabitMeat"));
		Assert.Equal(Luna().transform.position, Game.Find("tuto1(Clone)").transform.position);
	}

	// a beast whose master plays its clips by Animation bites with it
	[Fact]
	public void BeastBitesWithItsMastersAnimation()
	{
		Game.Reset();
		FieldScene.Enter();
		// Only the wolf's hunt point exists here. The eaten animal still reports lose through its
		// Animator.
		HuntEvent h = Put("huntPoint", new Vector3(-6, 0, -6)).AddComponent<HuntEvent>();
		h.animalNum = "0";
		h.itemID = "rabitMeat";
		GameObject eaten = WolfMeetsTheAnimal<Animation>();
		Assert.Equal("attack", Game.Find("wolf").GetComponent<Animation>().clipName);
		Assert.Equal("lose", eaten.GetComponent<Animator>().state);
	}

	// faults: the wrong pet leaves the turtle be; the pet sent away before it turns round makes it cross
	[Fact]
	public void OldTurtleIgnoresTheWrongPetAndIsCrossWhenThePetLeaves()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// With yellowCat as the current pet, CheckPat with grayWolf changes nothing for 3.5 s:
		// switch 210 stays off and the turtle does not move.
		d.nowAnimalName = "yellowCat";
		Put("oldPoint", new Vector3(8, 0, 8));
		GameObject turtle = Put("oldTurtle", new Vector3(14, 0, 3));
		turtle.AddComponent<Animation>();
		turtle.AddComponent<OldTurtle>();
		Game.Wait(0.1f);
		turtle.SendMessage("CheckPat", "grayWolf");
		Game.Wait(3.5f);
		Assert.False(d.switchList[210]);
		Assert.Equal(new Vector3(14, 0, 3), turtle.transform.position);

		// The right pet is set only for the call and is then cleared. Switch 210 still turns on,
		// but the turtle shows Irritation and stays idle, and a second later it has walked to
		// oldPoint all the same.
		d.nowAnimalName = "grayWolf";
		turtle.SendMessage("CheckPat", "grayWolf");
		d.nowAnimalName = "none";
		Game.Wait(3.1f);
		Assert.True(d.switchList[210]);
		Assert.Equal("Irritation", Game.Find("emotionSign/Image").GetComponent<EmotionSprite>().basicName);
		Assert.Equal("idle", turtle.GetComponent<Animation>().clipName);
		Game.Wait(1f);
		Assert.Equal(new Vector3(8, 0, 8), turtle.transform.position);
	}

	// faults: solved plates (switch 87) stay still; a gate and a sign let Luna be while an event runs
	[Fact]
	public void SolvedPlatesAndGatesAndSignsDuringAnEventDoNothing()
	{
		Game.Reset();
		DataSet d = FieldScene.Enter().GetComponent<DataSet>();
		// Switch 87 set before the plates are created leaves TrickButton disabled, so 4.5 s on
		// plate 0 moves nothing.
		d.switchList[87] = true;
		Plates();
		MapGate gate = Put("gate", new Vector3(2, 0, 6), 1).AddComponent<MapGate>();
		gate.MapName = "Field_lalaque";
		Put("sign", new Vector3(2, 0, 8), 1).AddComponent<SignBoard>().infoID = 62;
		Game.Wait(0.1f);
		PutLuna(6, 3);
		Game.Wait(4.5f);
		Assert.Equal(new Vector3(0, 0, 10), Game.Find("doorObj").transform.position);
		Assert.False(Game.Find("switchObj_0").GetComponent<TrickButton>().enabled);

		// While eventOperating is set on the EventOperator, the gate loads no map and the sign
		// opens no info window.
		GameObject.Find("SystemManager").GetComponent<EventOperator>().eventOperating = true;
		PutLuna(2, 6);
		Game.Wait(0.2f);
		PutLuna(2, 8);
		Game.Wait(1f);
		Assert.Equal("Village_babellia", Application.loadedLevelName);
		Assert.Null(GameObject.Find("infoWindow"));
	}
}
