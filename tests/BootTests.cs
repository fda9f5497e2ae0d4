/*
 * Runs the built game through HostRun with typed commands and checks the printed screen text:
 * labels, button lists and the closing exit. Each test starts from a fresh prefs directory, except
 * where one directory is reused across runs to show that a choice made in the first run is still
 * in force in the next.
 */
using Xunit;

namespace Tests
{
	// Boot, Options and Exit, driven through the start as a user would.
	public class BootTests
	{
		// The last "buttons:" line of a screen print.
		static string Buttons(string output)
		{
			// LastIndexOf picks the latest screen print; if the text holds no "buttons:" line, i
			// is -1 and Substring throws, so the test fails instead of reading an empty list.
			int i = output.LastIndexOf("buttons:");
			return output.Substring(i, output.IndexOf('\n', i) - i);
		}

		[Fact]
		public void BootShowsStartButtonAfterAboutASecondAndPlacesThePlayerCar()
		{
			string output = HostRun.Run(HostRun.NewPrefsDir(), "wait 0.5", "wait 1");
			// early ends at the echo of the second command, so it holds only what the first 0.5 s
			// printed; the start button must therefore appear after 0.5 s but by 1.5 s.
			string early = output.Substring(0, output.IndexOf("> wait 1"));
			Assert.DoesNotContain("StartButton", Buttons(early));
			Assert.Contains("StartButton", Buttons(output));
			Assert.Contains("label GameName_en: Title", output);
			Assert.Contains("label Hp: ", output);
			Assert.DoesNotContain("error:", output);
		}

		[Fact]
		public void LanguageIsChosenFromTheSystemOnceAndKept()
		{
			string prefs = HostRun.NewPrefsDir();
			string zh = HostRun.RunEnv(prefs, new[] { "LANG=zh_CN.UTF-8" }, "show");
			Assert.Contains("label GameName_cn: 标题", zh);
			Assert.DoesNotContain("GameName_en", zh);
			// Same prefs directory, different system language: the label stays Chinese because the
			// first run's choice was stored.
			string again = HostRun.RunEnv(prefs, new[] { "LANG=en_US.UTF-8" }, "show");
			Assert.Contains("label GameName_cn: 标题", again);
			Assert.DoesNotContain("GameName_en", again);
		}

		[Fact]
		public void OptionsAreChangedAndAppliedAtTheNextStart()
		{
			string prefs = HostRun.NewPrefsDir();
			string output = HostRun.Run(prefs, "click OptionsButton", "click BGMButton", "click ShadowButton");
			Assert.Contains("button BGMButton: BGMButtonOn", output);
			Assert.Contains("button ShadowButton: ShadowButtonOn", output);
			Assert.Contains("button BGMButton: BGMButtonOff", output);
			Assert.Contains("button ShadowButton: ShadowButtonOff", output);
			// A second run on the same prefs opens Options with both switches still Off, then
			// turns BGM back on; the third run shows that change was saved as well.
			output = HostRun.Run(prefs, "click OptionsButton", "click BGMButton");
			Assert.Contains("button BGMButton: BGMButtonOff\nbutton ShadowButton: ShadowButtonOff", output.Replace("\r", ""));
			Assert.Contains("button BGMButton: BGMButtonOn", output);
			output = HostRun.Run(prefs, "click OptionsButton");
			Assert.Contains("button BGMButton: BGMButtonOn\nbutton ShadowButton: ShadowButtonOff", output.Replace("\r", ""));
		}

		[Fact]
		public void EscapeOnTheMainMenuExits()
		{
			// Passing needs "exit" to be the last non-blank text of stdout and stderr together, so
			// the queued "show" after the escape key must print no screen.
			string output = HostRun.Run(HostRun.NewPrefsDir(), "wait 1.5", "key escape down", "show");
			Assert.Contains("> key escape down", output);
			Assert.EndsWith("exit", output.TrimEnd());
		}
	}
}
