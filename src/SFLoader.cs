/*
 * Keeps a game install and this launcher current on Windows. Start requests the remote game and
 * launcher version strings and reads the installed ones from text files under
 * Application.persistentDataPath. OnGUI then acts as a state machine on flags that the download
 * coroutines set: it draws progress and a time estimate, updates the launcher automatically when a
 * higher version is offered, and shows DOWNLOAD or PLAY for the game. A game update goes from the
 * DOWNLOAD button to GetDownloadFunc, then Patch, then GetZipperFunc on a first install, then
 * Unzip, which runs a generated batch file that extracts archives and copies them into the install
 * folder. The folder, shortcut and hashing helpers work only on their own arguments and share no
 * state with that flow.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

public class SFloader : MonoBehaviour
{
	private bool register;
	/// <summary>
	/// Counts OnGUI calls, not frames, since Unity can call OnGUI more than once per frame. Start
	/// sets it to -30, so the first 30 calls after all versions are known draw nothing.
	/// </summary>
	private int myTimer;
	/// <summary>
	/// Equals 1 - myTimer * 0.00035, for example 0.65 at myTimer 1000. It drops below zero at call
	/// 2858, which hides the announcement, and stops changing at 3000.
	/// </summary>
	private float announcementFade;
	public AudioClip startSound;
	public AudioClip blip;
	/// <summary>
	/// Percentage from 0 to 100. Every download coroutine writes to it, and it sets the progress
	/// bar width and the time estimate.
	/// </summary>
	private float myProgress;
	/// <summary>
	/// Set after Patch runs. OnGUI calls Unzip only once mySuccess is also true, so a first install
	/// waits for the archiver download.
	/// </summary>
	private bool patched;
	/// <summary>
	/// Set when the game archive has been written to disk, telling OnGUI to call Patch.
	/// </summary>
	private bool downloaded;
	private bool loaderDownloaded;
	/// <summary>
	/// The four version strings stay empty until known, and OnGUI draws only versionError until all
	/// four are set. They are compared as invariant-culture floats, so "1.10" parses as 1.1 and
	/// counts as lower than "1.9".
	/// </summary>
	private string availableVersion = string.Empty;
	private string availableLoaderVersion = string.Empty;
	private string installedVersion = string.Empty;
	private string installedLoaderVersion = string.Empty;
	private bool mySuccess;
	private bool updating;
	private bool loaderUpdating;
	private string currentFilename = string.Empty;
	/// <summary>
	/// Time.time when a download was requested. The rate estimate measures from here, while the
	/// displayed elapsed clock uses downloadStarted.
	/// </summary>
	private float timeBegun;
	/// <summary>
	/// Zero means no download coroutine is running. Update turns showTime on whenever it is
	/// nonzero.
	/// </summary>
	private float downloadStarted;
	private float elapsedTime;
	private float remainingTime;
	/// <summary>
	/// Seconds per percent, measured once as progress passes 3%. Zero means not yet measured, and
	/// OnGUI resets it before each Unzip.
	/// </summary>
	private float timePerPercent;
	/// <summary>
	/// Launcher version assumed when InstalledLoaderVersion.txt does not exist.
	/// </summary>
	private string internalVersion = "0.1";
	/// <summary>
	/// True once a launcher update has started in this run. PLAY then runs playInstall.bat instead
	/// of the game executable.
	/// </summary>
	private bool newLoader;
	private bool showTime;
	private string versionError = string.Empty;
	/// <summary>
	/// Both version requests run as coroutines while the installed versions are read right away.
	/// The order does not matter because OnGUI waits for all four strings.
	/// </summary>
	private void Start()
	{
		myTimer = -30;
		WWW versionRequest = new WWW("http://www.updates.example/stellarfactions/version.txt");
		currentFilename = "version_data";
		StartCoroutine(GetVersionFunc(versionRequest));
		ReadInstalledVersion();
		ReadInstalledLoaderVersion();
		WWW loaderVersionRequest = new WWW("http://www.updates.example/stellarfactions/availableLoaderVersion.txt");
		currentFilename = "version_data";
		StartCoroutine(GetLoaderVersionFunc(loaderVersionRequest));
	}

	private void Update()
	{
		// Recomputed every frame, so the timer display disappears as soon as a coroutine resets
		// downloadStarted to zero.
		showTime = false;
		if (downloadStarted > 0f)
		{
			showTime = true;
		}
	}

	private void OnGUI()
	{
		// If either remote request fails, its string stays empty, so only the last error message
		// is ever drawn.
		if (availableVersion == string.Empty || installedVersion == string.Empty || availableLoaderVersion == string.Empty || installedLoaderVersion == string.Empty)
		{
			GUILayout.Label(versionError);
			return;
		}
		// Null selects Unity's built-in skin, so the button and label styles below are copied from
		// it.
		GUI.skin = null;
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button)
		{
			fontSize = 14
		};
		buttonStyle.normal.textColor = Color.red;
		buttonStyle.alignment = TextAnchor.MiddleCenter;
		GUIStyle largeTextStyle = new GUIStyle
		{
			fontSize = 22
		};
		largeTextStyle.normal.textColor = Color.red;
		largeTextStyle.alignment = TextAnchor.MiddleCenter;
		largeTextStyle.wordWrap = true;
		GUIStyle versionStyle = new GUIStyle
		{
			fontSize = 16
		};
		versionStyle.normal.textColor = Color.red;
		versionStyle.alignment = TextAnchor.MiddleLeft;
		versionStyle.wordWrap = true;
		GUIStyle progressBarStyle = new GUIStyle(GUI.skin.label)
		{
			fontSize = 8
		};
		progressBarStyle.normal.textColor = Color.red;
		progressBarStyle.alignment = TextAnchor.UpperLeft;
		progressBarStyle.wordWrap = false;
		// Counting starts only after the version check above passes.
		if (myTimer < 0)
		{
			myTimer++;
			return;
		}
		myTimer++;
		if (myTimer < 3000)
		{
			announcementFade = (float)(1.0 - myTimer * 0.00035);
		}
		// Runs once per finished install step. The flags are cleared before Unzip so the next call
		// does not run it again. Unzip waits for the batch to exit, so the GUI stalls until then.
		if ((patched && mySuccess) || loaderDownloaded)
		{
			if (mySuccess)
			{
				installedVersion = availableVersion;
			}
			timePerPercent = 0f;
			mySuccess = false;
			patched = false;
			loaderDownloaded = false;
			Unzip();
		}
		GUI.Label(new Rect(15f, Screen.height - 45, 115f, 50f), "SF Loader v " + availableLoaderVersion, versionStyle);
		GUILayout.Space(75f);
		if (showTime)
		{
			elapsedTime = Mathf.FloorToInt(Time.time - timeBegun);
			float remainingPercent = 100 - Mathf.FloorToInt(myProgress);
			// Example: 12 seconds elapsed when progress first exceeds 3% gives 4 seconds per
			// percent. At 40.7% done, 60 percent remain, so the estimate is 240 seconds.
			if (myProgress > 3f && timePerPercent == 0f)
			{
				timePerPercent = elapsedTime / 3f;
			}
			remainingTime = timePerPercent * remainingPercent;
			// Splits seconds into two-digit fields. For example, 3725 seconds gives 01, 02 and 05.
			string elapsedHours = Mathf.FloorToInt((Time.time - downloadStarted) / 3600f).ToString("00");
			string elapsedMinutes = Mathf.FloorToInt((Time.time - downloadStarted) / 60f % 60f).ToString("00");
			string elapsedSeconds = Mathf.FloorToInt((Time.time - downloadStarted) % 60f).ToString("00");
			string remainingHours = Mathf.FloorToInt(remainingTime / 3600f).ToString("00");
			string remainingMinutes = Mathf.FloorToInt(remainingTime / 60f % 60f).ToString("00");
			string remainingSeconds = Mathf.FloorToInt(remainingTime % 60f).ToString("00");
			// These assignments change the shared skin's label style, so later default labels,
			// including those in later calls, inherit size 16, centring and red.
			GUI.skin.label.fontSize = 16;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = Color.red;
			GUILayout.Label("D/L Progress: " + currentFilename + " ~ " + Mathf.FloorToInt(myProgress) + "% completed. Elapsed Download Time " + elapsedHours + ":" + elapsedMinutes + ":" + elapsedSeconds, GUILayout.Width(Screen.width));
			if (remainingTime > 0f)
			{
				GUILayout.Label("About " + remainingHours + ":" + remainingMinutes + ":" + remainingSeconds + " remaining.", largeTextStyle);
			}
		}
		string progressBar = "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
		// The label's width scales with progress. At 50% on a 1920-pixel-wide screen the rect is
		// 960 pixels wide.
		GUI.Label(new Rect(1f, -3f, Screen.width * 0.01f * myProgress, 10f), progressBar, progressBarStyle);
		if (announcementFade >= 0f)
		{
			// Colour and alpha all equal announcementFade, so the text darkens and fades together.
			GUI.contentColor = new Color(announcementFade, announcementFade, announcementFade, announcementFade);
			largeTextStyle.fontStyle = FontStyle.Bold;
			GUI.Label(new Rect(0f, Screen.height * 0.43f, Screen.width, 150f), "Pre-alpha 2 is live. Your participation is appreciated!", largeTextStyle);
			largeTextStyle.fontStyle = FontStyle.Normal;
		}
		GUI.contentColor = Color.red;
		if (GUI.Button(new Rect(Screen.width - 80, 10f, 75f, 50f), "Intel", buttonStyle))
		{
			AudioSource.PlayClipAtPoint(startSound, Camera.main.transform.position, 0.1f);
			Application.OpenURL("http://www.community.example");
		}
		// Checked on every call. Because installedLoaderVersion takes the available value at once,
		// the comparison is false on the next call and the launcher download starts only once.
		float availableLoader = float.Parse(availableLoaderVersion, System.Globalization.CultureInfo.InvariantCulture);
		float installedLoader = float.Parse(installedLoaderVersion, System.Globalization.CultureInfo.InvariantCulture);
		if (availableLoader > installedLoader)
		{
			newLoader = true;
			installedLoaderVersion = availableLoaderVersion;
			timeBegun = Time.time;
			loaderUpdating = true;
			AudioSource.PlayClipAtPoint(startSound, Camera.main.transform.position, 0.1f);
			WWW loaderRequest = new WWW("http://www.updates.example/stellarfactions/SF_Loader.zip");
			currentFilename = "Loader auto-patch";
			StartCoroutine(GetDownloadLoaderFunc(loaderRequest));
		}
		// The game section is skipped while a launcher download is running or its archive awaits
		// Unzip.
		if (!loaderUpdating && !loaderDownloaded)
		{
			float available = float.Parse(availableVersion, System.Globalization.CultureInfo.InvariantCulture);
			float installed = float.Parse(installedVersion, System.Globalization.CultureInfo.InvariantCulture);
			if (available > installed)
			{
				GUI.skin.label.fontSize = 26;
				GUI.skin.label.wordWrap = false;
				GUI.skin.label.normal.textColor = Color.red;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				// Patch runs here on the GUI thread. Setting patched lets the completion check at
				// the top trigger Unzip on a later call once mySuccess is set.
				if (downloaded)
				{
					Patch();
					downloaded = false;
					patched = true;
				}
				// updating is cleared only when a download fails, so after a success the button
				// stays hidden until Patch raises installedVersion.
				if (!updating && GUI.Button(new Rect(5f, 10f, 105f, 50f), "DOWNLOAD", buttonStyle))
				{
					timeBegun = Time.time;
					updating = true;
					AudioSource.PlayClipAtPoint(startSound, Camera.main.transform.position, 0.1f);
					// The archive name comes from the remote version text, and GetDownloadFunc
					// saves it locally under the same name.
					WWW gameRequest = new WWW("http://www.updates.example/stellarfactions/SF_" + availableVersion + ".zip");
					currentFilename = "SF_" + availableVersion;
					StartCoroutine(GetDownloadFunc(gameRequest));
				}
			}
			else if (GUI.Button(new Rect(5f, 10f, 105f, 50f), "PLAY", buttonStyle))
			{
				// After a launcher update, a hidden playInstall.bat copies the new launcher files
				// and then starts the game. Otherwise the game executable is started from the
				// 32-bit Program Files folder. The launcher quits in both cases.
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				if (newLoader)
				{
					process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.FileName = Application.persistentDataPath + "/playInstall.bat";
				}
				else
				{
					process.StartInfo.FileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "/DORDAVIO Multimedia/Stellar Factions/StellarFactions.exe";
				}
				process.Start();
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Polls progress once per frame. On error it logs and leaves mySuccess false, so Unzip is not
	/// triggered from the patched path.
	/// </summary>
	private IEnumerator GetZipperFunc(WWW www)
	{
		while (!www.isDone)
		{
			myProgress = www.progress * 100f;
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/7za.exe", www.bytes);
		mySuccess = true;
		myProgress = 100f;
	}

	/// <summary>
	/// downloadStarted is set only when it is zero, so a download already running keeps its clock.
	/// On success it saves the archive, persists both launcher versions and sets loaderDownloaded
	/// for OnGUI to unzip.
	/// </summary>
	private IEnumerator GetDownloadLoaderFunc(WWW www)
	{
		if (downloadStarted == 0f)
		{
			downloadStarted = Time.time;
		}
		while (!www.isDone)
		{
			myProgress = www.progress * 100f;
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			loaderUpdating = false;
			downloadStarted = 0f;
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/SF_Loader.zip", www.bytes);
		loaderUpdating = false;
		downloadStarted = 0f;
		loaderDownloaded = true;
		myProgress = 100f;
		installedLoaderVersion = availableLoaderVersion;
		WriteNewAvailableLoaderVersion();
		WriteNewInstalledLoaderVersion();
	}

	/// <summary>
	/// On success, updating stays true and the zip is kept as SF_&lt;version&gt;.zip for
	/// install.bat to extract.
	/// </summary>
	private IEnumerator GetDownloadFunc(WWW www)
	{
		if (downloadStarted == 0f)
		{
			downloadStarted = Time.time;
		}
		while (!www.isDone)
		{
			myProgress = www.progress * 100f;
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			updating = false;
			downloadStarted = 0f;
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/SF_" + availableVersion + ".zip", www.bytes);
		downloadStarted = 0f;
		downloaded = true;
		myProgress = 100f;
	}

	/// <summary>
	/// Yielding the WWW waits for it to finish. The response text is stored unchanged, and the two
	/// requests share versionError, so the later failure's message is kept.
	/// </summary>
	private IEnumerator GetVersionFunc(WWW w)
	{
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
		{
			versionError = w.error;
			yield break;
		}
		myProgress = 100f;
		availableVersion = w.text;
	}

	private IEnumerator GetLoaderVersionFunc(WWW w)
	{
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
		{
			versionError = w.error;
			yield break;
		}
		myProgress = 100f;
		availableLoaderVersion = w.text;
	}

	/// <summary>
	/// An existing availableVersion.txt is taken to mean an earlier run already wrote the batch
	/// files and fetched the archiver, so only the versions are saved and mySuccess is set at once.
	/// Otherwise the versions and both batch files are written and the archiver is downloaded, and
	/// GetZipperFunc sets mySuccess.
	/// </summary>
	private void Patch()
	{
		if (File.Exists(Application.persistentDataPath + "/availableVersion.txt"))
		{
			installedVersion = availableVersion;
			installedLoaderVersion = availableLoaderVersion;
			WriteNewAvailableVersion();
			WriteNewAvailableLoaderVersion();
			WriteNewInstalledLoaderVersion();
			WriteNewInstalledVersion();
			mySuccess = true;
			return;
		}
		installedVersion = availableVersion;
		WriteNewAvailableVersion();
		WriteNewInstalledVersion();
		WriteNewUnzipBatch();
		WriteNewAvailableLoaderVersion();
		WriteNewInstalledLoaderVersion();
		WriteNewPlayBatch();
		WWW zipperRequest = new WWW("http://www.updates.example/stellarfactions/7za.exe");
		currentFilename = "7zip (command line version)";
		StartCoroutine(GetZipperFunc(zipperRequest));
	}

	/// <summary>
	/// "0.0" when no file exists, so any higher remote version offers DOWNLOAD. Only the first line
	/// is read.
	/// </summary>
	private void ReadInstalledVersion()
	{
		if (!File.Exists(Application.persistentDataPath + "/InstalledVersion.txt"))
		{
			installedVersion = "0.0";
			return;
		}
		StreamReader streamReader = null;
		streamReader = new StreamReader(Application.persistentDataPath + "/InstalledVersion.txt");
		installedVersion = streamReader.ReadLine();
		streamReader.Close();
		streamReader.Dispose();
	}

	/// <summary>
	/// Falls back to internalVersion when the file is missing.
	/// </summary>
	private void ReadInstalledLoaderVersion()
	{
		if (!File.Exists(Application.persistentDataPath + "/InstalledLoaderVersion.txt"))
		{
			installedLoaderVersion = internalVersion;
			return;
		}
		StreamReader streamReader = null;
		streamReader = new StreamReader(Application.persistentDataPath + "/InstalledLoaderVersion.txt");
		installedLoaderVersion = streamReader.ReadLine();
		streamReader.Close();
		streamReader.Dispose();
	}

	/// <summary>
	/// CreateText overwrites the file. WriteLine adds a line break that ReadLine drops on the next
	/// read.
	/// </summary>
	private void WriteNewInstalledVersion()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/InstalledVersion.txt");
		streamWriter.WriteLine(installedVersion);
		streamWriter.Close();
		streamWriter.Dispose();
	}

	private void WriteNewInstalledLoaderVersion()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/InstalledLoaderVersion.txt");
		streamWriter.WriteLine(installedLoaderVersion);
		streamWriter.Close();
		streamWriter.Dispose();
	}

	private void WriteNewAvailableVersion()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/availableVersion.txt");
		streamWriter.WriteLine(availableVersion);
		streamWriter.Close();
		streamWriter.Dispose();
	}

	private void WriteNewAvailableLoaderVersion()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/availableLoaderVersion.txt");
		streamWriter.WriteLine(availableLoaderVersion);
		streamWriter.Close();
		streamWriter.Dispose();
	}

	/// <summary>
	/// Returns without doing anything unless both the batch file and the archiver exist. The runas
	/// verb asks Windows to elevate, and the call blocks until the batch exits.
	/// </summary>
	private void Unzip()
	{
		if (!File.Exists(Application.persistentDataPath + "/install.bat") || !File.Exists(Application.persistentDataPath + "/7za.exe"))
		{
			return;
		}
		string objToPass = "../";
		System.Diagnostics.Process process = new System.Diagnostics.Process();
		process.StartInfo.Verb = "runas";
		process.StartInfo.FileName = Application.persistentDataPath + "/install.bat";
		process.StartInfo.Arguments = objToPass;
		process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
		process.Start();
		process.WaitForExit();
	}

	/// <summary>
	/// The batch uses Program Files (x86) when that variable is defined and runs 7za from the data
	/// folder. It copies the extracted game executable and data folder into the install folder,
	/// removes the extracted copies and deletes every zip there.
	/// </summary>
	private void WriteNewUnzipBatch()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/install.bat");
		streamWriter.WriteLine("set Windows64=y");
		streamWriter.WriteLine("set ProgRoot=%ProgramFiles%");
		streamWriter.WriteLine("if not \"%ProgramFiles(x86)%\" == \"\" set ProgRoot=%ProgramFiles(x86)%");
		streamWriter.WriteLine("cd \"" + Application.persistentDataPath + "\"");
		streamWriter.WriteLine("7za.EXE x *");
		streamWriter.WriteLine("IF EXIST \"stellarfactions.exe\" copy \"stellarfactions.exe\" \"%ProgRoot%\\DORDAVIO Multimedia\\Stellar Factions\\StellarFactions.exe\"");
		streamWriter.WriteLine("IF EXIST \"StellarFactions_Data\" xcopy \"StellarFactions_Data\\*.*\" \"%ProgRoot%\\DORDAVIO Multimedia\\Stellar Factions\\StellarFactions_Data\\\" /e /s /q /i /y");
		streamWriter.WriteLine("IF EXIST \"StellarFactions_Data\" (rmdir \"StellarFactions_Data\" /s /q)");
		streamWriter.WriteLine("IF EXIST \"stellarfactions.exe\" Del stellarfactions.exe /q");
		streamWriter.WriteLine("Del *.zip /q");
		streamWriter.Close();
		streamWriter.Dispose();
	}

	/// <summary>
	/// Copies launcher files that Unzip extracted from SF_Loader.zip into the install folder,
	/// removes them from the data folder, then starts the game from the install folder.
	/// </summary>
	private void WriteNewPlayBatch()
	{
		StreamWriter streamWriter = null;
		streamWriter = File.CreateText(Application.persistentDataPath + "/playInstall.bat");
		streamWriter.WriteLine("set Windows64=y");
		streamWriter.WriteLine("set ProgRoot=%ProgramFiles%");
		streamWriter.WriteLine("if not \"%ProgramFiles(x86)%\" == \"\" set ProgRoot=%ProgramFiles(x86)%");
		streamWriter.WriteLine("cd \"" + Application.persistentDataPath + "\"");
		streamWriter.WriteLine("IF EXIST \"SF_Loader.exe\" copy \"SF_Loader.exe\" \"%ProgRoot%\\DORDAVIO Multimedia\\Stellar Factions\\SF_Loader.exe\" /y");
		streamWriter.WriteLine("IF EXIST \"SF_Loader_Data\" xcopy \"SF_Loader_Data\\*.*\" \"%ProgRoot%\\DORDAVIO Multimedia\\Stellar Factions\\SF_Loader_Data\\\" /e /s /q /i /y");
		streamWriter.WriteLine("IF EXIST \"SF_Loader_Data\" (rmdir \"SF_Loader_Data\" /s /q)");
		streamWriter.WriteLine("IF EXIST \"SF_Loader.exe\" Del SF_Loader.exe /q");
		streamWriter.WriteLine("cd %ProgRoot%\\DORDAVIO Multimedia\\Stellar Factions\\");
		streamWriter.WriteLine("start stellarfactions.exe");
		streamWriter.Close();
		streamWriter.Dispose();
	}

	/// <summary>
	/// Writes an internet-shortcut .url file on the desktop, overwriting any file with that name.
	/// </summary>
	private void urlShortcutToDesktop(string linkName, string linkUrl)
	{
		string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
		using (StreamWriter streamWriter = new StreamWriter(folderPath + "\\" + linkName + ".url"))
		{
			streamWriter.WriteLine("[InternetShortcut]");
			streamWriter.WriteLine("URL=" + linkUrl);
			streamWriter.Flush();
		}
	}

	/// <summary>
	/// Points the shortcut at the running assembly's file. The icon path uses forward slashes.
	/// </summary>
	private void appShortcutToDesktop(string linkName)
	{
		string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
		using (StreamWriter streamWriter = new StreamWriter(folderPath + "\\" + linkName + ".url"))
		{
			string value = Assembly.GetExecutingAssembly().Location;
			streamWriter.WriteLine("[InternetShortcut]");
			streamWriter.WriteLine("URL=file:///" + value);
			streamWriter.WriteLine("IconIndex=0");
			string value2 = value.Replace('\\', '/');
			streamWriter.WriteLine("IconFile=" + value2);
			streamWriter.Flush();
		}
	}

	/// <summary>
	/// Failures are logged rather than thrown, and an existing folder is left as it is.
	/// </summary>
	public void CreateFolder(string FolderPath)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(FolderPath);
		try
		{
			if (directoryInfo.Exists)
			{
				Debug.LogError("Folder already exists.");
			}
			else
			{
				directoryInfo.Create();
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}

	/// <summary>
	/// The path is combined with the desktop folder. A rooted shortcutPath replaces the desktop
	/// part, as Path.Combine does.
	/// </summary>
	private void CreateShortcut(string shortcutPath, string shortcutDest, string shortcutIcon)
	{
		StreamWriter streamWriter = new StreamWriter(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), shortcutPath));
		streamWriter.WriteLine("[InternetShortcut]");
		streamWriter.WriteLine("URL=file:///" + shortcutDest);
		streamWriter.WriteLine("IconIndex=0");
		streamWriter.WriteLine("IconFile=" + shortcutIcon);
		streamWriter.Close();
	}

	/// <summary>
	/// Logs the first four lines. A missing line is returned as null and appears as empty text.
	/// </summary>
	private void ReadShortcut(string shortcutPath)
	{
		StreamReader streamReader = new StreamReader(shortcutPath);
		string str = streamReader.ReadLine();
		string str2 = streamReader.ReadLine();
		string str3 = streamReader.ReadLine();
		string str4 = streamReader.ReadLine();
		Debug.LogError(str + "\n" + str2 + "\n" + str3 + "\n" + str4 + "\n");
		streamReader.Close();
	}

	/// <summary>
	/// Deletes recursively. An absent folder is ignored and any exception is logged.
	/// </summary>
	public void DeleteFolder(string FolderPath)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(FolderPath);
		try
		{
			if (directoryInfo.Exists)
			{
				directoryInfo.Delete(true);
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}

	/// <summary>
	/// The case-insensitive check stops a copy onto itself: for example, C:\A and c:\a return at
	/// once. Files are overwritten, and each subfolder is copied by recursion.
	/// </summary>
	public void CopyAll(DirectoryInfo source, DirectoryInfo target)
	{
		if (source.FullName.ToLower() == target.FullName.ToLower())
		{
			return;
		}
		if (!Directory.Exists(target.FullName))
		{
			Directory.CreateDirectory(target.FullName);
		}
		FileInfo[] files = source.GetFiles();
		foreach (FileInfo fileInfo in files)
		{
			fileInfo.CopyTo(Path.Combine(target.ToString(), fileInfo.Name), true);
		}
		DirectoryInfo[] directories = source.GetDirectories();
		foreach (DirectoryInfo directoryInfo in directories)
		{
			DirectoryInfo targetSubdirectory = target.CreateSubdirectory(directoryInfo.Name);
			CopyAll(directoryInfo, targetSubdirectory);
		}
	}

	/// <summary>
	/// Moves only when the source exists and the target does not. IOExceptions are logged, and
	/// other exceptions propagate.
	/// </summary>
	public void MoveAll(DirectoryInfo source, DirectoryInfo target)
	{
		try
		{
			if (source.Exists && !target.Exists)
			{
				source.MoveTo(target.ToString());
			}
		}
		catch (IOException ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	/// <summary>
	/// Renames in place: the new path keeps the same parent folder.
	/// </summary>
	public void RenameTo(DirectoryInfo di, string NewName)
	{
		if (di == null)
		{
			Debug.LogError("Directory info to rename cannot be null");
			return;
		}
		if (IsNullOrWhiteSpace(NewName))
		{
			Debug.LogError("New name cannot be null or blank");
			return;
		}
		di.MoveTo(Path.Combine(di.Parent.FullName, NewName));
	}

	/// <summary>
	/// Empty input returns true because the loop never runs.
	/// </summary>
	private bool IsNullOrWhiteSpace(string value)
	{
		if (value == null)
		{
			return true;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (!char.IsWhiteSpace(value[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns 32 uppercase hex characters. ASCII encoding turns every non-ASCII character into
	/// '?', so "é" and "ü" give the same hash.
	/// </summary>
	public string Md5Sum(string input)
	{
		MD5 md5 = MD5.Create();
		byte[] bytes = Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			stringBuilder.Append(hash[i].ToString("X2"));
		}
		return stringBuilder.ToString();
	}
}
