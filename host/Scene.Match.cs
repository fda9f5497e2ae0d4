// The match: the 22 car prefabs and the AI spawner, the boot/reset chain, the HUD with the pause and resume menus,
// the result, win and tutorial menus, broadcasts, helicopter, ambient light, the poison gas and its safe point,
// districts, the sea below the island, the player's voice, simulated events, and the layer rows of radars and zones.
using UnityEngine;

namespace Host
{
	public partial class SceneBuilder
	{
		// Placeholder stats by store index: {hp, motor torque}: small cars quick and weak, trucks and tanks tough.
		static readonly int[,] carStats = { { 10, 1300 }, { 12, 1300 }, { 14, 1250 }, { 16, 1250 }, { 18, 1250 },
			{ 20, 1200 }, { 22, 1200 }, { 25, 1200 }, { 28, 1200 }, { 31, 1150 }, { 34, 1150 }, { 37, 1150 },
			{ 40, 1100 }, { 45, 1100 }, { 50, 1100 }, { 55, 1100 }, { 60, 1050 }, { 70, 1050 }, { 80, 1000 },
			{ 150, 950 }, { 250, 950 }, { 500, 900 } };
		/// <summary>
		/// Each name is both a CarAudio field and the clip name loaded into it (see the loop near
		/// the end of CarPrefab).
		/// </summary>
		static readonly string[] carSounds = { "carEngineStart", "carEngine", "carBrake", "carCrash", "carExplosion",
			"getItem", "getWeapon", "breathe", "beenPoison", "fellIntoWater", "bubbling" };
		/// <summary>
		/// These are kept so WireMatch can hand them to GameManager and GameCamera.
		/// </summary>
		GameObject resumeMenu, blur;
		UILabel survivorCount;

