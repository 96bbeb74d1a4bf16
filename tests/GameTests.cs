/*
 * Each test runs the built example as its own dotnet process, types a script of commands on its
 * standard input and checks the text that each look command printed. Most tests use a new
 * temporary working directory. Tests that reuse one directory across two runs check what
 * PlayerPrefs.txt keeps between runs, such as the sound settings and the best score. Screens are
 * picked by index, and index 0 holds whatever was printed before the first look.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

public class GameTests {
	/// <summary>
	/// Clicks at (490, 176), where the menu's start button sits, then waits 1.1 s, which is about
	/// 33 frames.
	/// </summary>
	const string Start = "click 490 176\nwait 1.1";
	/// <summary>
	/// Waits, hits the Collider once, drops up to 100 balls out of the box and waits for the
	/// result.
	/// </summary>
	const string GameOver = "wait 3.5\nhit Collider\nfall 100\nwait 6";
	/// <summary>
	/// Child objects are made without a position, so the body line shows the origin, the identity
	/// rotation and three white materials.
	/// </summary>
	const string White = "body (0, 0, 0) (0, 0, 0, 1) (1, 1, 1) (1, 1, 1) (1, 1, 1)";

	// Runs the built example in the folder and types the commands; returns each screen that `look` printed.
	static string[] PlayIn(string folder, params string[] commands) {
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")) {
			WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
		using var run = Process.Start(info);
		// Closing standard input makes ReadLine return null, which ends Main, so the process exits
		// instead of waiting for more input.
		run.StandardInput.Write(string.Join("\n", commands) + "\n");
		run.StandardInput.Close();
		var output = run.StandardOutput.ReadToEnd();
		run.WaitForExit();
		Assert.Equal(0, run.ExitCode);
		// Element k is the text printed after the k-th screen: marker and up to the next one, and
		// element 0 is everything printed before the first marker.
		return output.Split("screen:\n");
	}

	static string NewFolder() => Directory.CreateTempSubdirectory().FullName;

	static string[] Play(params string[] commands) => PlayIn(NewFolder(), commands);

	static void Shows(string screen, params string[] parts) {
		foreach (var part in parts){
			Assert.Contains(part, screen);
		}
	}

	/// <summary>
	/// Returns every whole line that starts with the given prefix, so Lines(s, "body") gives each
	/// body line.
	/// </summary>
	static string[] Lines(string screen, string start) => Regex.Matches(screen, "(?m)^" + Regex.Escape(start) + ".*$").Select(m => m.Value).ToArray();

	/// <summary>
	/// Reads the number right after the prefix; for example, "body (" on the line "body (0, 0, 0)
	/// …" gives 0. A prefix with no match leaves an empty string, which makes the parse throw.
	/// </summary>
	static float Number(string screen, string after) => float.Parse(Regex.Match(screen, "(?m)^" + Regex.Escape(after) + @"(-?[\d.]+)").Groups[1].Value);

	[Fact]
	public void StartShowsTheGame() {
		var screens = Play("look", "click 10 10", "look", Start, "look", "wait 2", "look");
		// A click away from every button must leave the menu unchanged.
		Assert.Equal(screens[1], screens[2]);
		Shows(screens[1], "Button start ", "Button exit ", "Button audio ", "Button music ");
		Assert.DoesNotContain("RepeatButton", screens[1]);
		Shows(screens[3], "Main Camera (-1.7, 15, -0.75)", "Button restart ", "\"Points:0\"", "\"Best :0\"", "RepeatButton left", "RepeatButton right");
		Assert.DoesNotContain("Button start", screens[3]);
		Assert.DoesNotContain("WaterMenu", screens[3]);
		Assert.Single(Lines(screens[3], "vagon"));
		Assert.Equal(100, Lines(screens[4], "ball(Clone) ").Length);
	}

	[Fact]
	public void ExitEndsTheProgram() {
		// Application.Quit exits before look runs, so no screen: marker is printed and the split
		// leaves one empty string.
		Assert.Equal(new[] { "" }, Play("click 490 285", "look"));
	}

	[Fact]
	public void SoundTurnsOffAndStaysOff() {
		var folder = NewFolder();
		var screens = PlayIn(folder, "look", "click 382 425", "look");
		Shows(screens[1], "Button audio audioOn");
		Shows(screens[2], "Button audio audioOff");
		// This second run uses the same directory, so it sees the audio setting saved by the first
		// run.
		screens = PlayIn(folder, "look", Start, "hit Mesh7", "hit Collider", "look");
		Shows(screens[1], "Button audio audioOff");
		Assert.DoesNotContain("sound", screens[1]);
		Shows(screens[2], "\"Points:10\"");
	}

	[Fact]
	public void MusicTurnsOnAndStaysOn() {
		var folder = NewFolder();
		var screens = PlayIn(folder, "look", "click 598 425", "look");
		Shows(screens[1], "Button music musicOff");
		Assert.Matches("Main Camera .* muted", screens[1]);
		screens = PlayIn(folder, "look");
		Shows(screens[1], "Button music musicOn");
		Assert.DoesNotMatch("Main Camera .* muted", screens[1]);
	}

	[Fact]
	public void ArrowsTurnTheCamera() {
		var screens = Play(Start, "press 940 600", "wait 1", "release", "look", "press 40 600", "wait 2", "release", "look");
		// The prefix pins the position and the first rotation component, so the number read is the
		// rotation's y component.
		Assert.InRange(Number(screens[1], "Main Camera (-1.7, 15, -0.75) (0, "), -0.5f, -0.4f);
		Assert.InRange(Number(screens[2], "Main Camera (-1.7, 15, -0.75) (0, "), 0.4f, 0.5f);
	}

	[Fact]
	public void WagonsRunFasterAndTakeTheirLevelsColour() {
		var screens = Play(Start, "wait 3.2", "look", "wait 1", "look", "wait 13", "look");
		Assert.Equal(new[] { White, White, White.Replace("(1, 1, 1)", "(1, 0, 0)") }, Lines(screens[1], "body"));
		Assert.DoesNotContain("wheel1 (0, 0, 0) (0, 0, 0, 1)", screens[1]);
		Assert.Empty(Lines(screens[2], "vagon(Clone) "));
		// Each difference is one wagon's movement along x over one second, which is its speed.
		Assert.InRange(Number(screens[1], "vagon(Clone)(Clone) (") - Number(screens[2], "vagon(Clone)(Clone) ("), 1.7f, 1.8f);
		Assert.InRange(Number(screens[1], "vagon(Clone)(Clone)(Clone) (") - Number(screens[2], "vagon(Clone)(Clone)(Clone) ("), 1.9f, 2f);
		Shows(screens[3], "(1, 0, 1) (1, 0, 1) (1, 0, 1)");
	}

	[Fact]
	public void PressingTheCoverOpensTheBox() {
		var screens = Play("press 100 300", "wait 0.2", "look", "release", Start, "press 100 300", "wait 0.2", "look",
			"release", "wait 0.2", "look", "press 940 600", "wait 0.2", "look");
		// Skip(1) drops the output from before the first look, which leaves one capac value for
		// each of the four looks.
		Assert.Equal(new[] { 0, -1.3f, 0, 0 }, screens.Skip(1).Select(s => Number(s, "capac (")));
	}

	[Fact]
	public void BallsScoreByLevelAndGoBackIntoTheBox() {
		var screens = Play(Start, "hit Collider", "hit Collider", "look", "wait 3.5", "hit Collider", "look", "wait 5.5", "hit Collider",
			"wait 3.3", "hit Collider", "wait 2.7", "hit Collider", "wait 3.5", "hit Collider", "hit Mesh7", "hit Nothing", "look");
		// The two hits before the first look each print one sound line.
		Assert.Equal("sound ball(Clone)\nsound ball(Clone)\n", screens[0]);
		Shows(screens[1], "\"Points:20\"", "\nball(Clone) (-3.3, 9.5, 0) (0, 0, 0, 1) (1, 1, 1)\n");
		Shows(screens[2], "\"Points:50\"", "\nball(Clone) (-2.6, 9.5, 0) (0, 0, 0, 1) (1, 0, 0)\n");
		Assert.EndsWith("sound ball(Clone)\nsound ball(Clone)\nno object Nothing\n", screens[2]);
		Shows(screens[3], "\"Points:650\"", "\nball(Clone) (-3.3, 9.5, 0) (0, 0, 0, 1) (1, 0, 1)\n");
	}

	[Fact]
	public void NoBallLeftEndsTheGame() {
		var screen = Play(Start, GameOver, "look")[1];
		Shows(screen, "Button restart1 ", "Button back ", "\"Best : 30\"");
		Assert.DoesNotContain("Points:", screen);
	}

	static void AssertNewGame(string[] screens) {
		Assert.Empty(Lines(screens[1], "ball(Clone)").Concat(Lines(screens[1], "vagon")));
		Shows(screens[2], "\"Points:0\"");
		Assert.DoesNotContain("Button back", screens[2]);
		Assert.Equal(new[] { White }, Lines(screens[2], "body"));
		Assert.NotEmpty(Lines(screens[2], "ball(Clone)"));
	}

	[Fact]
	public void RestartAfterGameOverPlaysAgain() {
		AssertNewGame(Play(Start, GameOver, "click 490 176", "wait 0.5", "look", "wait 1", "look"));
	}

	[Fact]
	public void RestartDuringAGamePlaysAgain() {
		AssertNewGame(Play(Start, "wait 3.5", "hit Collider", "click 176 592", "wait 0.5", "look", "wait 1", "look"));
		// Restarting after every ball has fallen must not show the back button.
		Assert.DoesNotContain("Button back", Play(Start, "wait 3.5", "fall 100", "wait 2", "click 176 592", "wait 2", "look")[1]);
		Assert.Equal(100, Lines(Play(Start, "wait 0.5", "click 176 592", "wait 3", "look")[1], "ball(Clone) ").Length);
	}

	[Fact]
	public void BackReturnsToTheMenuAndANewGame() {
		var screens = Play(Start, GameOver, "click 490 285", "look", Start, "look");
		Shows(screens[1], "Button start ", "WaterMenu");
		Shows(screens[2], "\"Points:0\"");
		Assert.Equal(new[] { White }, Lines(screens[2], "body"));
	}

	[Fact]
	public void BestScoreLastsAndIsOnlyBeaten() {
		var folder = NewFolder();
		PlayIn(folder, Start, GameOver);
		// The best score of 30 comes from the first run's PlayerPrefs.txt, and a later game that
		// scores less must leave it at 30.
		var screens = PlayIn(folder, Start, "look", "wait 2", "fall 100", "wait 6", "look");
		Shows(screens[1], "\"Best :30\"");
		Shows(screens[2], "\"Best : 30\"");
	}
}
