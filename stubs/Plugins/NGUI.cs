// Stand-in for the NGUI plug-in: widgets, buttons, tweens that advance with game time, EventDelegate and Localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget {
	public string text = string.Empty;
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UITexture : UIWidget {}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

/// <summary>
/// Nothing in this stub fires onClick, whereas in NGUI a click on the button executes its onClick
/// list.
/// </summary>
public class UIButton : MonoBehaviour {
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIInput : MonoBehaviour {
	public string value = string.Empty;
}

[Serializable]
public class EventDelegate {
	public delegate void Callback();

	[SerializeField]
	private Callback callback;
	public bool oneShot;

	public EventDelegate(Callback callback) {
		this.callback = callback;
	}

	public void Execute() {
		if (callback != null) callback();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false) {
		EventDelegate same = list.Find(e => e.callback == callback);
		if (same != null) return same;
		EventDelegate added = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) {
		return list.RemoveAll(e => e.callback == callback) > 0;
	}

	// One-shot entries leave the list before the calls, so that a call may add them again for the next time.
	public static void Execute(List<EventDelegate> list) {
		EventDelegate[] current = list.ToArray();
		list.RemoveAll(e => e.oneShot);
		foreach (EventDelegate e in current) e.Execute();
	}
}

// A tween plays while it is enabled (it starts disabled) and only while its object is active.
public abstract class UITweener : MonoBehaviour {
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float factor;
	private float startTime;
	private int direction = 1;
	private bool started;

	protected UITweener() {
		enabled = false;
	}

	public void Play() {
		Play(true);
	}

	public void Play(bool forward) {
		direction = forward ? 1 : -1;
		enabled = true;
	}

	public void PlayForward() {
		Play(true);
	}

	public void PlayReverse() {
		Play(false);
	}

	public void ResetToBeginning() {
		started = false;
		factor = direction > 0 ? 0f : 1f;
		OnUpdate(factor);
	}

	private void Update() {
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!started) {
			started = true;
			startTime = now + delay;
		}
		if (now < startTime) return;
		float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		factor = Mathf.Clamp01(factor + direction * (duration > 0f ? step / duration : 1f));
		OnUpdate(factor);
		if (factor == (direction > 0 ? 1f : 0f)) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor) {
		float value = Mathf.Lerp(from, to, factor);
		UIWidget widget = GetComponent<UIWidget>();
		UIPanel panel = GetComponent<UIPanel>();
		if (widget != null) widget.alpha = value;
		if (panel != null) panel.alpha = value;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) {
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) {
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}

public class TweenOrthoSize : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor) {
		GetComponent<Camera>().orthographicSize = Mathf.Lerp(from, to, factor);
	}
}

// Reads the game's data file Localization.txt (CSV: KEY,English,简体中文); the language is kept in PlayerPrefs.
public static class Localization {
	private static string[] languages;
	private static Dictionary<string, string[]> rows;

	public static string language {
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}

	public static string Get(string key) {
		if (rows == null) {
			// Unlike NGUI, which loads its Localization asset through Unity's Resources, this stub
			// reads the file next to the program once and caches it, splitting fields on every
			// comma with no handling of quotes.
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt"));
			languages = lines[0].Split(',').Skip(1).ToArray();
			rows = lines.Skip(1).Select(l => l.Split(',')).Where(r => r.Length > 1).ToDictionary(r => r[0], r => r.Skip(1).ToArray());
		}
		int column = Array.IndexOf(languages, language);
		string[] row;
		return column >= 0 && rows.TryGetValue(key, out row) && column < row.Length ? row[column] : key;
	}
}
