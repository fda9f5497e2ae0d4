/*
 * Checks combat rules; one test runs the built game through HostRun, the rest load the real scene
 * in this process through Player and drive components directly. Boot gives each test a fresh prefs
 * directory, random seed 1 and 1.5 s of game time, then hands back the Player-tagged car; Rival
 * clones a car prefab next to it with driving, aiming and firing turned off. Tests advance
 * simulated time with Player.Advance and read private fields by reflection, UILabel text and
 * static GameManager and PlayerInformation values. Those statics and Player are shared, so the
 * xUnit collection keeps these tests from running in parallel with each other.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using EngineHost;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Combat: auto-fire through the start; hits, kills, area damage, items, trees, the weapon/money rules and the car's
	// sounds, spawn, steering and map tiles on the real scene in this process (the player's car stands still before
	// the match starts; rivals are placed by hand).
	[Collection("Engine")]
	public class CombatTests
	{
		/// <summary>
		/// Lets GetField reach private instance fields such as cars, hp, maxHp, flagUI and model.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		[Fact]
		public void RivalsAndThePlayerFireReloadAndHitUntilGameOver()
		{
			// After the tutorial closes, 30 waits of 2 s give 60 s of game time for firing,
			// reloading and hits.
			string o = HostRun.Run(HostRun.NewPrefsDir(), new[] { "wait 1.5", "click StartButton", "wait 1.5", "click TutorialEndButton" }
				.Concat(Enumerable.Repeat("wait 2", 30)).ToArray());
			Assert.Contains("label Reloading: Reloading...", o);
			// Some printed hp label must show a current value below its maximum, so at least one
			// car was hit.
			Assert.Contains(Regex.Matches(o, @"label Hp: (\d+)/(\d+)").Cast<Match>(), m => int.Parse(m.Groups[1].Value) < int.Parse(m.Groups[2].Value));
			Assert.Contains("label Kills: 1", o);
			Assert.Matches("label ResultKills: [1-9]", o);
			Assert.DoesNotContain("error:", o);
		}

		static Car Boot()
		{
			Player.PrefsDir = HostRun.NewPrefsDir();
			// Reset comes before LoadScene so no objects or state from an earlier test survive
			// into this scene.
			Player.Reset();
			UnityEngine.Random.InitState(1);
			Player.LoadScene(SceneBuilder.Build);
			Player.Advance(1.5f);
			return GameObject.FindWithTag("Player").GetComponent<Car>();
		}

		// A rival that neither drives nor fires: it stands still, so the player's lead aim has no lead to take.
		static Car Rival(Car player, Vector3 offset)
		{
			CarCreater creater = Object.FindObjectsOfType<CarCreater>()[0];
			// The first entry of CarCreater's private cars array is the prefab cloned; an empty
			// array or no CarCreater throws.
			GameObject prefab = ((GameObject[])typeof(CarCreater).GetField("cars", Any).GetValue(creater))[0];
			Car car = ((GameObject)Object.Instantiate(prefab, player.transform.position + offset, Quaternion.identity)).GetComponent<Car>();
			car.Initialize(true, 0);
			car.GetComponent<AICarControl>().enabled = false;
			car.GetComponentInChildren<FireControlSystem>().enabled = false;
			car.GetComponent<SimpleCarController>().enabled = false;
			return car;
		}

		/// <summary>
		/// Reads a private int field of Car; "hp" by default, "maxHp" when passed.
		/// </summary>
		static int Hp(Car car, string field = "hp")
		{
			return (int)typeof(Car).GetField(field, Any).GetValue(car);
		}

		static GameObject Find(string name)
		{
			// First throws if no live object has that name, failing the test at the lookup.
			return Player.AllObjects().First(g => g.name == name);
		}

		[Fact]
		public void PlayerShotsLowerTheRivalsHpBarAndAKillPaysMoney()
		{
			Car player = Boot();
			// 100 survivors so the kill must leave exactly 99; car index 0 fixes the kill pay at 1
			// coin, as KillMoneyDependsOnTheCarInUse shows.
			GameManager.leftSurvivorCount = 100;
			PlayerInformation.usingCarIndex = 0;
			int money = PlayerInformation.Money;
			Car rival = Rival(player, new Vector3(0, 0, 20));
			// Up to 40 steps of 0.1 s (4 s) until the first hit; the rival must then be damaged
			// yet alive, and its bar label must read hp/maxHp.
			for (int i = 0; i < 40 && Hp(rival) == Hp(rival, "maxHp"); i++)
				Player.Advance(0.1f);
			Assert.InRange(Hp(rival), 1, Hp(rival, "maxHp") - 1);
			Assert.Contains(Player.AllObjects(), g => g.name == "Hp" && g.GetComponent<UILabel>().text == Hp(rival) + "/" + Hp(rival, "maxHp"));
			// 30 more seconds of auto-fire to finish the rival off.
			Player.Advance(30);
			Assert.True(rival.beDestroy);
			Assert.Equal(1, Object.FindObjectsOfType<GameManager>()[0].playerKills);
			Assert.Equal(money + 1, PlayerInformation.Money);
			Assert.Equal("1", Find("Kills").GetComponent<UILabel>().text);
			Assert.Equal((money + 1).ToString(), Find("Money").GetComponent<UILabel>().text);
			Assert.Equal(99, GameManager.leftSurvivorCount);
			Assert.Contains(Player.AllObjects(), g => g.name.StartsWith("ExplosionParticle"));
		}

		[Fact]
		public void BrakeStopEndsOnlyTheBrakeLoopAndVoicesPlayWhereTheSpeakerStands()
		{
			Car player = Boot();
			CarAudio audio = player.GetComponent<CarAudio>();
			audio.PlayBrake();
			// Stopping the brake must remove only the brake source: after 0.1 s no carBrake clip
			// remains while the engine keeps playing, and a new PlayBrake starts it again.
			audio.PlayerBrakeStop();
			Player.Advance(0.1f);
			Assert.DoesNotContain(player.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "carBrake");
			Assert.Contains(player.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "carEngine" && s.isPlaying);
			audio.PlayBrake();
			Assert.Contains(player.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "carBrake" && s.isPlaying);

			Transform speaker = GameObject.FindWithTag("PersonSpeak").transform;
			speaker.position = new Vector3(100, 5, 200);
			speaker.GetComponent<PersonSpeak>().PlayNormal();
			Player.Advance(0.6f);
			// The voice must play from an object named "One shot audio" at the exact point the
			// speaker was moved to.
			Assert.Contains(Player.AllObjects(), g => g.name == "One shot audio" && g.GetComponent<AudioSource>().clip.name == "VoiceNormal"
				&& g.transform.position == speaker.position);
		}

		[Fact]
		public void PlayerSpawnSearchMovesOnFromAPointWithNoGround()
		{
			Boot();
			Vector3? found = null;
			// Searching from (5000, 0, 5000) has to move on; within 5 s the callback must fire
			// with a point whose x and z lie between 100 and 2900.
			Object.FindObjectsOfType<PlayerCreater>()[0].FindInstantiatePoint(new Vector3(5000, 0, 5000), p => found = p);
			Player.Advance(5);
			Assert.NotNull(found);
			Assert.InRange(found.Value.x, 100, 2900);
			Assert.InRange(found.Value.z, 100, 2900);
		}

		[Fact]
		public void BubblesLetABodyThatIsNoCarPass()
		{
			Car player = Boot();
			string logs = "";
			// Log lines are captured to look for "error:"; the finally block restores console
			// output for later tests.
			Player.Log = s => logs += s + "\n";
			try
			{
				GameObject bubbles = new GameObject("QiPao");
				bubbles.AddComponent<SphereCollider>().isTrigger = true;
				bubbles.AddComponent<QiPao>();
				bubbles.transform.position = player.transform.position + new Vector3(0, 0, 30);
				// The rocket is a plain collider with a gravity-free rigidbody and no Car, placed
				// inside the trigger and then moved 10 units out, so entering and leaving both run
				// without logging an error.
				GameObject rocket = new GameObject("Rocket");
				rocket.AddComponent<SphereCollider>();
				rocket.AddComponent<Rigidbody>().useGravity = false;
				rocket.transform.position = bubbles.transform.position;
				Player.Advance(0.2f);
				rocket.transform.position += new Vector3(0, 0, 10);
				Player.Advance(0.2f);
				Assert.DoesNotContain("error:", logs);
			}
			finally
			{
				Player.Log = System.Console.WriteLine;
			}
		}

		[Fact]
		public void ACanceledSteeringTouchLetsTheCarGoStraight()
		{
			Car player = Boot();
			player.ActivePlayerControl();
			SimpleCarController car = player.GetComponent<SimpleCarController>();
			// A touch held at (100, 360) must turn the wheel below -1 within 1 s; after the touch
			// is cancelled, 2 s must bring the angle to 0 when rounded to one decimal.
			InputState.TouchBegin(0, new Vector2(100, 360));
			Player.Advance(1);
			Assert.True(car.CurrentSteerAngle < -1);
			InputState.TouchCancel(0, new Vector2(100, 360));
			Player.Advance(2);
			Assert.Equal(0, car.CurrentSteerAngle, 1);
		}

		[Fact]
		public void AHiddenMapBuildsItsTilesWhenShownAndHandsOnAtOnce()
		{
			Boot();
			Map[] maps = new Map[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject m = new GameObject("FarMap");
				m.transform.position = new Vector3(50000, 0, 50000);
				maps[i] = m.AddComponent<Map>();
				// Each far-off map gets one tile description and starts hidden.
				maps[i].prefabInstantiaInfos = new[] { new PrefabInstantiaInfo(Vector3.zero, Vector3.zero, Vector3.one, new GameObject("Tile"), m) };
				maps[i].Hide();
			}
			maps[0].ResetCheckDistanceTime(false, true, false);
			maps[0].ResetCheckDistanceTime(false, false, true);
			Player.Frame();
			// One frame after the two calls, map 0 must have built its single tile as its only
			// child.
			Assert.Equal(1, maps[0].transform.childCount);
			bool handedOn = false;
			maps[1].ResetCheckDistanceTime(() => handedOn = true, false, false);
			// The callback has already run when the call returns, with no frame advanced.
			Assert.True(handedOn);
		}

		[Fact]
		public void KillMoneyDependsOnTheCarInUse()
		{
			Boot();
			GameManager gameManager = Object.FindObjectsOfType<GameManager>()[0];
			// Pairs of car index and expected kill pay: index 0 pays 1, 7 pays 2, 11 and 12 pay 3;
			// four kills give playerKills 4.
			foreach (int[] c in new[] { new[] { 0, 1 }, new[] { 7, 2 }, new[] { 11, 3 }, new[] { 12, 3 } })
			{
				PlayerInformation.usingCarIndex = c[0];
				int money = PlayerInformation.Money;
				gameManager.PlayerKill();
				Assert.Equal(money + c[1], PlayerInformation.Money);
			}
			Assert.Equal(4, gameManager.playerKills);
			// Puts the static car index back to 0 for later tests.
			PlayerInformation.usingCarIndex = 0;
		}

		[Fact]
		public void PistolEmptiesThreeMagazinesWithReloadsThenIsThrownDown()
		{
			Car player = Boot();
			FireControlSystem fcs = player.GetComponentInChildren<FireControlSystem>();
			Weapon pistol = fcs.weapon;
			GameObject reloading = Find("Reloading");
			// 18 shots 0.6 s apart: after each sixth shot the pistol is reloading, but the
			// Reloading label shows only after shots 6 and 12; after shot 18 the pistol is
			// replaced instead.
			for (int shot = 1; shot <= 18; shot++)
			{
				pistol.Fire();
				Player.Advance(0.6f);
				bool empty = shot % 6 == 0 && shot < 18;
				Assert.Equal(shot % 6 == 0, pistol.reloading);
				Assert.Equal(empty, reloading.activeSelf);
				if (empty)
				{
					// A shot while reloading must not interrupt it; 1.5 s later the reload has
					// finished and the label is hidden.
					pistol.Fire();
					Player.Advance(1.5f);
					Assert.False(pistol.reloading);
					Assert.False(reloading.activeSelf);
				}
			}
			Assert.NotSame(pistol, fcs.weapon);
			Assert.Equal("Pistol(Clone)", fcs.weapon.name);
			Assert.Null(pistol.transform.parent);
			Player.Advance(2.5f);
			// The old pistol is unparented at once and, 2.5 s later, compares equal to null
			// through Unity's overloaded == for destroyed objects.
			Assert.True(pistol == null);
		}

		[Fact]
		public void RocketsAndGrenadesDamageEveryCarInTheirArea()
		{
			foreach (WeaponType type in new[] { WeaponType.RPG, WeaponType.Grenade })
			{
				Car player = Boot();
				player.GetWeapon(type);
				// Two still rivals 6 units apart; after 5 s both must be damaged by the same
				// amount, so one blast hit them both.
				Car a = Rival(player, new Vector3(-3, 0, 25)), b = Rival(player, new Vector3(3, 0, 27));
				Player.Advance(5);
				Assert.True(Hp(a) < Hp(a, "maxHp"));
				Assert.Equal(Hp(a), Hp(b));
			}
		}

		[Fact]
		public void ItemsHealOrSwapTheWeaponShowAFlagOffScreenAndVanishAfterAMinute()
		{
			Car player = Boot();
			WeaponsAndItemsDepot depot = Object.FindObjectsOfType<WeaponsAndItemsDepot>()[0];
			player.BeHit(3, -1);
			// The heart set on the player must bring hp back to maxHp within 0.2 s and name itself
			// in the Item label.
			depot.GetHeart().transform.position = player.transform.position;
			Player.Advance(0.2f);
			Assert.Equal(Hp(player, "maxHp"), Hp(player));
			Assert.Equal(Localization.Get("Heart"), Find("Item").GetComponent<UILabel>().text);
			((GameObject)Object.Instantiate(depot.rpgItem)).transform.position = player.transform.position;
			Player.Advance(0.2f);
			Assert.Equal("RPG(Clone)", player.GetComponentInChildren<FireControlSystem>().weapon.name);
			// Picking up the RPG item swaps the weapon and leaves no item object behind.
			Assert.DoesNotContain(Player.AllObjects(), g => g.name.EndsWith("Item(Clone)"));

			Object.FindObjectsOfType<ItemCreater>()[0].InstantiateItem(player.transform.position + new Vector3(0, 0, 200), 20);
			Player.Advance(1);
			GameObject item = Player.AllObjects().Single(g => g.name.EndsWith("Item(Clone)"));
			FlagUI flag = (FlagUI)typeof(Flag).GetField("flagUI", Any).GetValue(item.GetComponent<Flag>());
			Assert.True(flag.gameObject.activeInHierarchy);
			Vector3 p = GameObject.FindWithTag("NGUICamera").GetComponent<Camera>().WorldToScreenPoint(flag.transform.position);
			// The flag of an item 200 units ahead must sit within one pixel of a screen edge.
			Assert.True(p.x < 1 || p.x > Screen.width - 1 || p.y < 1 || p.y > Screen.height - 1, p.ToString());
			Player.Advance(58);
			// Still present about 59 s after it appeared and gone 2 s later, so its lifetime ends
			// within that window.
			Assert.Single(Player.AllObjects(), g => g.name.EndsWith("Item(Clone)"));
			Player.Advance(2);
			Assert.DoesNotContain(Player.AllObjects(), g => g.name.EndsWith("Item(Clone)"));
		}

		[Fact]
		public void TreesBreakUnderACarAndGrowBackAfterThirtySeconds()
		{
			Car player = Boot();
			Plant plant = Object.FindObjectsOfType<Plant>()[0];
			GameObject model = (GameObject)typeof(Plant).GetField("model", Any).GetValue(plant);
			Vector3 home = player.transform.position;
			player.transform.position = plant.transform.position;
			Player.Advance(0.2f);
			Assert.False(model.activeSelf);
			player.transform.position = home;
			// The model, hidden since the car drove onto the plant, is still hidden after 29.2 s
			// and back by 30.7 s.
			Player.Advance(29);
			Assert.False(model.activeSelf);
			Player.Advance(1.5f);
			Assert.True(model.activeSelf);
		}
	}
}
