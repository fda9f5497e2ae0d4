// The core of the scene: cameras, UI root, GameManager, main and options menus, boot-time systems (language,
// options, music, clouds) and the world (3x3 maps of ground tiles, plants and stones, the player's spawner).
using UnityEngine;

namespace Host
{
	public partial class SceneBuilder
	{
		/// <summary>
		/// This is kept so that WireCore can hand it the car prefabs, which CreateMatch builds
		/// after this.
		/// </summary>
		PlayerCreater playerCreater;

		/// <summary>
		/// This assigns mainCamera, nguiCamera, uiRoot, mainMenu and gameManager. CreateCombat and
		/// CreateMatch use these, so it has to run before them.
		/// </summary>
		void CreateCore()
		{
			Add<ChooseSystemLanguage>(Obj("ChooseSystemLanguage"));
			Add<GameFrameSetting>(Obj("GameFrameSetting"));

			// Cameras: the GameCamera rig follows the player; its child is the main camera looking down at an angle.
			GameObject rig = Obj("GameCamera");
			rig.tag = "GameCamera";
			// The point (1500, 0, 1500) is the middle of the 3000 x 3000 world made of the 3x3
			// tiles below.
			rig.transform.position = new Vector3(1500, 0, 1500);
			// The main camera sits 50 up and 35 behind the rig, pitched 55 degrees down.
			GameObject cam = Obj("Main Camera", rig, new Vector3(0, 50, -35));
			cam.tag = "MainCamera";
			cam.transform.localEulerAngles = new Vector3(55, 0, 0);
			mainCamera = cam.AddComponent<Camera>();
			mainCamera.fieldOfView = 40;
			Add<GameCamera>(rig);

			GameObject ngui = Obj("NGUICamera");
			ngui.tag = "NGUICamera";
			ngui.layer = LayerNGUI;
			// The NGUI camera and the UI root sit 5000 below the world's ground, which has its top
			// at y 0.
			ngui.transform.position = new Vector3(0, -5000, 0);
			nguiCamera = ngui.AddComponent<Camera>();
			nguiCamera.orthographic = true;
			nguiCamera.orthographicSize = 1;
			uiRoot = Obj("UIRoot", ngui);

			// Main menu.
			GameObject logo = Obj("Logo", uiRoot);
			logo.AddComponent<UISprite>().spriteName = "logo";
			mainMenu = Obj("MainMenu", uiRoot);
			// The lambda reads gameManager when clicked, so it still works even though gameManager
			// is only assigned further down.
			GameObject start = Button(mainMenu, "StartButton", () => gameManager.GameStart());
			start.SetActive(false);
			Add<GameMainMenu>(mainMenu, "startGameButton", start,
				"gameName_cn", go(Label(mainMenu, "GameName_cn", "标题")),
				"gameName_en", go(Label(mainMenu, "GameName_en", "Title")));

			// Options menu (closed at first): on/off toggles whose look UIButtonEffect sets.
			GameObject options = Obj("OptionsMenu", uiRoot);
			GameOptionsMenu optionsMenu = Add<GameOptionsMenu>(options);
			// Each toggle reads the GameOptions value when clicked. For example, with BGM == 1 a
			// click calls CloseBGM, otherwise OpenBGM.
			Set(optionsMenu, "bgm_UIButtonEffect", Toggle(options, "BGMButton", () => GameOptions.BGM == 1, optionsMenu.CloseBGM, optionsMenu.OpenBGM));
			Set(optionsMenu, "shadow_UIButtonEffect", Toggle(options, "ShadowButton", () => GameOptions.Shadow == 1, optionsMenu.CloseShadows, optionsMenu.OpenCloseFitShadows));
			Button(options, "OptionsBackButton", optionsMenu.CloseMenu);
			Button(mainMenu, "OptionsButton", optionsMenu.OpenMenu);
			// The menu is closed only after its buttons exist under it.
			options.SetActive(false);

			gameManager = Add<GameManager>(Obj("GameManager"), "logo", logo,
				"gameOverSound", Clip("GameOver", 2), "getMoneySound", Clip("GetMoney", 0.5f));
			gameManager.gameObject.tag = "GameManager";
			GameObject bgm = Obj("GameBGM");
			// The music player gets its own AudioSource on the same object.
			Add<GameBGM>(bgm, "menuBGM", Clip("MenuBGM", 90), "gameBGM", Clip("GameBGM", 90), "myAudioSource", bgm.AddComponent<AudioSource>());
			Add<GameInitialize>(Obj("GameInitialize"));
			GameObject rate = Obj("RateWindow", uiRoot);
			Add<RateWindow>(rate);
			rate.SetActive(false);

			GameObject cloud = Prefab("Cloud");
			Add<Cloud>(cloud, "moveDirection", new Vector3(1, 0, 0.5f));
			// The system gets the camera rig, not the main camera, and holds at most 8 clouds.
			Add<CloudSystem>(Obj("CloudSystem"), "cloudPrefabs", new[] { cloud }, "gameCamera", rig.transform, "maxCount", 8);

			// World: 3x3 maps of 1000x1000 ground tiles (top at y = 0), the right column desert.
			GameObject lawn = Ground("Lawn"), desert = Ground("Desert");
			Map2DArray[] columns = new Map2DArray[3];
			for (int x = 0; x < 3; x++)
			{
				columns[x].maps = new Map[3];
				for (int y = 0; y < 3; y++)
				{
					GameObject m = Obj("Map" + x + y);
					// Map centres fall at 1000x + 500. For example, Map21 sits at (2500, 0, 1500)
					// and covers x 2000 to 3000 and z 1000 to 2000.
					m.transform.position = new Vector3(1000 * x + 500, 0, 1000 * y + 500);
					// Each map holds one ground tile at its own origin. Column x == 2, which
					// covers x 2000 to 3000, uses desert.
					columns[x].maps[y] = Add<Map>(m, "prefabInstantiaInfos", new[] {
						new PrefabInstantiaInfo(Vector3.zero, Vector3.zero, Vector3.one, x == 2 ? desert : lawn, m) });
				}
			}
			Add<MapsManager>(Obj("MapsManager"), "map2DArray", columns);

			// The same stone prefab also fills the sand-beach list.
			GameObject stone = Obstacle("Stone", new Vector3(3, 2, 3));
			Add<PlantAndStoneCreater>(Obj("PlantAndStoneCreater"), "layer", 1 << LayerGround,
				"tree_Prefabs", new[] { Plant("Tree") }, "cactus_Prefabs", new[] { Plant("Cactus") },
				"stone_Prefabs", new[] { stone }, "sandbeach_Prefab", new[] { stone },
				"lawnBuilding_Prefabs", new[] { Obstacle("House", new Vector3(10, 6, 10)) },
				"desertBuilding_Prefabs", new[] { Obstacle("AdobeHouse", new Vector3(10, 5, 10)) });
			// The spawn range of 0 to 3000 on x and z matches the three 1000-wide tiles each way.
			playerCreater = Add<PlayerCreater>(Obj("PlayerCreater"), "layer", 1 << LayerGround,
				"mapSizeX", new Vector2(0, 3000), "mapSizeZ", new Vector2(0, 3000));
		}

