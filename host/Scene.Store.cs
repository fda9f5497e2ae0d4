// The car store (closed at first): 22 display cars on LDrag's movement target in a small 3D set of their own
// (store camera + drag plane), the labels, hp icons and buttons that CarsStoreMenu drives, and the ad service.
using UnityEngine;

namespace Host
{
	public partial class SceneBuilder
	{
		const int StoreCars = 22, StoreSeparation = 3;
		static readonly string[] storeCarNames = { "Small 4x4", "Ice Cream Truck", "Old Car", "Tow Car", "Limo",
			"Big Truck", "Bus", "Taxi", "Cop", "Ambo", "SWAT", "Mixer Truck", "Dump Truck", "Fuel Truck", "Truck Medic",
			"Fire Truck", "Hammer", "Armor Car", "APC", "Tank A", "Tank B", "Tank C" };
		CarsStoreMenu carsStoreMenu;

		void CreateStore()
		{
			GameObject store = Obj("CarsStoreMenu", uiRoot);
			store.SetActive(false);

			// The 3D set, far from the UI and the maps: an orthographic camera, a drag plane in front of it, the cars.
			GameObject world = Obj("StoreWorld", store, new Vector3(-10000, 0, 0));
			world.layer = LayerDefault;
			Camera cam = Obj("StoreCamera", world, new Vector3(0, 1, -10)).AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 5;
			GameObject plane = Obj("DragPlane", world, new Vector3(0, 0, 5));
			plane.layer = LayerStoreDrag;
			plane.AddComponent<BoxCollider>().size = new Vector3(200, 200, 0.1f);
			GameObject cars = Obj("Cars", world);
			Material[] mats = { Mat("White"), Mat("Red"), Mat("Blue") };
			CarInfo[] infos = new CarInfo[StoreCars];
			for (int i = 0; i < StoreCars; i++)
			{
				GameObject car = Obj("StoreCar" + i, cars, new Vector3(i * StoreSeparation, 0, 0));
				infos[i] = Add<CarInfo>(car, "carName", storeCarNames[i], "hp", 1 + i * 6 / StoreCars, "hitRate", 60 + i,
					"stunt", i < 7 ? "Fast" : i < 19 ? "Tough" : "Armored", "money", i * 200, "cash", (float)i);
				Add<CarChangeColor>(car, "carColorInfos", new[] {
					new CarColorInfo { carColor = CarColor.White, material = mats[0] },
					new CarColorInfo { carColor = CarColor.Red, material = mats[1] },
					new CarColorInfo { carColor = CarColor.Blue, material = mats[2] } });
				Add<TweenRotation>(car, "to", new Vector3(0, 360, 0));
				Obj("Model", car).AddComponent<MeshRenderer>().material = mats[0];
			}
			GameObject drag = Obj("LDrag", world);
			LDrag lDrag = Add<LDrag>(drag, "dragDirection", DragDirection.Horizontal, "dragEffect", DragEffect.FastMove,
				"cam", cam, "layer", 1 << LayerStoreDrag, "movementTarget", cars.transform,
				"lDragController", Add<LDragController>(drag), "indexMin", 0, "indexMax", StoreCars - 1,
				"separationDistance", StoreSeparation);

			// UI: coins, car stats, hp icons (1..5, then "x N"), prices, buttons.
			UILabel money = Label(store, "PlayerMoney");
			Add<TweenScale>(go(money), "from", new Vector3(1.5f, 1.5f, 1));
			GameObject[] hps = new GameObject[6];
			for (int i = 0; i < 5; i++)
				(hps[i] = go(Label(store, "Hp" + (i + 1), (i + 1).ToString()))).SetActive(false);
			hps[5] = Obj("HpMany", store);
			hps[5].AddComponent<UISprite>().spriteName = "Hp";
			UILabel hpCount = Label(hps[5], "HpCount");
			hps[5].SetActive(false);
			GameObject buy = Obj("BuyButton", store);
			GameObject video = Button(store, "WatchVideoButton");
			GameObject ad = Obj("AD");
			carsStoreMenu = Add<CarsStoreMenu>(store, "lDrag", lDrag, "carInfos", infos, "hps", hps,
				"carName_UILabel", LocalizedLabel(store, "CarName", ""), "hp_UILabel", hpCount,
				"carHitRate_UILabel", Label(store, "HitRate"), "carStunt_UILabel", LocalizedLabel(store, "Stunt", ""),
				"carNeedMoney_Money_UILabel", Label(Obj("MoneyPrice", store), "MoneyPriceLabel"),
				"carNeedMoney_Cash_UILabel", Label(Obj("CashPrice", store), "CashPriceLabel"),
				"playerMoney_UILabel", money, "buyCarButton", buy, "gotNewCarSound", Clip("GotNewCar"),
				"notEnoughMoneySound", Clip("NotEnoughMoney"), "ad", Add<AD>(ad), "waterVideo", video,
				"watchVideoMoney_UILabel", Label(video, "WatchVideoMoney"),
				"watchVideo_UIButtonEffect", Add<UIButtonEffect>(video, "uiSprite_OnTheButton", Obj("Icon", video).AddComponent<UISprite>().transform));
			video.GetComponent<UIButton>().onClick.Add(new EventDelegate(carsStoreMenu.WatchVideo));
			video.SetActive(false);
			Button(buy, "BuyByMoneyButton", carsStoreMenu.BuyCarByMoney);
			Button(buy, "BuyByDollarButton", carsStoreMenu.BuyCarByDollar);
			buy.SetActive(false);
			Set(carsStoreMenu, "chooseCarButton", Button(store, "ChooseButton", carsStoreMenu.ChooseCar, () => playerCreater.PlayerCarChange()));
			Button(store, "ColorButton", () => infos[lDrag.nowIndex].GetComponent<CarChangeColor>().ChangeColor());
		}

		void WireStore()
		{
			GameMainMenu menu = mainMenu.GetComponent<GameMainMenu>();
			Button(mainMenu, "StoreButton", carsStoreMenu.OpenMenu, menu.CloseMenu);
			Button(carsStoreMenu.gameObject, "StoreBackButton", carsStoreMenu.CloseMenu, menu.OpenMenu);
		}
	}
}
