// Online parts: GameNetwork (rank server) with the FreeGiftTimer (network time), the free gift menu (its main-menu
// button shows once the gift is due, else the time left) and the leaderboard menu with its three boards, row prefab
// and personal page. All menus closed at first.
using UnityEngine;

namespace Host
{
	public partial class SceneBuilder
	{
		GameGiftMenu giftMenu;
		GameLeaderboardMenu leaderboardMenu;

		void CreateOnline()
		{
			GameObject network = Obj("GameNetwork");
			network.tag = "GameNetwork";
			FreeGiftTimer timer = Add<FreeGiftTimer>(network);
			Add<GameNetwork>(network, "freeGiftTimer", timer);

			// Gift: the big coin pays and stores the next gift time; small coins fly out; back appears after 1 s.
			GameObject gift = Obj("GiftMenu", uiRoot);
			gift.SetActive(false);
			UILabel count = Label(gift, "GiftCount"), coins = Label(gift, "GiftMoney");
			go(count).SetActive(false);
			go(coins).SetActive(false);
			Add<TweenScale>(go(coins), "from", new Vector3(1.5f, 1.5f, 1));
			TweenPosition[] smalls = new TweenPosition[5];
			for (int i = 0; i < smalls.Length; i++)
			{
				smalls[i] = Add<TweenPosition>(Obj("SmallCoin" + i, gift), "duration", 0.5f);
				smalls[i].gameObject.AddComponent<UISprite>().spriteName = "Coin";
				smalls[i].gameObject.SetActive(false);
			}
			GameObject back = Button(gift, "GiftBackButton", () => giftMenu.CloseMenu(), () => mainMenu.GetComponent<GameMainMenu>().OpenMenu());
			back.SetActive(false);
			giftMenu = Add<GameGiftMenu>(gift, "gameMoney_UILabel", coins, "getMoneyCount_UILabel", count,
				"getMoneyCount_TweenScale", Add<TweenScale>(go(count), "from", Vector3.zero), "smallMoney_TweenPositions", smalls,
				"backButton", back);
			Set(giftMenu, "bigMoney", Button(gift, "BigCoinButton", giftMenu.GetGift, timer.CalculateTheLastGotFreeGiftDateTime));

			// Leaderboards: total survivals, weekly survivals, total kills; each with its own rows and "my" row.
			GameObject lb = Obj("LeaderboardMenu", uiRoot);
			lb.SetActive(false);
			GameObject row = Prefab("LeaderboardRow");
			RowInfo(row);
			Leaderboard[] boards = new Leaderboard[3];
			string[] names = { "TotalSurviveBoard", "WeekSurviveBoard", "TotalKilledBoard" };
			for (int i = 0; i < 3; i++)
			{
				GameObject b = Obj(names[i], lb);
				GameObject bgs = Obj("Bgs", b);
				bgs.AddComponent<UISprite>().spriteName = "Bg";
				GameObject panel = Obj("Panel", b);
				boards[i] = Add<Leaderboard>(b, "leaderboardNum", i, "leaderboardPlayerInfo_Prefab", row,
					"instantiatePoint", Obj("Rows", panel).transform, "myLeaderboardPlayerInfo", RowInfo(Obj("MyRow", b)),
					"bgs", bgs, "uiPanel", panel.AddComponent<UIPanel>(),
					"connecting_UILabel", LocalizedLabel(bgs, "Connecting", "Connecting..."));
				b.SetActive(false);
			}
			GameObject person = Obj("Person", lb);
			GameObject[] ups = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				ups[i] = Obj("BoardUp" + (i + 1), lb);
				ups[i].AddComponent<UISprite>().spriteName = "Board_Up";
				ups[i].SetActive(false);
			}
			leaderboardMenu = Add<GameLeaderboardMenu>(lb, "theBestSurviveScore", Label(person, "BestRank"),
				"surviveQuantity", Label(person, "Survivals"), "totalKillsQuantity", Label(person, "TotalKills"),
				"totalSurviveCount_Leaderboard", boards[0], "weekSurviveCount_Leaderboard", boards[1],
				"totalKilled_Leaderboard", boards[2], "person", person,
				"board_Up01", ups[0], "board_Up02", ups[1], "board_Up03", ups[2], "board_Up04", ups[3]);
			person.SetActive(false);
			Button(lb, "TotalSurviveButton", leaderboardMenu.OpenTotalSurviveCount);
			Button(lb, "WeekSurviveButton", leaderboardMenu.OpenWeekSurviveCount);
			Button(lb, "TotalKilledButton", leaderboardMenu.OpenTotalKilled);
			Button(lb, "PersonButton", leaderboardMenu.OpenPerson);
		}

		void WireOnline()
		{
			GameMainMenu menu = mainMenu.GetComponent<GameMainMenu>();
			Add<FreeGiftButton>(mainMenu, "giftButton", Button(mainMenu, "GiftButton", giftMenu.OpenMenu, menu.CloseMenu),
				"leftTime_UILabel", Label(mainMenu, "GiftTime"));
			Button(mainMenu, "LeaderboardButton", leaderboardMenu.OpenMenu, menu.CloseMenu);
			Button(leaderboardMenu.gameObject, "LeaderboardBackButton", leaderboardMenu.CloseMenu, menu.OpenMenu);
		}

		// A leaderboard row: medal (top three) or rank number, score, "You rank"/"Unranked" title, background.
		LeaderboardPlayerInfo RowInfo(GameObject r)
		{
			GameObject[] parts = { Obj("Medal", r), go(Label(r, "Rank")), go(Label(r, "Score")),
				go(LocalizedLabel(r, "Title", "You rank")), Obj("Bg", r) };
			foreach (GameObject p in parts)
				p.SetActive(false);
			return Add<LeaderboardPlayerInfo>(r, "num_UISprite", parts[0].AddComponent<UISprite>(), "num_UILabel", parts[1].GetComponent<UILabel>(),
				"count_UILabel", parts[2].GetComponent<UILabel>(), "label_UILabel", parts[3].GetComponent<UILabel>(),
				"bg", parts[4].AddComponent<UISprite>());
		}
	}
}
