/*
 * End-to-end tests start the rank and time server process with HostRun.StartServer and run the
 * game host against its port with a list of commands. Each command's screen print is checked
 * through Step, and the saved prefs file is checked too. Leaderboard rows are seeded by posting
 * scores straight to the server before the game starts. The last three tests run inside this
 * process, loading only the online part of the scene or calling static helpers, and check row
 * objects and date rules directly.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EngineHost;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Free gift, leaderboards and personal page through the stand-in rank and time server; rule tests in process.
	[Collection("Engine")]
	public class OnlineTests
	{
		/// <summary>
		/// Label text printed when a request fails; the tests look for it in a click's print and
		/// the following wait's print together, so the assert holds whichever of the two it lands
		/// in.
		/// </summary>
		const string Failed = "label Connecting: Connection fails, please retry";

		/// <summary>
		/// Posts a form to the server's rank.php so a board already holds other players' rows;
		/// field names the score column for the method, e.g. survivedTimes for
		/// UpdateSurvivedTimesRank.
		/// </summary>
		static void Post(int port, string method, string field, string id, int score)
		{
			using (WebClient w = new WebClient())
				w.UploadValues("http://127.0.0.1:" + port + "/rank.php", new NameValueCollection {
					{ "hash", "hashcode" }, { "method", method }, { "id", id }, { field, score.ToString() } });
		}

		static string Step(string output, int n)
		{
			return StoreTests.Step(output, n);
		}

		/// <summary>
		/// The search starts one past the previous match, and IndexOf's -1 for a missing part is
		/// never greater than at, so a missing or out-of-order part fails with the whole text
		/// shown. Example: parts "a", "b" in "b a b" match at 2 and then at 4.
		/// </summary>
		static void InOrder(string text, params string[] parts)
		{
			int at = -1;
			foreach (string part in parts)
			{
				int next = text.IndexOf(part, at + 1, StringComparison.Ordinal);
				Assert.True(next > at, "'" + part + "' in order in:\n" + text);
				at = next;
			}
		}

		[Fact]
		public void FreeGiftPaysCoinsAndStoresTheNextGiftTime()
		{
			int port;
			Process server = HostRun.StartServer(out port);
			try
			{
				string dir = HostRun.NewPrefsDir();
				// The button shows once the network time has come, in real time (a few paced waits).
				string o = HostRun.RunOnline(dir, port, "wait 1", "wait 1", "wait 1", "click GiftButton", "click BigCoinButton", "wait 1.5",
					"click GiftBackButton");
				// Step 0 is the start-up print, taken before the first wait.
				Assert.DoesNotContain("GiftButton", Step(o, 0));
				// Step 5 follows the BigCoinButton click; the gift is random, so it is read from
				// the label and must fall in 150..399.
				int coins = int.Parse(Regex.Match(Step(o, 5), @"label GiftCount: \+(\d+)").Groups[1].Value);
				Assert.InRange(coins, 150, 399);
				// After the 1.5 s wait the money label shows the whole gift, which the prefs Money
				// must equal because the prefs directory is new.
				Assert.Contains("label GiftMoney: " + coins, Step(o, 6));
				Assert.Contains("GiftBackButton", Step(o, 6));
				// The next gift is three hours off and only seconds have passed, so the countdown
				// reads 2:59:5x.
				Assert.Matches("label GiftTime: 2:59:5\\d\n", Step(o, 7));
				Assert.DoesNotContain("GiftButton", Step(o, 7).Replace("click GiftBackButton", ""));
				string prefs = StoreTests.Prefs(dir);
				Assert.Contains("int\tMoney\t" + coins + "\n", prefs);
				// Only the year is matched, so the assert does not depend on the exact text of the
				// saved time.
				Assert.Matches("string\tTheLastGotFreeGiftDateTime\t[^\n]*" + DateTime.Now.Year, prefs);

				// A restart before the three hours are up counts down from the saved time and shows no gift button.
				o = HostRun.RunOnline(dir, port, "wait 1", "wait 1", "wait 1");
				// Same prefs directory, so the countdown goes on from the saved gift time; the
				// seconds are left open because the restart takes time.
				Assert.Matches("label GiftTime: 2:59:\\d\\d\n", o);
				Assert.DoesNotContain("GiftButton", o);
			}
			finally
			{
				server.Kill();
			}
		}

		[Fact]
		public void LeaderboardsGetAnIdThenListRanksAndKeepRowsForTenSeconds()
		{
			int port;
			Process server = HostRun.StartServer(out port);
			try
			{
				// Three all-time survival rows (50, 40, 30), one weekly row (2) and one kills row
				// (10), each under its own id.
				Post(port, "UpdateSurvivedTimesRank", "survivedTimes", "a", 50);
				Post(port, "UpdateSurvivedTimesRank", "survivedTimes", "b", 40);
				Post(port, "UpdateSurvivedTimesRank", "survivedTimes", "c", 30);
				Post(port, "UpdateWeekSurvivedTimesRank", "weekSurvivedTimes", "d", 2);
				Post(port, "UpdateKilledEnemyRank", "killedEnemy", "e", 10);
				string dir = HostRun.NewPrefsDir();
				// Local figures are 35 survivals, 5 this week and 45 kills, with the last Monday
				// written three weeks back in en-US form.
				File.WriteAllText(Path.Combine(dir, "prefs.txt"), "int\tSurviveQuantity\t35\nint\tWeekSurviveQuantity\t5\nint\tTotalKillsQuantity\t45\n"
					+ "string\tLastMondayDateTime\t" + DateTime.Now.Date.AddDays(-21).ToString(new CultureInfo("en-US")) + "\n");
				string o = HostRun.RunOnline(dir, port, "click LeaderboardButton", "wait 0.5", "click TotalSurviveButton", "wait 0.5",
					"click LeaderboardBackButton", "click LeaderboardButton", "click WeekSurviveButton", "wait 0.5",
					"click TotalKilledButton", "wait 0.5");
				// With no NetworkID in the prefs, the first board shows the connection failure,
				// and afterwards the prefs hold a 32-hex-digit id.
				Assert.Contains(Failed, Step(o, 1) + Step(o, 2));
				Assert.Matches("string\tNetworkID\t[0-9a-f]{32}\n", StoreTests.Prefs(dir));
				// The player's 35 sits between 40 and 30, so c's 30 is fourth; the first three
				// rows show medals instead of rank labels, so Rank 4 is printed and Rank 3 is not.
				InOrder(Step(o, 4), "label Title: You rank", "label Score: 50", "label Score: 40", "label Score: 35", "label Rank: 4", "label Score: 30");
				Assert.DoesNotContain("label Rank: 3", Step(o, 4));
				// Reopening within ten seconds shows the kept rows at once, with no new Connecting
				// label.
				Assert.Contains("label Score: 50", Step(o, 6));
				Assert.DoesNotContain("label Connecting", Step(o, 6));
				// The old Monday has reset the weekly count, so the player's 0 ranks below d's 2,
				// and the 0 is saved.
				InOrder(Step(o, 8), "label Title: You rank", "label Score: 2", "label Score: 0");
				Assert.Contains("int\tWeekSurviveQuantity\t0\n", StoreTests.Prefs(dir));
				InOrder(Step(o, 10), "label Score: 45", "label Score: 10");
				Assert.DoesNotContain("error:", o);
			}
			finally
			{
				server.Kill();
			}
		}

		[Fact]
		public void PersonalPageShowsSavedFigures()
		{
			string dir = HostRun.NewPrefsDir();
			File.WriteAllText(Path.Combine(dir, "prefs.txt"), "int\tTheBestSurviveScore\t3\nint\tSurviveQuantity\t7\nint\tTotalKillsQuantity\t12\n");
			// The proxy points at a port from HostRun.FreePort with no server started, so the
			// figures on step 2 come from the prefs written above.
			string o = HostRun.RunEnv(dir, new[] { "http_proxy=http://127.0.0.1:" + HostRun.FreePort() }, "click LeaderboardButton", "click PersonButton");
			Assert.Contains("label BestRank: 3", Step(o, 2));
			Assert.Contains("label Survivals: 7", Step(o, 2));
			Assert.Contains("label TotalKills: 12", Step(o, 2));
		}

		[Fact]
		public void ServerDownShowsConnectionFailedOnEveryBoardAndKeepsRunning()
		{
			// No server is started on this port: each board click and its wait are checked as a
			// pair (steps 1-2, 3-4, 5-6), and the show at step 9 still prints the menu.
			string o = HostRun.RunOnline(HostRun.NewPrefsDir(), HostRun.FreePort(), "click LeaderboardButton", "wait 0.5", "click WeekSurviveButton",
				"wait 0.5", "click TotalKilledButton", "wait 0.5", "click LeaderboardBackButton", "wait 1", "show");
			Assert.Contains(Failed, Step(o, 1) + Step(o, 2));
			Assert.Contains(Failed, Step(o, 3) + Step(o, 4));
			Assert.Contains(Failed, Step(o, 5) + Step(o, 6));
			Assert.Contains("LeaderboardButton", Step(o, 9));
			Assert.DoesNotContain("GiftButton", o);
		}

		/// <summary>
		/// Throws when no object has the name; with duplicate names it returns the first.
		/// </summary>
		static GameObject Find(string name)
		{
			return Player.AllObjects().First(g => g.name == name);
		}

		/// <summary>
		/// Looks only at direct children and returns null when none matches, so nested parts are
		/// not found.
		/// </summary>
		static T Part<T>(Transform parent, string name) where T : Component
		{
			foreach (Transform c in parent)
				if (c.gameObject.name == name)
					return c.GetComponent<T>();
			return null;
		}

		[Fact]
		public void LeaderboardRowsParseRankIdScoreWithMedalsAndOwnRow()
		{
			// Builds only the online part by calling SceneBuilder's non-public CreateOnline
			// through reflection under a UIRoot object.
			Player.PrefsDir = HostRun.NewPrefsDir();
			Player.Reset();
			SceneBuilder b = new SceneBuilder();
			Player.LoadScene(() => { b.uiRoot = b.Obj("UIRoot"); typeof(SceneBuilder).GetMethod("CreateOnline", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b, null); });
			try
			{
				PlayerInformation.SetPlayerNetworkID("me");
				PlayerInformation.surviveQuantity = 6;
				Leaderboard board = Find("TotalSurviveBoard").GetComponent<Leaderboard>();
				// Reply records are rank|id|score, each ended by '/'; the fourth carries the
				// player's own id, me.
				board.GetPlayerInfoFromNetworkSucceed("1|a|9/2|b|8/3|c|7/4|me|6/");
				Transform rows = Find("Rows").transform;
				Assert.Equal(4, rows.childCount);
				string[] medals = { "GoldMedal", "SilverMedal", "CopperMedal" };
				// Per row: medal only on the first three (gold, silver, copper), rank label only
				// on the fourth, scores 9 down to 6, and only the own row's background tinted.
				for (int i = 0; i < 4; i++)
				{
					Transform row = rows.GetChild(i);
					UISprite medal = Part<UISprite>(row, "Medal");
					Assert.Equal(i < 3, medal.gameObject.activeSelf);
					Assert.Equal(i < 3 ? medals[i] : null, i < 3 ? medal.spriteName : null);
					Assert.Equal(i == 3, Part<UILabel>(row, "Rank").gameObject.activeSelf);
					Assert.Equal((9 - i).ToString(), Part<UILabel>(row, "Score").text);
					Assert.Equal(i == 3 ? new Color(1f, 1f, 0.2488f) : Color.white, Part<UISprite>(row, "Bg").color);
				}
				Assert.Equal("4", Part<UILabel>(rows.GetChild(3), "Rank").text);
				Transform mine = Find("MyRow").transform;
				Assert.Equal("4", Part<UILabel>(mine, "Rank").text);
				Assert.Equal("You rank", Part<UILocalize>(mine, "Title").key);

				Leaderboard week = Find("WeekSurviveBoard").GetComponent<Leaderboard>();
				// The weekly reply lacks me, so its own row shows -- and Unranked; Part searches
				// this board, so another board's MyRow is not picked up.
				week.GetPlayerInfoFromNetworkSucceed("1|a|9/");
				Transform myWeek = Part<Transform>(week.transform, "MyRow");
				Assert.Equal("--", Part<UILabel>(myWeek, "Rank").text);
				Assert.Equal("Unranked", Part<UILocalize>(myWeek, "Title").key);
			}
			finally
			{
				Player.Reset();
			}
		}

		[Fact]
		public void WeeklyCountResetsOnlyAfterANewWeek()
		{
			Player.PrefsDir = HostRun.NewPrefsDir();
			// Clears the saved Monday so the first call only has to store one.
			PlayerPrefs.SetString("LastMondayDateTime", "");
			PlayerInformation.weekSurviveQuantity = 5;
			// A midweek afternoon is stored as that week's Monday at midnight.
			PlayerInformation.SetLastMondayDateTime(new DateTime(2026, 12, 16, 15, 0, 0));
			Assert.Equal(new DateTime(2026, 12, 14), TimeTools.StringToDateTime(PlayerPrefs.GetString("LastMondayDateTime")));
			// Late on the Sunday of the same week: no reset, the count stays 5.
			PlayerInformation.SetLastMondayDateTime(new DateTime(2026, 12, 20, 23, 0, 0));
			Assert.Equal(5, PlayerInformation.weekSurviveQuantity);
			// The next Tuesday starts a new week: the count and its pref drop to 0 and that week's
			// Monday is saved.
			PlayerInformation.SetLastMondayDateTime(new DateTime(2026, 12, 22));
			Assert.Equal(0, PlayerInformation.weekSurviveQuantity);
			Assert.Equal(0, PlayerPrefs.GetInt("WeekSurviveQuantity", -1));
			Assert.Equal(new DateTime(2026, 12, 21), TimeTools.StringToDateTime(PlayerPrefs.GetString("LastMondayDateTime")));
		}

		[Fact]
		public void TimeToolsAndFormatConvetorRules()
		{
			DateTime t = new DateTime(2026, 12, 18, 15, 30, 0);
			// Seconds from the second argument to the first: 90.
			Assert.Equal(90, TimeTools.GetTheLastDateTimeToTargetDateTimePassedSecond(t.AddSeconds(90), t));
			// StringToDateTime reads back the default ToString text and gives DateTime.MinValue
			// for text it cannot parse.
			Assert.Equal(t, TimeTools.StringToDateTime(t.ToString()));
			Assert.Equal(DateTime.MinValue, TimeTools.StringToDateTime("not a date"));

			// 3599.25 s is 59 min 59.25 s; the fraction is dropped, giving 59:59.
			Assert.Equal("59:59", FormatConvetor.TimeFormatTo_mm_ss(3599.25f));
			// Puts "1" at index 2 of "1000", giving "1010".
			Assert.Equal("1010", FormatConvetor.ReplaceIndex("1000", 2, "1"));
		}
	}
}
