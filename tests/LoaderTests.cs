/*
 * Each instance refreshes the served fixtures, gives the loader an empty data folder and sends all
 * console output into one log. Tests push frames through Run until some text shows up in that log,
 * then check the log and the files left in the data folder. Clicks are queued by caption, and the
 * next frame that draws that button takes them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// Drives the real SFloader through the engine stand-in's player loop, against the update server stand-in on a
// free loopback port that the proxy setting points at, with a data folder of each test's own.
public class LoaderTests : IDisposable
{
	/// <summary>
	/// Shared by every test. Files a test edits or deletes here stay that way until the next
	/// constructor copies the fixtures back, and only files named like the fixtures are restored.
	/// </summary>
	private static readonly string served = Directory.CreateTempSubdirectory().FullName;
	private readonly string data = Directory.CreateTempSubdirectory().FullName;
	private readonly StringWriter log = new StringWriter();

	static LoaderTests()
	{
		Environment.SetEnvironmentVariable("http_proxy", UpdateServer.Start(served, 0).Urls.First());
	}

	public LoaderTests()
	{
		Directory.CreateDirectory(Served(string.Empty));
		// The path is relative to the working directory. Overwriting restores any fixture an
		// earlier test changed or removed, such as version.txt or 7za.exe.
		foreach (string file in Directory.GetFiles("files/stellarfactions"))
		{
			File.Copy(file, Served(Path.GetFileName(file)), true);
		}
		Application.persistentDataPath = data;
		Console.SetOut(log);
		Console.SetError(log);
	}

	public void Dispose()
	{
		Directory.Delete(data, true);
	}

	private static string Served(string name)
	{
		return Path.Combine(served, "stellarfactions", name);
	}

	private string Data(string name)
	{
		return Path.Combine(data, name);
	}

	private bool Logged(string text)
	{
		// Searches everything since the last clear, so a text printed once is still found after
		// later frames replace it.
		return log.ToString().Contains(text);
	}

	/// <summary>
	/// Stops as soon as done holds, after at most the given number of frames about 10 ms apart,
	/// then checks done once more. With done always false, as in Run(loop, () =&gt; false, 50), it
	/// just runs 50 frames so later effects have time to appear or not.
	/// </summary>
	private static bool Run(PlayerLoop loop, Func<bool> done, int frames = 500)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			loop.Frame();
			Thread.Sleep(10);
		}
		return done();
	}

	private PlayerLoop StartAndClickDownload()
	{
		PlayerLoop loop = new PlayerLoop(new SFloader());
		// Waits for a printed frame with the DOWNLOAD button. The queued click is taken by the
		// next Frame whose GUI.Button call has that caption.
		Assert.True(Run(loop, () => Logged("[DOWNLOAD]")));
		GUI.Click("DOWNLOAD");
		return loop;
	}

	private string Version(string name)
	{
		// Trims surrounding whitespace so a trailing newline does not break the comparison.
		return File.ReadAllText(Data(name)).Trim();
	}

	[Fact]
	public void StartDrawsOnlyOnceBothVersionsAreIn()
	{
		File.Delete(Served("availableLoaderVersion.txt"));
		// With availableLoaderVersion.txt gone the server answers 404. The test expects no title
		// within 100 frames, and the error text as the first line of a frame.
		Assert.False(Run(new PlayerLoop(new SFloader()), () => Logged("SF Loader"), 100));
		Assert.Contains("--- frame ---" + Environment.NewLine + "404 Not Found", log.ToString());
		File.WriteAllText(Served("availableLoaderVersion.txt"), "0.1");
		Assert.True(Run(new PlayerLoop(new SFloader()), () => Logged("[DOWNLOAD]")));
		Assert.Contains("SF Loader v 0.1", log.ToString());
		File.WriteAllText(Data("InstalledVersion.txt"), "0.2");
		log.GetStringBuilder().Clear();
		// fr-FR writes decimals with a comma. The assertions expect the local "0.2" still to count
		// as installed, offering PLAY and no DOWNLOAD.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Assert.True(Run(new PlayerLoop(new SFloader()), () => Logged("[PLAY]")));
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.DoesNotContain("[DOWNLOAD]", log.ToString());
	}

	[Fact]
	public void DownloadInstallsTheGameThenOffersPlay()
	{
		PlayerLoop loop = StartAndClickDownload();
		// Waits for install.bat's full path in quotes, as in the process lines checked in the
		// Intel test below, and for the PLAY button.
		Assert.True(Run(loop, () => Logged("'" + Data("install.bat") + "'") && Logged("[PLAY]")));
		Assert.Contains("D/L Progress: SF_0.2 ~", log.ToString());
		Assert.True(File.Exists(Data("SF_0.2.zip")) && File.Exists(Data("7za.exe")) && File.Exists(Data("playInstall.bat")));
		Assert.Equal("0.2", Version("InstalledVersion.txt"));
		Assert.Equal("0.2", Version("availableVersion.txt"));
		Assert.Equal("0.1", Version("InstalledLoaderVersion.txt"));
		Assert.Equal("0.1", Version("availableLoaderVersion.txt"));
		Assert.Contains("cd \"" + data + "\"" + Environment.NewLine + "7za.EXE x *", File.ReadAllText(Data("install.bat")));
	}

	[Fact]
	public void LaterUpdateWritesTheVersionsWithoutFetching7zip()
	{
		File.WriteAllText(Data("availableVersion.txt"), "0.1");
		File.WriteAllText(Data("InstalledVersion.txt"), "0.1");
		File.WriteAllText(Data("install.bat"), string.Empty);
		// A 7za.exe already present, marked "old", must survive the update, so the loader is
		// expected not to fetch it again.
		File.WriteAllText(Data("7za.exe"), "old");
		PlayerLoop loop = StartAndClickDownload();
		Assert.True(Run(loop, () => Logged("install.bat'")));
		Assert.Equal("0.2", Version("InstalledVersion.txt"));
		Assert.Equal("0.2", Version("availableVersion.txt"));
		Assert.Equal("old", File.ReadAllText(Data("7za.exe")));
	}

	[Fact]
	public void FailedDownloadInstallsNothing()
	{
		// Version 0.3 is announced. The test expects no SF_0.3.zip, no version change and no
		// install, with DOWNLOAD back and no progress line in the last printed frame.
		File.WriteAllText(Served("version.txt"), "0.3");
		File.WriteAllText(Data("InstalledVersion.txt"), "0.1");
		PlayerLoop loop = StartAndClickDownload();
		Run(loop, () => false, 50);
		Assert.Equal("0.1", File.ReadAllText(Data("InstalledVersion.txt")));
		Assert.False(File.Exists(Data("SF_0.3.zip")) || File.Exists(Data("availableVersion.txt")) || File.Exists(Data("install.bat")) || Logged("install.bat'"));
		// Frames print only on change, so the text after the last frame marker is the screen as it
		// now stands.
		string lastFrame = log.ToString().Substring(log.ToString().LastIndexOf("--- frame ---"));
		Assert.Contains("[DOWNLOAD]", lastFrame);
		Assert.DoesNotContain("D/L Progress", lastFrame);
		File.WriteAllText(Served("version.txt"), "0.2");
		// Second case: the version matches the fixtures, but 7za.exe answers 404. No 7za.exe may
		// appear and install.bat must not run.
		File.Delete(Served("7za.exe"));
		log.GetStringBuilder().Clear();
		loop = StartAndClickDownload();
		Assert.True(Run(loop, () => Logged("404 Not Found")));
		Run(loop, () => false, 20);
		Assert.False(File.Exists(Data("7za.exe")) || Logged("install.bat'"));
	}

	[Fact]
	public void NewerLoaderIsFetchedOnceWithoutAClick()
	{
		File.WriteAllText(Served("availableLoaderVersion.txt"), "0.2");
		PlayerLoop loop = new PlayerLoop(new SFloader());
		Assert.True(Run(loop, () => File.Exists(Data("InstalledLoaderVersion.txt"))));
		// Fifty more frames give a second fetch or an install run time to show. The log must then
		// hold exactly one PlayClipAtPoint.
		Run(loop, () => false, 50);
		Assert.False(Logged("install.bat'"));
		Assert.True(File.Exists(Data("SF_Loader.zip")));
		Assert.Equal("0.2", Version("InstalledLoaderVersion.txt"));
		Assert.Equal("0.2", Version("availableLoaderVersion.txt"));
		Assert.Single(Regex.Matches(log.ToString(), "PlayClipAtPoint"));
		File.WriteAllText(Served("availableLoaderVersion.txt"), "0.3");
		// Now 0.3 is announced, but its zip answers 404. With the game at 0.2 the loader must
		// still offer PLAY and leave the local SF_Loader.zip untouched.
		File.Delete(Served("SF_Loader.zip"));
		File.WriteAllText(Data("InstalledVersion.txt"), "0.2");
		File.WriteAllText(Data("SF_Loader.zip"), "old");
		loop = new PlayerLoop(new SFloader());
		Assert.True(Run(loop, () => Logged("404 Not Found") && Logged("[PLAY]")));
		Assert.Equal("old", File.ReadAllText(Data("SF_Loader.zip")));
	}

	[Fact]
	public void IntelOpensTheCommunityAndPlayStartsTheGame()
	{
		File.WriteAllText(Data("InstalledVersion.txt"), "0.2");
		PlayerLoop loop = new PlayerLoop(new SFloader());
		Assert.True(Run(loop, () => Logged("[PLAY]")));
		GUI.Click("Intel");
		GUI.Click("PLAY");
		Assert.True(Run(loop, () => Logged(".exe'")));
		Assert.Contains("OpenURL: http://www.community.example", log.ToString());
		Assert.Contains("process '" + Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "/", log.ToString());
		File.WriteAllText(Served("availableLoaderVersion.txt"), "0.2");
		// With install.bat and 7za.exe present and the served loader at 0.2, install.bat is
		// expected to run at start. PLAY then runs playInstall.bat.
		File.WriteAllText(Data("install.bat"), string.Empty);
		File.WriteAllText(Data("7za.exe"), string.Empty);
		loop = new PlayerLoop(new SFloader());
		Assert.True(Run(loop, () => Logged("install.bat'") && Logged("[PLAY]")));
		GUI.Click("PLAY");
		Assert.True(Run(loop, () => Logged("'" + Data("playInstall.bat") + "'")));
	}

	[Fact]
	public void FolderHelpersAndMd5SumServeOtherScripts()
	{
		SFloader loader = new SFloader();
		loader.CreateFolder(Data("a/sub"));
		File.WriteAllText(Data("a/sub/file.txt"), "x");
		loader.CopyAll(new DirectoryInfo(Data("a")), new DirectoryInfo(Data("b")));
		Assert.Equal("x", File.ReadAllText(Data("b/sub/file.txt")));
		loader.RenameTo(new DirectoryInfo(Data("b")), "c");
		loader.MoveAll(new DirectoryInfo(Data("c")), new DirectoryInfo(Data("d")));
		Assert.True(File.Exists(Data("d/sub/file.txt")) && !Directory.Exists(Data("b")) && !Directory.Exists(Data("c")));
		loader.DeleteFolder(Data("d"));
		Assert.False(Directory.Exists(Data("d")));
		// The standard MD5 test vector for "abc", in upper-case hex.
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", loader.Md5Sum("abc"));
	}

	[Fact]
	public void FolderHelpersLeaveTheDiskAsItWasOnBadInput()
	{
		SFloader loader = new SFloader();
		Directory.CreateDirectory(Data("a/sub"));
		Directory.CreateDirectory(Data("b"));
		File.WriteAllText(Data("a/file.txt"), "x");
		// Snapshot of every entry under the data folder. Each call below gets bad input and must
		// leave the tree identical.
		string[] before = Directory.GetFileSystemEntries(data, "*", SearchOption.AllDirectories);
		loader.CreateFolder(Data("a"));
		loader.RenameTo(new DirectoryInfo(Data("a")), " ");
		loader.CopyAll(new DirectoryInfo(Data("a")), new DirectoryInfo(Data("a")));
		loader.MoveAll(new DirectoryInfo(Data("a")), new DirectoryInfo(Data("b")));
		Assert.Equal(before, Directory.GetFileSystemEntries(data, "*", SearchOption.AllDirectories));
		Assert.Contains("Folder already exists.", log.ToString());
		Assert.Contains("New name cannot be null or blank", log.ToString());
	}
}