		/// <summary>
		/// This uses uiRoot and gameManager from CreateCore, and it fills carPrefabs for WireCore.
		/// </summary>
		void CreateMatch()
		{
			Material[] colors = { Mat("White"), Mat("Red"), Mat("Blue") };
			CarColorInfo[] colorInfos = new CarColorInfo[colors.Length];
			for (int i = 0; i < colors.Length; i++)
				colorInfos[i] = new CarColorInfo { carColor = (CarColor)i, material = colors[i] };
			// There is one prefab per row of carStats, 22 in all, and the index i picks the row.
			carPrefabs = new GameObject[carStats.GetLength(0)];
			for (int i = 0; i < carPrefabs.Length; i++)
				carPrefabs[i] = CarPrefab(i, colorInfos);
			Add<CarCreater>(Obj("CarCreater"), "cars", carPrefabs, "layer", 1 << LayerGround);
			Add<GameResetSystem>(Obj("GameResetSystem"));
			// The SafePoint object is made here only to be handed to the event system.
			Add<SimulationEventSystem>(Obj("SimulationEventSystem"), "safePoint", Add<SafePoint>(Obj("SafePoint")).gameObject);
			GameObject speak = Obj("PersonSpeak");
			speak.tag = "PersonSpeak";
			Add<PersonSpeak>(speak, "voice_EatSomething", new[] { Clip("VoiceEat") }, "voice_Hurt", new[] { Clip("VoiceHurt") },
				"voice_Kill", new[] { Clip("VoiceKill") }, "voice_Normal", new[] { Clip("VoiceNormal") });
			// Three ambient colours are listed: a cool blue-grey, white and a warm orange.
			Add<AmbientSystem>(Obj("AmbientSystem"), "ambientLights", new[] { new Color(0.6f, 0.6f, 0.7f), Color.white, new Color(0.8f, 0.6f, 0.5f) });
			Add<Helicopter>(Obj("Helicopter")).gameObject.SetActive(false);

			// HUD (closed until the match starts).
			GameObject hud = Obj("GamePlayingMenu", uiRoot);
			survivorCount = Label(hud, "SurvivorCount");
			// Both labels are handed to GamePlayingMenu first and hidden just after.
			GameObject reloading = go(LocalizedLabel(hud, "Reloading", "Reloading")), warning = go(LocalizedLabel(hud, "Warning", "LeaveThePoisonGas"));
			UILabel item = Label(hud, "Item");
			Add<GamePlayingMenu>(hud, "kills_UILabel", Label(hud, "Kills"), "money_UILabel", Label(hud, "Money"), "item_UILabel", item,
				"weaponReloading", reloading, "warning_LeaveThePoisonGas", warning);
			reloading.SetActive(false);
			warning.SetActive(false);
			go(item).SetActive(false);
			GameObject broadcast = Obj("BroadcastSystem");
			broadcast.tag = "BroadcastSystem";
			Add<BroadcastSystem>(broadcast, "broadcast_UILabel", Label(hud, "Broadcast"));
			Button(hud, "PauseButton", () => gameManager.GamePause());
			// The variable is declared null first so the lambda can capture it. The lambda reads
			// it at click time, after Add has assigned it.
			TurboButton turbo = null;
			turbo = Add<TurboButton>(Button(hud, "TurboButton", () => turbo.StartTurbo()));
			hud.SetActive(false);
			resumeMenu = Obj("ResumeMenu", uiRoot);
			Button(resumeMenu, "ResumeButton", () => gameManager.GameResume());
			resumeMenu.SetActive(false);
			// The blur sprite is hidden here and wired to the camera rig in WireMatch.
			blur = Obj("Blur", uiRoot);
			blur.AddComponent<UISprite>().spriteName = "Blur";
			blur.SetActive(false);

			// Result, win and tutorial menus.
			GameObject over = Obj("GameOverMenu", uiRoot);
			Add<GameOverMenu>(over, "survivor_UILabel", Label(over, "Rank"), "kill_UILabel", Label(over, "ResultKills"),
				"getMoney_UILabel", Label(over, "ResultMoney"), "time_UILabel", Label(over, "ResultTime"),
				"newScore", go(LocalizedLabel(over, "NewRecord", "NewRecord")));
			Button(over, "BackButton", () => gameManager.ResetGame());
			// The result menu is closed through its own CloseMenu rather than SetActive.
			over.GetComponent<GameOverMenu>().CloseMenu();
			GameObject win = Obj("GameWinMenu", uiRoot);
			// The WinLabel sits on the same object as GameWinMenu and spells "W", "I", "N", each
			// letter with a click of sound.
			Add<GameWinMenu>(win, "winLabel", Add<WinLabel>(win, "win_UILabel", Label(win, "Win"), "text", new[] { "W", "I", "N" }, "sound", Clip("WinLetter", 0.3f)));
			Button(win, "WinOkButton", () => gameManager.Win2());
			win.SetActive(false);
			// Tutorial is a child of the GameTutorial object, so GameTutorial stays active while
			// Tutorial is hidden.
			GameObject tutorial = Obj("Tutorial", Add<GameTutorial>(Obj("GameTutorial", uiRoot)).gameObject);
			LocalizedLabel(tutorial, "TutorialText", "Tutorial");
			Tutorial t = null;
			// The same capture trick as TurboButton: t is read only when the end button is
			// clicked.
			t = Add<Tutorial>(tutorial, "endButton", Button(tutorial, "TutorialEndButton", () => t.CloseTutorial()));
			t.endButton.SetActive(false);
			tutorial.SetActive(false);

			// Hazards: the safe circle (a trigger sphere, radius 100 x scale), districts in 500-deep strips, the sea
			// below the island: a car that leaves the ground (the edge, or a far map that is hidden) falls in and drowns.
			GameObject gas = Obj("PoisonGas");
			gas.layer = LayerZone;
			gas.transform.position = new Vector3(1500, 10, 1500);
			// A sphere collider scales by its largest axis, here 25. A radius of 100 therefore
			// covers 2500 in world units around (1500, 10, 1500).
			gas.transform.localScale = new Vector3(25, 1, 25);
			SphereCollider safe = gas.AddComponent<SphereCollider>();
			safe.isTrigger = true;
			safe.radius = 100;
			Material fog = Mat("PoisonGas");
			MeshRenderer wu = Obj("Wu", gas).AddComponent<MeshRenderer>(), wu2 = Obj("Wu2", gas).AddComponent<MeshRenderer>();
			wu.material = fog;
			wu2.material = Mat("PoisonGas2");
			// The move range of 500 to 2500 keeps the gas centre at least 500 inside the world's
			// edges.
			Add<PoisonGas>(gas, "centerPosition", new Vector3(1500, 10, 1500), "moveRangeX", new Vector2(500, 2500),
				"moveRangeY", new Vector2(500, 2500), "moveSpeed", 5, "toMinimumSizeUsedTime_Minute", 5, "myMaterial", fog,
				"textureScale", 10, "offsetVector2Speed", new Vector2(0.02f, 0.01f), "wuRenderer", wu, "wu2Renderer", wu2, "wu2Speed", 0.05f);
			gas.SetActive(false);
			GameObject districts = Obj("DistrictSystem");
			Add<DistrictSystem>(districts);
			for (int k = 0; k < 6; k++)
				Zone<District>(districts, "District", new Vector3(1500, 0, 250 + 500 * k), new Vector3(3000, 40, 500), "districtName", k + 1);
			// The water box spans y -40 to -20, below the ground's top at 0, and reaches far past
			// the 3000-wide island.
			Zone<Water>(null, "Water", new Vector3(1500, -30, 1500), new Vector3(20000, 20, 20000));

			// Radars see only car cores; zones (gas, districts, water) only car bodies.
			for (int l = 0; l < 32; l++)
			{
				// The core row is set so that the core touches only radars, not ground or bullets.
				// The radar row is set so that radars touch only cores. Since a pair's last call
				// wins, these rows must agree with the bullet and item rows.
				Physics.IgnoreLayerCollision(LayerRadar, l, l != LayerCarCore);
				Physics.IgnoreLayerCollision(LayerCarCore, l, l != LayerRadar);
				Physics.IgnoreLayerCollision(LayerZone, l, l != LayerCarBody);
			}
		}

