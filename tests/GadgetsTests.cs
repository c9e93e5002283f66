/*
 * Checks pickups, hazards and gadget effects in a race by setting the wheel on chosen points of
 * the level's lanes. Race from Play starts the run and returns the wheel. Place sets the wheel
 * still at a point, Drive places it and holds the pad at 460,200 until the wheel passes a
 * distance, and Travel adds run distance so that distance-dependent spawns change. Active gathers
 * the components of objects active in the hierarchy. Assertions read HUD texts through Text and
 * Shown, and Play's Until reports whether a condition held within the given game seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
using GadgetTypes = Gadgets.GadgetTypes;

// Level01's gadget lane (x -6) holds a battery at 100 and 200, then health, shield, invisibility, portal A, portal M,
// lasers and jetpack every 100 m; the hazard lane (x 6) mines at 100 to 140, health at 200, pipes, a push shooter at
// 400, glass at 460, a barrier at 520, cones at 600, what shows the eggs at 700, then a slow-down shooter over the lane
// at 880 and a charging one at 940.
public class GadgetsTests
{
	const float GadgetLane = GameScene.GadgetLane, HazardLane = GameScene.HazardLane;

	[Fact]
	public void APointSpawnsItsGadgetDrivingIntoItCollectsItTheListShowsItAndATeleportClearsWhatIsOut()
	{
		Race();
		GadgetsControl[] pickups = Active<GadgetsControl>();
		// Twelve pickups are active when the run starts.
		Assert.Equal(12, pickups.Length);
		// The pickup on the extra lane at 150 m carries a gadget model as the only child of its
		// gadgetPoint. The gadget may be any type except health or battery.
		GadgetsControl anyOther = pickups.Single(g => g.transform.position.x == GameScene.ExtraLane && g.transform.position.z == 150f);
		GadgetGM model = anyOther.gadgetPoint.transform.Cast<Transform>().Single().GetComponent<GadgetGM>();
		Assert.DoesNotContain(model.type, new[] { GadgetTypes.Health, GadgetTypes.Battery });
		// All eight slots are free at the start.
		Assert.Equal("8", Text("FreeSlots"));

		// Crossing the battery at 100 m stores it: 8 free slots drop to 7, slot 1 shows its icon,
		// and the pickup leaves the active set (12 to 11).
		Drive(GadgetLane, 90f, 105f);
		Assert.Equal("7", Text("FreeSlots"));
		Image icon = Play.Find("GadgetIcon1").GetComponent<Image>();
		Assert.Equal("BatteryIcon", icon.overrideSprite.name);
		Assert.NotNull(Play.Find("GadgetSlot1"));
		Assert.NotNull(Play.Find("GotGadget(Clone)"));
		Assert.Equal(11, Active<GadgetsControl>().Length);

		// Along the lane the slots fill up: the jetpack does not fit beside the lasers and the manual portal.
		Hold(460, 200);
		// Past 905 m the wheel has crossed the jetpack point at 900.
		Assert.True(Until(() => Play.Wheel().transform.position.z > 905f, 30));
		Assert.Equal("0", Text("FreeSlots"));
		Assert.True(Until(() => Text("NotificationText") == "No Slots available for the gadget!", 15));

		// Into the portal: the new track's points are all that is out.
		TracksController tracks = Play.Find("GameController").GetComponent<TracksController>();
		string track = tracks.trackNameEnabled;
		// A new enabled track name marks the teleport.
		Assert.True(Until(() => tracks.trackNameEnabled != track, 10));
		Release();
		Play.Wait(0.5f);
		Assert.Equal(12, Active<GadgetsControl>().Length);
		// Counting every object, active or not, gives the same 12, so the old track's pickups were
		// neither left behind inactive nor duplicated.
		Assert.Equal(12, Engine.objects.Count(o => o.GetComponent<GadgetsControl>() != null));
	}

	[Fact]
	public void ABatteryIsStoredChargesAtOnceWhenOneIsStoredAndTheStoredOneRechargesAnEmptyBattery()
	{
		BatteryControl battery = Race().GetComponent<BatteryControl>();
		Drive(GadgetLane, 90f, 105f);
		Assert.Equal("7", Text("FreeSlots"));
		// From 100 the battery falls to 40 before the second battery pickup.
		battery.Discharge(60f);
		Drive(GadgetLane, 190f, 205f);
		// A battery is already stored, so the second one is spent on the spot and the free slots
		// stay at 7.
		Assert.True(battery.Level > 99f);
		Assert.True(Until(() => Text("NotificationText") == "Battery fully recharged", 1));
		Assert.Equal("7", Text("FreeSlots"));

		// Emptying the battery spends the stored one within 0.1 s, bringing the level back to 100
		// and freeing its slot (7 to 8).
		battery.Discharge(100f);
		Play.Wait(0.1f);
		Assert.Equal(100f, battery.Level);
		Assert.Equal("8", Text("FreeSlots"));
		Assert.Null(Play.Find("GadgetIcon1"));
	}

	[Fact]
	public void HealthRepairsTheDamagesOrTellsThereIsNoneToFix()
	{
		HealthControl health = Race().GetComponent<HealthControl>();
		// Across the mines at 100–140 m on the hazard lane.
		Drive(HazardLane, 110f, 160f);
		Assert.True(health.Level < 100f);
		// The health pickup at 200 m on the hazard lane restores 100.
		Drive(HazardLane, 190f, 205f);
		Assert.Equal(100f, health.Level);
		Assert.True(Until(() => Text("NotificationText") == "Damages are fixed!", 1));

		// The gadget lane's health at 300 m finds nothing to fix and only gives notice.
		Drive(GadgetLane, 290f, 305f);
		Assert.True(Until(() => Text("NotificationText") == "No damages to fix.", 6));
	}

	[Fact]
	public void AShieldTakesFiveHitsShowingItsEffectThenTheWheelIsHitAgain()
	{
		Wheel wheel = Race();
		HealthControl health = wheel.GetComponent<HealthControl>();
		// The shield sits at 400 m on the gadget lane.
		Drive(GadgetLane, 390f, 405f);
		Assert.Equal("7", Text("FreeSlots"));
		Assert.Equal("ShieldIcon", Play.Find("GadgetIcon1").GetComponent<Image>().overrideSprite.name);
		// The shield effect is not shown while nothing hits.
		Assert.True(Until(() => Play.Find("Shield") == null, 3));

		// Beside the shooter its beams hit the wheel about once a second.
		Place(HazardLane, 400f);
		Assert.True(Until(() => Play.Find("Shield") != null, 2));
		// After its hits are spent, the shield's slot is freed within 8 s and slot 1 is left
		// empty.
		Assert.True(Until(() => Text("FreeSlots") == "8", 8));
		Assert.Null(Play.Find("GadgetIcon1"));
		Assert.Equal(100f, health.Level);
		Assert.True(Until(() => health.Level < 100f, 3));
		// The first beam after the shield costs 5 health, from 100 to 95.
		Assert.Equal(95f, health.Level);
	}

	[Fact]
	public void ShootersBeamsPushAndHurtTheWheelChargeAndRepairItOrSlowItDown()
	{
		Wheel wheel = Race();
		HealthControl health = wheel.GetComponent<HealthControl>();
		BatteryControl battery = wheel.GetComponent<BatteryControl>();
		Place(HazardLane, 400f);
		// The push shooter at 400 m takes 5 health with one beam.
		Assert.True(Until(() => health.Level < 100f, 2));
		Assert.Equal(95f, health.Level);
		Assert.NotNull(Play.Find("EnergyImpact(Clone)"));
		// Pushed outward: x grows beyond the lane's 6 within half a second.
		Assert.True(Until(() => wheel.transform.position.x > HazardLane + 0.02f, 0.5f));

		battery.Discharge(50f);
		float level = battery.Level;
		// The charging shooter at 940 m: from a battery emptied by 50 it adds more than 15 in 2 s,
		// and it repairs health from 95 back to 100.
		Place(HazardLane, 940f);
		Assert.True(Until(() => battery.Level > level + 15f, 2));
		Assert.Equal(100f, health.Level);

		// Driving at the shooter over the lane, the wheel is slowed to 30 by a beam it fires while on the screen.
		Place(HazardLane, 810f);
		Hold(460, 200);
		// The wheel first gets above 35, so the later drop below 33 comes from the beam and not
		// from a slow start.
		Assert.True(Until(() => wheel.RealForwardVelocity > 35f, 3));
		Assert.True(Until(() => wheel.RealForwardVelocity < 33f, 2));
		Release();
	}

	[Fact]
	public void InvisibilityFlashesAndHidesTheWheelWhileTheButtonIsHeldForFiveSeconds()
	{
		Wheel wheel = Race();
		// Invisibility, at 500 m, takes two slots: 8 free drop to 6.
		Drive(GadgetLane, 490f, 505f);
		Assert.True(Until(() => Shown("ManualButton/Icon") != null, 1));
		Assert.Equal("6", Text("FreeSlots"));
		Assert.Equal(1f, Shown("ManualButton/Level").GetComponent<Image>().fillAmount);

		// Finger 1 goes down on the button's anchored position while finger 0 is free for the pad.
		UnityEngine.Input.TouchDown(1, Button("ManualButton"));
		Play.Wait(0.1f);
		Assert.NotNull(Play.Find("FlashInvisibility"));
		Assert.True(wheel.WheelInvisible);
		Assert.False(wheel.turnWheel.GetComponent<Renderer>().enabled);
		Play.Wait(2f);
		// After 2 of the 5 seconds the gauge is near 0.6, which the check allows from 0.4 to 0.7.
		Assert.InRange(Shown("ManualButton/Level").GetComponent<Image>().fillAmount, 0.4f, 0.7f);
		Assert.True(Until(() => !wheel.WheelInvisible, 4));
		UnityEngine.Input.TouchUp(1);
		Play.Wait(1f);
		// Once the gadget is spent, both slots are free again.
		Assert.Equal("8", Text("FreeSlots"));
		Assert.Null(Shown("ManualButton/Icon"));
		Assert.Null(Play.Find("FlashInvisibility"));
		Assert.True(wheel.turnWheel.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void TheAutomaticPortalBringsTheWheelBackToTheLastExitOnceItIsOffTheRoad()
	{
		Wheel wheel = Race();
		// The automatic portal at 600 m.
		Drive(GadgetLane, 590f, 605f);
		Assert.Equal("PortalAIcon", Play.Find("GadgetIcon1").GetComponent<Image>().overrideSprite.name);

		// Steered hard left, off the road.
		Hold(460, 200);
		// Moving finger 0 from 460 to 300 steers hard left.
		UnityEngine.Input.TouchMove(0, new Vector2(300, 200));
		Assert.True(Until(() => wheel.transform.position.x < -GameScene.RoadWidth, 5));
		Release();
		// The portal returns the wheel within 1 unit of the last exit and frees its slot.
		Assert.True(Until(() => Vector3.Distance(wheel.transform.position, LastExit()) < 1f, 6));
		Assert.Equal("8", Text("FreeSlots"));
		Assert.Null(Play.Find("GadgetIcon1"));
		Play.Wait(4f);
		// No dashboard appears, so leaving the road did not end the run.
		Assert.Null(Play.Find("DashboardPanel"));
	}

	[Fact]
	public void TheManualPortalCountsItsChargesAndEachPressOfTheButtonTeleportsTheWheel()
	{
		Wheel wheel = Race();
		// The manual portal at 700 m takes two slots and starts with one charge.
		Drive(GadgetLane, 690f, 705f);
		Assert.True(Until(() => Text("ManualButton/Counter") == "1", 1));
		Assert.Equal("6", Text("FreeSlots"));
		// A second pickup on the extra lane at 750 m raises the counter to 2.
		Drive(GameScene.ExtraLane, 740f, 755f);
		Assert.Equal("2", Text("ManualButton/Counter"));

		// A tap on the manual button, on the right (the fire button is above it, at 1150,330).
		Play.Do("touch 1150 150");
		// The teleport happens within the tap: the counter and the wheel's position are right
		// without waiting.
		Assert.Equal("1", Text("ManualButton/Counter"));
		Assert.True(Vector3.Distance(wheel.transform.position, LastExit()) < 1f);
		Play.Wait(1f);
		Play.Do("touch 1150 150");
		// The last charge is used, so the counter is hidden and both slots are freed.
		Assert.Null(Shown("ManualButton/Counter"));
		Assert.Equal("8", Text("FreeSlots"));
	}

	[Fact]
	public void TheLasersComeOutOfTheDoorsAimAtAnEggAndDisableItAndEmptyGoBackIn()
	{
		Wheel wheel = Race();
		// 2500 m of run distance sets the eggs at level 3 further on.
		Travel(2500f);
		Drive(GadgetLane, 790f, 805f);
		WheelDoorsControl doors = Play.Find("Doors").GetComponent<WheelDoorsControl>();
		// Lasers at 800 m: five shots, the doors open, two lasers ready, and three slots taken (8
		// to 5).
		Assert.True(Until(() => Text("FireButton/Counter") == "5", 3));
		Assert.Equal(WheelDoorsControl.DoorStates.Opened, doors.DoorState);
		Assert.Equal(2, Active<LaserWheelControl>().Count(l => l.LaserState == LaserWheelControl.LaserStates.Ready));
		Assert.Equal("5", Text("FreeSlots"));

		// The eggs ahead show, out of level 1, so the lasers can aim at them.
		Drive(HazardLane, 690f, 701f);
		EggControl[] eggs = Active<EggControl>();
		Assert.Equal(3, eggs.Length);
		Assert.All(eggs, e => Assert.Equal(3, e.eggLevel));
		Assert.True(Until(() => Play.Find("LaserTarget(Clone)") != null, 3));
		Play.Wait(1f);
		// The fire button sits above the manual button, at 1150,330.
		Play.Do("touch 1150 330");
		Assert.Equal("4", Text("FireButton/Counter"));
		// One shot brings exactly one egg down to level 1 and hides its enemy target.
		Assert.Single(eggs, e => e.eggLevel == 1 && !e.eggMotionScript.eggEnemyTarget.gameObject.activeSelf);

		// The remaining four shots, 0.3 s apart, empty the lasers; they then go back in and the
		// doors close.
		for (int i = 0; i < 4; i++)
		{
			Play.Wait(0.3f);
			Play.Do("touch 1150 330");
		}
		Assert.True(Until(() => Active<LaserWheelControl>().Length == 0, 3));
		Assert.True(Until(() => doors.DoorState == WheelDoorsControl.DoorStates.Closed, 2));
		Assert.Null(Shown("FireButton/Counter"));
		Assert.Equal("8", Text("FreeSlots"));
	}

	[Fact]
	public void LasersTakenOutForAnotherFireGadgetGoBackInEachTime()
	{
		Race();
		Gadget lasers = Play.Find("Gadgets").GetComponent<Gadgets>().lasers;
		Drive(GadgetLane, 790f, 805f);
		for (int i = 0; i < 2; i++)
		{
			// Each round must come back to five shots, so Remove and Collected can be repeated.
			Assert.True(Until(() => Text("FireButton/Counter") == "5", 3));
			// As a fire-slot swap takes them out; then they are collected again.
			lasers.Remove();
			Assert.True(Until(() => Active<LaserWheelControl>().Length == 0, 3));
			Assert.Equal("8", Text("FreeSlots"));
			lasers.Collected();
		}
	}

	[Fact]
	public void TheJetpackComesOutOfTheDoorsLiftsTheWheelWhileHeldForSixSecondsAndGoesBackIn()
	{
		Wheel wheel = Race();
		// The jetpack at 900 m.
		Drive(GadgetLane, 890f, 905f);
		WheelDoorsControl doors = Play.Find("Doors").GetComponent<WheelDoorsControl>();
		Assert.True(Until(() => Shown("ManualButton/Level") != null, 3));
		Assert.Equal(WheelDoorsControl.DoorStates.Opened, doors.DoorState);
		Assert.NotNull(Play.Find("JetpackWheel(Clone)"));
		// The wheel comes to a standstill while the jetpack is out.
		Assert.True(Until(() => wheel.RealForwardVelocity == 0f, 5));

		UnityEngine.Input.TouchDown(1, Button("ManualButton"));
		Play.Wait(2f);
		// After 2 s of holding the button the wheel is above 3 units, and the 6-second gauge is
		// near 0.67.
		Assert.True(wheel.transform.position.y > 3f);
		Assert.InRange(Shown("ManualButton/Level").GetComponent<Image>().fillAmount, 0.5f, 0.7f);
		Assert.True(Until(() => Shown("ManualButton/Level") == null, 5));
		UnityEngine.Input.TouchUp(1);
		Assert.True(Until(() => Play.Find("JetpackWheel(Clone)") == null, 5));
		Assert.True(Until(() => doors.DoorState == WheelDoorsControl.DoorStates.Closed, 2));
		Assert.Equal("8", Text("FreeSlots"));
		// With the jetpack back in, the wheel settles below 1.1 units.
		Assert.True(Until(() => wheel.transform.position.y < 1.1f, 5));
	}

	[Fact]
	public void OnTheAdvancedPadASwipeUpFiresAndASwipeDownUsesTheGadget()
	{
		// The advanced controls replace the fire button with pad swipes.
		Wheel wheel = Race(prefs: () => PlayerPrefs.SetBool("AdvancedControls", true));
		Assert.Null(Play.Find("FireButton"));
		// The manual portal at 700 m, then lasers at 800 m, so both counters are set.
		Drive(GadgetLane, 690f, 705f);
		Drive(GadgetLane, 790f, 805f);
		Assert.True(Until(() => Text("AdvancedFireButton/Counter") == "5", 3));
		Assert.Equal("1", Text("AdvancedManualButton/Counter"));
		Assert.NotNull(Play.Find("JoystickFire"));
		Assert.NotNull(Play.Find("JoystickGadget"));

		// A drag from y 300 up to 400 fires: 5 shots drop to 4.
		Play.Do("drag 600 300 600 400");
		Assert.Equal("4", Text("AdvancedFireButton/Counter"));
		Vector3 exit = LastExit();
		// A drag down uses the portal's only charge: the wheel lands near the exit recorded
		// before, and the gadget control goes away.
		Play.Do("drag 600 300 600 200");
		Assert.True(Vector3.Distance(wheel.transform.position, exit) < 2f);
		Assert.Null(Play.Find("JoystickGadget"));
	}

	[Fact]
	public void EggsTakeTheirLevelFromTheDistanceAndTheExperienceIgnoreTheInvisibleWheelAndShootTheVisibleOne()
	{
		// Experience level 8 and 4500 m give eggs at level 5, against 3 in the laser test at 2500
		// m with the default experience.
		Wheel wheel = Race(prefs: () => PlayerPrefs.SetInt("PlayerExpLevel", 8));
		HealthControl health = wheel.GetComponent<HealthControl>();
		Travel(4500f);
		Drive(GadgetLane, 490f, 505f);
		Assert.True(Until(() => Shown("ManualButton/Icon") != null, 1));

		// Invisible, the wheel stops among the eggs the trigger shows.
		Place(HazardLane, 690f);
		UnityEngine.Input.TouchDown(1, Button("ManualButton"));
		// The wheel is already placed, so this drive only holds the pad from where it stands.
		Drive(HazardLane, 690f, 701f, false);
		EggControl[] eggs = Active<EggControl>();
		Assert.Equal(3, eggs.Length);
		Assert.All(eggs, e => Assert.Equal(5, e.eggLevel));
		Assert.True(Until(() => wheel.RealForwardVelocity == 0f, 4));
		Assert.True(wheel.WheelInvisible);
		// While the wheel is invisible, the eggs leave its health untouched.
		Assert.Equal(100f, health.Level);

		// Visible again once the five seconds are out: they turn to it and shoot.
		Assert.True(Until(() => !wheel.WheelInvisible, 4));
		UnityEngine.Input.TouchUp(1);
		Assert.True(Until(() => health.Level < 100f, 4));
	}

	[Fact]
	public void AMineExplodesOnContactDamagingAndPushingTheWheel()
	{
		Wheel wheel = Race();
		HealthControl health = wheel.GetComponent<HealthControl>();
		MineControl mine = Assert.Single(Active<MineControl>());
		// The only mine in play lies on the hazard lane at 140 m.
		Assert.Equal(new Vector3(HazardLane, 0f, 140f), mine.transform.position);
		Place(HazardLane, 110f);
		Hold(460, 200);
		Assert.True(Until(() => health.Level < 100f, 3));
		Release();
		// The mine costs 20 health.
		Assert.Equal(80f, health.Level);
		Assert.True(Until(() => wheel.transform.position.y > 1.5f, 0.5f));
		// The blast shows two impact effects and lifts the wheel above 1.5 units.
		Assert.Equal(2, Active<BarrierImpact>().Length);
		Assert.True(Until(() => !mine.gameObject.activeSelf, 2));
	}

	[Fact]
	public void AMineHiddenByATeleportWhileItExplodesComesBackWholeOnTheNextTrack()
	{
		Race();
		MineControl mine = Assert.Single(Active<MineControl>());
		Place(HazardLane, 110f);
		Hold(460, 200);
		// The hidden renderer marks the explosion under way.
		Assert.True(Until(() => !mine.renderer.enabled, 3));
		// Into the portal while it explodes: the next track's first mine point takes it again.
		Place(0f, 989.5f);
		Release();
		// The same mine object is placed elsewhere, active, with its renderer and collider enabled
		// again.
		Assert.NotEqual(new Vector3(HazardLane, 0f, 140f), mine.transform.position);
		Assert.True(mine.gameObject.activeSelf);
		Assert.True(mine.renderer.enabled);
		Assert.True(mine.collider.enabled);
	}

	[Fact]
	public void PipesPushSlowAndChargeTheGlassThrowsTheWheelBackAndTheBarrierShowsItsGlassWhenNear()
	{
		Wheel wheel = Race();
		HealthControl health = wheel.GetComponent<HealthControl>();
		BatteryControl battery = wheel.GetComponent<BatteryControl>();
		// Down to 50, so the charge from the pipe can be measured.
		battery.Discharge(50f);
		Drive(HazardLane, 250f, 265f);
		// The push pipe at 250 m costs 10 health.
		Assert.Equal(90f, health.Level);
		Assert.NotNull(Play.Find("EnergyImpact(Clone)"));

		// Through the slow-down pipe the speed falls to 30; the charging one charges and repairs.
		Place(HazardLane, 265f);
		Hold(460, 200);
		Assert.True(Until(() => wheel.transform.position.z > 301f, 5));
		// Above 35 at 301 m, so the drop below 31 within a second is the pipe's doing.
		Assert.True(wheel.RealForwardVelocity > 35f);
		Assert.True(Until(() => wheel.RealForwardVelocity < 31f, 1));
		float level = battery.Level;
		Assert.True(Until(() => wheel.transform.position.z > 345f, 5));
		Release();
		// Past the charging pipe the battery has gained more than 2 and health is above 90 again.
		Assert.True(battery.Level > level + 2f);
		Assert.True(health.Level > 90f);

		level = health.Level;
		Drive(HazardLane, 440f, 458f);
		// The glass at 460 m throws the wheel backward and costs 5 health, compared to one decimal
		// place.
		Assert.True(Until(() => wheel.rigidbody.velocity.z < 0f, 1));
		Assert.Equal(level - 5f, health.Level, 1);

		Place(HazardLane, 480f);
		// At 480 m the barrier's glass is still hidden; it appears as the wheel nears 495 m.
		Assert.Null(Shown("GeneratorGlass/Glass"));
		Drive(HazardLane, 480f, 495f);
		Assert.NotNull(Shown("GeneratorGlass/Glass"));
	}

	[Fact]
	public void ConesDropOnTheirPointsAndArePooledAcrossTeleports()
	{
		Wheel wheel = Race();
		Play.Wait(1f);
		ConeControl[] cones = Active<ConeControl>();
		Assert.Equal(3, cones.Length);
		// After a second the three cones rest at y 0.75, to two decimals.
		Assert.All(cones, c => Assert.Equal(0.75f, c.transform.position.y, 2));
		ConeControl first = cones.OrderBy(c => c.transform.position.z).First();
		// Driven at the nearest cone, on its own x, until the wheel reaches 597 m; the cone then
		// plays its sound.
		Drive(first.transform.position.x, 580f, 597f);
		Assert.True(Until(() => first.audio.isPlaying, 1));

		Place(0f, 950f);
		Hold(460, 200);
		TracksController tracks = Play.Find("GameController").GetComponent<TracksController>();
		string track = tracks.trackNameEnabled;
		Assert.True(Until(() => tracks.trackNameEnabled != track, 20));
		Release();
		Play.Wait(1f);
		Assert.Equal(3, Active<ConeControl>().Length);
		// Still three cones in all after the teleport, so the same objects are used again.
		Assert.Equal(3, Engine.objects.Count(o => o.GetComponent<ConeControl>() != null));
	}

	[Fact]
	public void TheTrackShowsWhatIsAheadItsArrowsGlowAndMoveAndTurningGadgetsMove()
	{
		Wheel wheel = Race();
		Assert.Null(Play.Find("LimitSpeedEnergy"));
		Drive(HazardLane, 690f, 701f);
		// The trigger at 700 m shows both the speed-limit effect and three eggs.
		Assert.NotNull(Play.Find("LimitSpeedEnergy"));
		Assert.Equal(3, Active<EggControl>().Length);
		// Its clip of 2 s holds still under the pause menu.
		Play.Do("tap PauseButton");
		Play.Wait(3f);
		Play.Do("tap Continue");
		Play.Wait(1.5f);
		// 1.5 s after the pause, under the 2 s clip, the effect is still there, so the pause held
		// it; it is gone within the next second.
		Assert.NotNull(Play.Find("LimitSpeedEnergy"));
		Assert.True(Until(() => Play.Find("LimitSpeedEnergy") == null, 1));

		// The battery pickup calls for attention once the battery is low.
		Place(GadgetLane, 30f);
		Transform battery = Active<GadgetGM>().First(g => g.type == GadgetTypes.Battery).transform;
		Quaternion turned = battery.rotation;
		// From 100 down to 40.
		wheel.GetComponent<BatteryControl>().Discharge(60f);
		Assert.True(Until(() => Text("TargetText") == "BATTERY", 1));
		Assert.NotEqual(turned, battery.rotation);

		Place(0f, 900f);
		Play.Wait(1f);
		GameObject arrow = Active<ArrowFloorControl>()[0].gameObject;
		// The arrow's emissive colour is pale blue at full alpha.
		Assert.Equal(new Color(0.3f, 0.6f, 1f, 1f), arrow.GetComponent<Renderer>().material.GetColor("_EmissiveColor"));
		Vector3 from = arrow.transform.position;
		Play.Wait(0.3f);
		Assert.NotEqual(from, arrow.transform.position);
	}

	[Fact]
	public void EveryTwoThousandMetresTheSpeedUpPointPlacesACapsuleOrABarrierThatRaiseTheSpeedLimit()
	{
		Wheel wheel = Race();
		Image badge = Play.Find("UnlimitedSpeed").GetComponent<Image>();
		string[] notices = { "Speed increased!", "Speed increased!", "No limit speed ! ! !", "Boost increased!" };
		for (int i = 0; i < notices.Length; i++)
		{
			// Each round adds just over 2000 m, so each round crosses the next speed-up point, and
			// the drive from 40 to 55 m reaches it.
			Travel(2001f);
			Drive(0f, 40f, 55f);
			if (i % 2 == 0)
			{
				// The capsule falls ahead; hit fast, it breaks.
				GameObject capsule = Play.Find("SpeedUpCapsule");
				// The capsule is hit only once it has landed; the wheel then starts at 150 m and
				// drives past it.
				Assert.True(Until(() => capsule.rigidbody.velocity.y == 0f, 3));
				Drive(capsule.transform.position.x, 150f, capsule.transform.position.z + 5f);
			}
			else
			{
				Assert.NotNull(Play.Find("BarrierSpeedUp"));
				Drive(0f, 130f, 155f);
			}
			// The level falls by one each round: 2, 1, 0, then -1.
			Assert.Equal(2 - i, wheel.LimitSpeedLevel);
			Assert.True(Until(() => Text("NotificationText") == notices[i], 15), notices[i]);
			// The badge stays at 0.3 alpha for the first two rounds and reaches full alpha from
			// the third on, when the limit is gone.
			Assert.Equal(i >= 2 ? 1f : 0.3f, badge.color.a, 2);
		}
	}

	// Where a gadget button is on the screen.
	static Vector2 Button(string name)
	{
		// The tests use this as the touch point for the button.
		return Play.Find(name).GetComponent<RectTransform>().anchoredPosition;
	}

	static T[] Active<T>() where T : Component
	{
		// Only objects active in the hierarchy count, and those without a T are skipped.
		return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	// Where the portals bring the wheel back.
	static Vector3 LastExit()
	{
		return Play.Find("GameController").GetComponent<TracksController>().GetLastExit().transform.position;
	}

	// The wheel set still on the road at x, z, facing along it: where a test's drive starts.
	static void Place(float x, float z)
	{
		Wheel wheel = Play.Wheel();
		wheel.transform.position = new Vector3(x, 1f, z);
		// The target rotation is reset as well as the rotation.
		wheel.transform.rotation = wheel.targetRotation = Quaternion.identity;
		wheel.rigidbody.velocity = Vector3.zero;
		// DontGoThroughThings is told of the jump before the next frame.
		wheel.GetComponent<DontGoThroughThings>().WheelIsBeenMoved();
		// A tenth of a second lets the placement take effect before the drive.
		Play.Wait(0.1f);
	}

	// From x, from along the road, the pad held until the wheel is past to.
	static void Drive(float x, float from, float to, bool place = true)
	{
		if (place)
			Place(x, from);
		Hold(460, 200);
		// The failure names the distance that was not reached within 10 s.
		Assert.True(Until(() => Play.Wheel().transform.position.z >= to, 10), "the wheel does not reach " + to);
		Release();
	}

	// The distance of a run that has gone on that far.
	static void Travel(float metres)
	{
		// Adds the distance through the speedometer, with 1 as the second argument.
		Play.Find("Speedometer").GetComponent<Speedometer>().AddDistance(metres, 1f);
	}
}
