// Stand-in for Unity's services: game time, touch input, screen, application, PlayerPrefs kept in a file, logging and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {
	public static class Time {
		// The host's fixed step: every frame advances game time by this much (scaled by timeScale).
		public const float frameStep = 1f / 30f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get { return frameStep; } }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			deltaTime = frameStep * timeScale;
			time += deltaTime;
			unscaledTime += frameStep;
		}

		internal static void Reset() {
			time = deltaTime = unscaledTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Input {
		static Touch[] current = new Touch[0];
		public static Touch[] touches { get { return current; } internal set { current = value; } }
		public static int touchCount { get { return current.Length; } }
		/// <summary>
		/// Mouse input is fixed here: the position is always the origin and every button query
		/// returns false, unlike Unity, which reports the real mouse.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public static class Screen {
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		/// <summary>
		/// Returns the size last passed to SetResolution (1080 by 1920 at start), while Unity's
		/// currentResolution reports the display's own resolution.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public enum SystemLanguage { English, Chinese }

	public static class Application {
		/// <summary>
		/// Always Android here, whatever the host runs on, unlike Unity, which reports the real
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;

		public static SystemLanguage systemLanguage {
			// Any UI language other than Chinese reads as English here, unlike Unity, which names
			// many more languages.
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English; }
		}

		public static void OpenURL(string url) {
			// Only prints the URL, where Unity opens it.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	// Kept in the file that SQUARESTACK_PREFS names (else in the user's data folder); written at Save() and when the host quits.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string FilePath {
			get {
				string path = Environment.GetEnvironmentVariable("SQUARESTACK_PREFS");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SquareStack", "PlayerPrefs.txt") : path;
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] parts = line.Split('\t');
							if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
						}
					}
				}
				return values;
			}
		}

		internal static void Reload() {
			values = null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static int GetInt(string key, int defaultValue = 0) {
			return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	// A real HTTP POST of the form, done at once (blocking, with a time-out): `yield return` on it resumes at the next frame.
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url, WWWForm form) {
			try {
				HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}
}