		void WireMatch()
		{
			Set(gameManager, "gameResumeMenu", resumeMenu);
			Set(gameManager, "nowSurvivorCount_UIlabel", survivorCount);
			// The main camera's parent is the GameCamera rig that CreateCore builds.
			Set(mainCamera.transform.parent.GetComponent<GameCamera>(), "blur", blur);
		}

		T Zone<T>(GameObject parent, string tag, Vector3 position, Vector3 size, params object[] fields) where T : Component
		{
			GameObject z = Obj(tag, parent);
			z.tag = tag;
			z.layer = LayerZone;
			z.transform.position = position;
			BoxCollider box = z.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			return Add<T>(z, fields);
		}

		// A car: body (hit box), core (what radars see), radar with turret, four wheels, turbo flames, controls off.
		GameObject CarPrefab(int i, CarColorInfo[] colorInfos)
		{
			GameObject car = Prefab("Car" + i);
			car.AddComponent<Rigidbody>().mass = 1000;
			// The body box is 5 long, centred 1 up, so it spans z -2.5 to 2.5.
			GameObject body = Obj("Body", car, new Vector3(0, 1, 0));
			body.tag = "CarBody";
			body.layer = LayerCarBody;
			body.AddComponent<BoxCollider>().size = new Vector3(2.5f, 1.5f, 5);
			MeshRenderer model = Obj("Model", body).AddComponent<MeshRenderer>();
			// Every car starts with colorInfos[0], which is white.
			model.material = colorInfos[0].material;
			GameObject core = Obj("Core", car, new Vector3(0, 1, 0));
			core.layer = LayerCarCore;
			core.AddComponent<SphereCollider>().radius = 1;
			GameObject fire = Obj("FireControlSystem", car, new Vector3(0, 2, 0));
			fire.layer = LayerRadar;
			SphereCollider radar = fire.AddComponent<SphereCollider>();
			radar.isTrigger = true;
			radar.radius = 40;
			Add<FireControlSystem>(fire, "sphereCollider", radar, "turret", Obj("Turret", fire).transform, "defaultWeapon", WeaponType.Pistol);

			Wheel[] wheels = new Wheel[4];
			for (int k = 0; k < 4; k++)
			{
				// An even k puts the wheel on the left (-1.1) and an odd k on the right. k < 2
				// puts it at the front (1.6). So 0 is front-left, 1 front-right, 2 rear-left and 3
				// rear-right, matching the axles below.
				GameObject w = Obj("Wheel" + k, car, new Vector3(k % 2 == 0 ? -1.1f : 1.1f, 0.5f, k < 2 ? 1.6f : -1.6f));
				WheelCollider wc = w.AddComponent<WheelCollider>();
				wc.radius = 0.5f;
				wc.suspensionDistance = 0.3f;
				wheels[k] = Add<Wheel>(w, "wheelCollider", wc, "brakeSound", Clip("Brake"));
			}
			// The turbo sits at z -2.6, just past the body's rear face at -2.5.
			GameObject turbo = Obj("TurboEffect", car, new Vector3(0, 1, -2.6f));
			TurboEffect turboEffect = Add<TurboEffect>(turbo, "mainTurboParticle", Obj("MainTurbo", turbo).AddComponent<ParticleSystem>(),
				"turboParticles", new[] { Obj("TurboFire", turbo).AddComponent<ParticleSystem>() }, "turboStartSound", Clip("TurboStart"),
				"turboSound", Clip("Turbo", 3), "turboStopSound", Clip("TurboStop"));
			// The front axle steers and the rear axle drives. Torque comes from carStats, so car
			// 21 gets 900 torque and 500 hp.
			Add<SimpleCarController>(car, "maxMotorTorque", carStats[i, 1], "turboEffect", turboEffect, "axleInfos", new[] {
				new AxleInfo { leftWheel = wheels[0], rightWheel = wheels[1], steering = true },
				new AxleInfo { leftWheel = wheels[2], rightWheel = wheels[3], motor = true } });
			// The front check point is 0.5 ahead of the body's front face.
			Add<Car>(car, "checkFrontPoint", Obj("CheckFrontPoint", car, new Vector3(0, 1, 3)).transform, "maxHp", carStats[i, 0]);
			CarAudio audio = car.AddComponent<CarAudio>();
			foreach (string s in carSounds)
				Set(audio, s, Clip(s));
			car.AddComponent<CarUIs>();
			Add<CarChangeColor>(car, "carColorInfos", colorInfos);
			// Both control scripts stay off in the prefab.
			car.AddComponent<PlayerCarControl>().enabled = false;
			car.AddComponent<AICarControl>().enabled = false;
			Add<CarPhysicsSimulationAnimation>(car, "carBodyModel", model.transform);
			return car;
		}
	}
}