		/// <summary>
		/// This needs carPrefabs, which only CreateMatch fills, so it must run after it.
		/// </summary>
		void WireCore()
		{
			Set(playerCreater, "car_Prefabs", carPrefabs);
		}

		// An on/off button: a click turns the option off when it is on, else on.
		UIButtonEffect Toggle(GameObject parent, string name, System.Func<bool> isOn, EventDelegate.Callback off, EventDelegate.Callback on)
		{
			// The click picks `off` or `on` by calling isOn() at that moment, then runs the chosen
			// callback.
			GameObject b = Button(parent, name, () => (isOn() ? off : on)());
			Transform knob = Obj("Knob", b).AddComponent<UISprite>().transform;
			// Sprite names are built from the button name, for example "BGMButtonOn" and
			// "BGMButtonOff". The knob uses "KnobOn" and "KnobOff".
			return Add<UIButtonEffect>(b, "uiSprite_OnTheButton", knob, "releaseY", 4, "uiSprite_On_TextureName", name + "On",
				"uiSprite_Off_TextureName", name + "Off", "uiSprite_OnTheButton_On_TextureName", "KnobOn",
				"uiSprite_OnTheButton_Off_TextureName", "KnobOff");
		}

		GameObject Ground(string tag)
		{
			GameObject g = Prefab(tag);
			// The tag is the prefab name, so the tiles are tagged "Lawn" and "Desert".
			g.tag = tag;
			g.layer = LayerGround;
			BoxCollider box = g.AddComponent<BoxCollider>();
			// A box 1 thick with its centre at -0.5 spans y -1 to 0, which puts the tile's top at
			// its origin.
			box.center = new Vector3(0, -0.5f, 0);
			box.size = new Vector3(1000, 1, 1000);
			return g;
		}

		GameObject Obstacle(string name, Vector3 size)
		{
			GameObject o = Prefab(name);
			o.layer = LayerObstacle;
			BoxCollider box = o.AddComponent<BoxCollider>();
			// Raising the centre by half the height stands the box on the origin. For example, a
			// House 6 high spans y 0 to 6.
			box.center = new Vector3(0, size.y / 2, 0);
			box.size = size;
			return o;
		}

		// A plant that a car body knocks down (trigger), leaving the pool's tree particle.
		GameObject Plant(string name)
		{
			// A plant starts as a solid 2 x 6 x 2 obstacle box, which then becomes a trigger.
			GameObject p = Obstacle(name, new Vector3(2, 6, 2));
			BoxCollider box = p.GetComponent<BoxCollider>();
			box.isTrigger = true;
			Add<Plant>(p, "model", Obj("Model", p), "boxCollider", box, "crashSound", Clip("TreeCrash"));
			return p;
		}
	}
}
