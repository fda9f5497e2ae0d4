/*
 * Store tests of two kinds: some run the game host with command lists and read each command's
 * print and the prefs file, others load only the store part of the scene in this process and drive
 * it with Press, touch input, Player.Frame and Player.Advance. Step and Prefs are shared with the
 * online tests. The in-process tests reset Player in finally so engine state does not carry into
 * the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EngineHost;
using Host;
using Unibill;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Car store: browse, choose, colour, watch video (through the start); buy handlers and LDrag in the test process.
	[Collection("Engine")]
	public class StoreTests
	{
		// The screen print of the n-th command (1 = first).
		internal static string Step(string output, int n)
		{
			// Each print follows a newline and the "> " prompt, so index 0 is the print before the
			// first command; an n past the last command throws IndexOutOfRangeException.
			return output.Split(new[] { "\n> " }, StringSplitOptions.None)[n];
		}

		/// <summary>
		/// Prefs lines are type, key and value separated by tabs, which the asserts match
		/// literally.
		/// </summary>
		internal static string Prefs(string dir)
		{
			return File.ReadAllText(Path.Combine(dir, "prefs.txt"));
		}

		[Fact]
		public void BrowseShowsCoinsAndOneCarPerSwipe()
		{
			// Each drag -400 moves one car forward and drag 400 one back, so steps 2, 3 and 4 show
			// cars 1, 2 and 1.
			string o = HostRun.Run(HostRun.NewPrefsDir(), "click StoreButton", "drag -400", "drag -400", "drag 400", "touch 640 360 began",
				"touch -100000 360 ended", "drag -400");
			// Step 1 is the first car, with a new player's 0 coins.
			Assert.Contains("label PlayerMoney: 0", Step(o, 1));
			Assert.Contains("label CarName: Small 4x4", Step(o, 1));
			Assert.Contains("label Hp1: 1", Step(o, 1));
			Assert.Contains("label HitRate: 60%", Step(o, 1));
			Assert.Contains("label Stunt: Fast", Step(o, 1));
			Assert.Contains("label CarName: Ice Cream Truck", Step(o, 2));
			Assert.Contains("label MoneyPriceLabel: 200", Step(o, 2));
			Assert.Contains("label CarName: Old Car", Step(o, 3));
			Assert.Contains("label HitRate: 62%", Step(o, 3));
			Assert.Contains("label CarName: Ice Cream Truck", Step(o, 4));
			// A finger lifted off the drag plane lets the next swipe through.
			Assert.Contains("label CarName: Old Car", Step(o, 7));
			Assert.DoesNotContain("error:", o);
		}

		[Fact]
		public void ChooseSavesTheCarAndReplacesThePlayerCar()
		{
			string dir = HostRun.NewPrefsDir();
			// The drag moves to car 1 before choosing, so index 1 is saved; step 4 then prints an
			// Hp label.
			string o = HostRun.Run(dir, "wait 1.5", "click StoreButton", "drag -400", "click ChooseButton", "click StoreBackButton");
			Assert.Contains("int\tUsingCarIndex\t1", Prefs(dir));
			Assert.Contains("label Hp: ", Step(o, 4));
			Assert.Contains("StoreButton", Step(o, 5));
			Assert.DoesNotContain("error:", o);
		}

		[Fact]
		public void ColourButtonCyclesTheColoursAndChooseKeepsIt()
		{
			string dir = HostRun.NewPrefsDir();
			HostRun.Run(dir, "click StoreButton", "click ColorButton", "click ColorButton", "click ChooseButton");
			// Two clicks from the starting colour land on Red, saved as its enum number.
			Assert.Contains("int\tUsingCarColor\t" + (int)CarColor.Red, Prefs(dir));
		}

		[Fact]
		public void WatchVideoButtonStaysHiddenWithoutAds()
		{
			// Even after 2.5 s the store shows the choose button but never the video button.
			string o = HostRun.Run(HostRun.NewPrefsDir(), "click StoreButton", "wait 2.5");
			Assert.Contains("ChooseButton", Step(o, 2));
			Assert.DoesNotContain("WatchVideoButton", o);
		}

		static GameObject Find(string name)
		{
			return Player.AllObjects().First(g => g.name == name);
		}

		static void Press(string button)
		{
			// Runs the button's onClick delegates directly, with no touch reaching the button.
			EventDelegate.Execute(Find(button).GetComponent<UIButton>().onClick);
		}

		static bool Playing(string clip)
		{
			// True when any AudioSource holds a clip of that name; whether it is still playing is
			// not checked.
			return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null && a.clip.name == clip);
		}

		// The store part of the scene, in this process.
		static void LoadStore()
		{
			Player.PrefsDir = HostRun.NewPrefsDir();
			Player.Reset();
			SceneBuilder b = new SceneBuilder();
			// Builds only the store part by calling SceneBuilder's non-public CreateStore through
			// reflection under a UIRoot object.
			Player.LoadScene(() => { b.uiRoot = b.Obj("UIRoot"); typeof(SceneBuilder).GetMethod("CreateStore", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b, null); });
		}

		// The hidden buy button's handlers, run in this process on the store part of the scene.
		[Fact]
		public void BuyHandlersPayByCoinsOrByTheBillingStandIn()
		{
			string logs = "";
			// Logs are gathered to check the billing failure message; the finally puts
			// Console.WriteLine back.
			Player.Log = s => logs += s + "\n";
			try
			{
				LoadStore();
				CarsStoreMenu store = Find("CarsStoreMenu").GetComponent<CarsStoreMenu>();
				// 500 coins and only the first car owned; each character of ownCars flags one car.
				PlayerInformation.Money = 500;
				PlayerInformation.ownCars = "1000000000000000000000000000000000000000";
				store.OpenMenu();
				Player.Frame();
				Swipe();

				Press("BuyByMoneyButton");
				// Car 1 costs 200: 500 - 200 = 300, and its flag at index 1 turns to 1.
				Assert.Equal(300, PlayerInformation.Money);
				Assert.Equal("1100", PlayerInformation.ownCars.Substring(0, 4));
				Assert.True(Playing("GotNewCar"));
				Player.Advance(0.5f);
				// Half a second later the new car has turned round, its yaw between 90 and 270
				// degrees.
				Assert.InRange(Find("StoreCar1").transform.localEulerAngles.y, 90, 270);

				// Car 2 costs more than the 300 left, so nothing changes and the not-enough-money
				// clip is assigned.
				Swipe();
				Press("BuyByMoneyButton");
				Assert.Equal(300, PlayerInformation.Money);
				Assert.Equal("1100", PlayerInformation.ownCars.Substring(0, 4));
				Assert.True(Playing("NotEnoughMoney"));

				// The real-money buy fails and logs the product id until Unibiller.testPays is
				// set; then car 2's flag turns to 1.
				Press("BuyByDollarButton");
				Assert.Contains("Purchase failed: carsbattle.oldcar", logs);
				Assert.Equal("1100", PlayerInformation.ownCars.Substring(0, 4));
				Unibiller.testPays = true;
				Press("BuyByDollarButton");
				Assert.Equal("1110", PlayerInformation.ownCars.Substring(0, 4));
			}
			finally
			{
				Unibiller.testPays = false;
				Player.Log = Console.WriteLine;
				Player.Reset();
			}
		}

		// A one-finger swipe to the next car, as the start's "drag -400".
		static void Swipe(int finger = 0)
		{
			// Ten moves of 40 px, one frame each, take the finger from 840 to 440, 400 px left;
			// the half second afterwards lets the move settle.
			InputState.TouchBegin(finger, new Vector2(840, 360));
			Player.Frame();
			for (int i = 1; i <= 10; i++)
			{
				InputState.TouchMove(finger, new Vector2(840 - 40 * i, 360));
				Player.Frame();
			}
			InputState.TouchEnd(finger, new Vector2(440, 360));
			Player.Advance(0.5f);
		}

		[Fact]
		public void DragLetsGoOfACanceledFingerOrOneLiftedOffThePlaneAndPagesVertically()
		{
			LoadStore();
			try
			{
				Find("CarsStoreMenu").GetComponent<CarsStoreMenu>().OpenMenu();
				Player.Frame();
				LDrag drag = Find("LDrag").GetComponent<LDrag>();
				InputState.TouchBegin(0, new Vector2(840, 360));
				Player.Frame();
				// A cancelled finger 0 must not hold the drag: finger 1's swipe still reaches
				// index 1.
				InputState.TouchCancel(0, new Vector2(840, 360));
				Player.Frame();
				Swipe(1);
				Assert.Equal(1, drag.nowIndex);

				// Switches the drag through its private fields to vertical with inertia, spring
				// and centring, then puts the cars back at zero.
				SceneBuilder.Set(drag, "dragDirection", DragDirection.Vertical);
				SceneBuilder.Set(drag, "dragEffect", DragEffect.InertiaAndSpringAndCenter);
				SceneBuilder.Set(drag, "min", -63f);
				Transform cars = Find("Cars").transform;
				cars.localPosition = Vector3.zero;
				// Finger 2 ends far off the plane and must be let go of; finger 3 then drags 470
				// px down over ten frames.
				InputState.TouchBegin(2, new Vector2(640, 360));
				Player.Frame();
				InputState.TouchEnd(2, new Vector2(640, -100000));
				Player.Frame();
				InputState.TouchBegin(3, new Vector2(640, 600));
				Player.Frame();
				for (int i = 1; i <= 10; i++)
				{
					InputState.TouchMove(3, new Vector2(640, 600 - 47 * i));
					Player.Frame();
				}
				InputState.TouchEnd(3, new Vector2(640, 130));
				// After four seconds the cars settle on an index: y is -3 per index, to one
				// decimal place.
				Player.Advance(4);
				Assert.InRange(drag.nowIndex, 1, 21);
				Assert.Equal(-3 * drag.nowIndex, cars.localPosition.y, 1);
			}
			finally
			{
				Player.Reset();
			}
		}

		[Fact]
		public void FastMoveGoesOneIndexTowardsTheSwipeWithinItsRange()
		{
			// LDrag and its fast-move part on a bare object, with an index top of 21 and 3 units
			// per index.
			GameObject d = new GameObject("LDrag");
			d.SetActive(false);
			Transform target = new GameObject("Target").transform;
			LDrag drag = d.AddComponent<LDrag>();
			LDragFastMove fast = d.AddComponent<LDragFastMove>();
			SceneBuilder.Set(drag, "movementTarget", target);
			SceneBuilder.Set(drag, "lDragFastMove", fast);
			drag.indexMax = 21;
			drag.separationDistance = 3;
			// start index, target x, slide tension (> 0 swiping left), expected index
			float[,] cases = { { 0, -2, 0, 1 }, { 1, -3.5f, 0, 1 }, { 1, -3.2f, 0.5f, 2 }, { 2, -5.5f, -0.3f, 1 },
				{ 2, -4.2f, 0, 1 }, { 21, -64, 1, 21 }, { 0, 0.5f, -1, 0 } };
			// Index 1 with the target at -3.2 and tension 0.5 goes to 2, but at -3.5 with no
			// tension stays 1; index 21 does not pass the top and index 0 does not go below zero.
			for (int i = 0; i < cases.GetLength(0); i++)
			{
				SceneBuilder.Set(drag, "index", (int)cases[i, 0]);
				target.localPosition = new Vector3(cases[i, 1], 0, 0);
				SceneBuilder.Set(drag, "slideTensionL", cases[i, 2]);
				drag.FastMove();
				Assert.Equal((int)cases[i, 3], fast.fastMoveIndex);
			}
		}
	}
}
