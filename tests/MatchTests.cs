using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// A match from start to result, driven through the start as a user would (seed 1: the same born point each run).
	public class MatchTests
	{
		// A player who has seen the tutorial and drives the toughest car (store index 21).
		static string TankPrefs()
		{
			string dir = HostRun.NewPrefsDir();
			File.WriteAllText(Path.Combine(dir, "prefs.txt"), "int\tTutorialFinished\t1\nint\tUsingCarIndex\t21\n");
			return dir;
		}

		// The screen printed after the command line "> command" (up to the next command).
		static string After(string output, string command)
		{
			int i = output.IndexOf("> " + command + "\n");
			Assert.True(i >= 0, "no command " + command);
			int end = output.IndexOf("\n> ", i + 2);
			return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
		}

		static string Buttons(string screen)
		{
			return screen.Substring(screen.LastIndexOf("buttons:"));
		}

		[Fact]
		public void StartOpensTheHudWithAWelcomeAndTheFirstMatchShowsTheTutorialOnce()
		{
			string prefs = HostRun.NewPrefsDir();
			string output = HostRun.Run(prefs, "wait 2", "click StartButton", "wait 1.5", "click TutorialEndButton");
			string start = After(output, "click StartButton");
			Assert.Contains("label SurvivorCount: 100", start);
			Assert.Contains("label Broadcast: Welcome to the battle!", start);
			Assert.Contains("label TutorialText: ", start);
			Assert.DoesNotContain("StartButton", Buttons(start));
			Assert.Contains("TutorialEndButton", Buttons(After(output, "wait 1.5")));
			Assert.DoesNotContain("TutorialEndButton", Buttons(After(output, "click TutorialEndButton")));

			output = HostRun.Run(prefs, "wait 2", "click StartButton", "wait 1.5");
			Assert.Contains("label SurvivorCount: 100", output);
			Assert.DoesNotContain("Tutorial", output);
		}

		[Fact]
		public void TheCarDrivesByItselfSteersBrakesAndBoosts()
		{
			string output = HostRun.Run(TankPrefs(), "wait 2", "click StartButton", "wait 12", "key left down", "key right down",
				"wait 3", "key left up", "key right up", "key q down");
			// Forward by itself: top speed hides the turbo button, and the car reaches the next district.
			Assert.DoesNotContain("TurboButton", Buttons(After(output, "wait 12")));
			Assert.Contains("You have entered district C", After(output, "wait 12"));
			// Both keys brake and reverse: slow again, the turbo button is back; q boosts and hides it.
			Assert.Contains("TurboButton", Buttons(After(output, "wait 3")));
			Assert.DoesNotContain("TurboButton", Buttons(After(output, "key q down")));

			// Holding a touch on the left half steers the car round in circles: it stays in its district.
			output = HostRun.Run(TankPrefs(), "wait 2", "click StartButton", "touch 100 360 began", "wait 25");
			Assert.DoesNotContain("You have entered", output);
		}

		[Fact]
		public void RivalsComeAndSurvivorsFallWithBroadcasts()
		{
			string[] commands = new[] { "wait 2", "click StartButton", "key left down" }.Concat(Enumerable.Repeat("wait 10", 24)).ToArray();
			string output = HostRun.Run(TankPrefs(), commands);
			int[] counts = Regex.Matches(output, "label SurvivorCount: (\\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
			Assert.True(counts.Last() < 80, "survivors left: " + counts.Last());
			Assert.Matches("label Hp: \\d+/(?!500\\b)\\d+", output);
			Assert.Contains("Supplies have been dropped at the safe point (District ", output);
			Assert.Matches("A survivor (was|drowned|escaped)", output);
		}

		[Fact]
		public void PoisonGasWarnsAndHurtsOutsideTheSafeCircle()
		{
			string[] commands = new[] { "wait 2", "click StartButton", "key left down", "wait 180" }
				.Concat(Enumerable.Range(0, 12).SelectMany(i => new[] { "wait 5", "show" })).ToArray();
			string output = HostRun.Run(TankPrefs(), commands);
			string[] shows = output.Split(new[] { "> show\n" }, System.StringSplitOptions.None).Skip(1).Select(s => s.Substring(0, s.IndexOf("> "))).ToArray();
			int warned = System.Array.FindIndex(shows, s => s.Contains("label Warning: Leave the poison gas!"));
			Assert.True(warned >= 0, "no warning");
			Assert.Contains(shows.Skip(warned + 1), s => s.Contains("label SurvivorCount:") && !s.Contains("label Warning:"));
			// Between two looks with the warning on and no rival's hp bar in sight, the gas alone takes 1 hp a second.
			int[] hp = shows.Select(s => s.Contains("label Warning:") && Regex.Matches(s, "label Hp: ").Count == 1
				? int.Parse(Regex.Match(s, "label Hp: (\\d+)/500").Groups[1].Value) : -1).ToArray();
			Assert.Contains(Enumerable.Range(1, hp.Length - 1), i => hp[i - 1] > 0 && hp[i] > 0 && hp[i - 1] - hp[i] == 5);
		}

		[Fact]
		public void PauseFreezesTheGameUnderTheResumeMenu()
		{
			string output = HostRun.Run(TankPrefs(), "wait 2", "click StartButton", "wait 3", "click PauseButton", "wait 10",
				"click ResumeButton", "wait 30");
			Assert.Contains("buttons: ResumeButton", After(output, "click PauseButton"));
			Assert.Equal("> wait 10\nbuttons: ResumeButton", After(output, "wait 10").Trim());
			Assert.Contains("label SurvivorCount: 100", After(output, "click ResumeButton"));
			Assert.Contains("PauseButton", Buttons(After(output, "click ResumeButton")));
			Assert.Matches("label SurvivorCount: 9\\d", After(output, "wait 30"));
		}

		[Fact]
		public void GameOverShowsTheResultSavesItAndGoesBackToTheMenu()
		{
			// Straight on from the born point the car leaves the island within a minute and drowns, barely scratched.
			string prefs = TankPrefs();
			string output = HostRun.Run(prefs, "wait 2", "click StartButton", "wait 60", "click BackButton", "wait 2", "show");
			string result = After(output, "wait 60");
			Assert.True(Regex.Matches(output, "label Hp: (\\d+)/500").Cast<Match>().All(m => int.Parse(m.Groups[1].Value) > 400));
			Assert.Matches("label Rank: #9\\d", result);
			Assert.Contains("label ResultKills: ", result);
			Assert.Contains("label ResultMoney: +", result);
			Assert.Matches("label ResultTime: 0:\\d\\d", result);
			Assert.Contains("label NewRecord: New best rank!", result);
			Assert.Equal("buttons: BackButton", Buttons(result).Trim());
			string saved = File.ReadAllText(Path.Combine(prefs, "prefs.txt"));
			Assert.Matches("TheBestSurviveScore\t9\\d", saved);
			Assert.Contains("TotalKillsQuantity\t", saved);

			// Back to the menu: rivals and HUD gone, the player's new car waits at the start button.
			string menu = After(output, "show");
			Assert.Contains("StartButton", Buttons(menu));
			Assert.Single(Regex.Matches(menu, "label Hp: ").Cast<Match>());
			Assert.DoesNotContain("SurvivorCount", menu);
		}

		[Fact]
		public void TheLastSurvivorWinsThreeHundredCoins()
		{
			string prefs = TankPrefs();
			string output = HostRun.Run(prefs, "wait 2", "click StartButton", "key left down", "wait 800", "click WinOkButton",
				"click BackButton");
			Assert.Contains("label Win:   W I N", output);
			string result = After(output, "click WinOkButton");
			Assert.Contains("label Rank: #1", result);
			// 300 coins for the win and one for each kill on the way (the tank's kill pay).
			int money = 300 + int.Parse(Regex.Match(result, "label ResultKills: (\\d+)").Groups[1].Value);
			Assert.Contains("label ResultMoney: +" + money, result);
			Assert.Contains("int\tMoney\t" + money, File.ReadAllText(Path.Combine(prefs, "prefs.txt")));
			Assert.Contains("StartButton", Buttons(After(output, "click BackButton")));
		}
	}
}
