// Host: the player's commands (wait, click, drag, key, press, show) through the engine's input path.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class HostInput
{
	const float Frame = 1f / 30f;

	/// <summary>
	/// Verbs are matched exactly and in lower case, with the arguments after them. Numbers are
	/// parsed with the invariant culture, so "0.5" reads the same under any system locale. A
	/// missing or non-numeric argument throws out of Command before any frame runs.
	/// </summary>
	public static void Command(string[] a)
	{
		Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
		case "wait": Wait(f(1)); break;
		case "click": Click(f(1), f(2)); break;
		case "drag": Drag(f(1), f(2), f(3), f(4)); break;
		// The key name is matched against KeyCode ignoring case, so "escape" gives KeyCode.Escape.
		// Two frames let the press be read, and Settle then waits out any page switch it started.
		case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Frames(2); Settle(); break;
		case "press": if (!Press(a[1])) Console.WriteLine("no visible button " + a[1]); break;
		case "show": Console.Write(Show()); break;
		default: Console.WriteLine("unknown command " + a[0]); break;
		}
	}

	/// <summary>
	/// Holds the last scene name that Step printed. It starts null, so the first Step that sees a
	/// named scene announces it.
	/// </summary>
	static string scene;

	// One frame; a change of scene is printed, as the player would see it.
	public static void Step()
	{
		EngineHost.Step();
		// The assignment inside the message updates scene as it prints, so each change is printed
		// once and not again on later frames.
		if (scene != EngineHost.CurrentScene) Console.WriteLine("[scene " + (scene = EngineHost.CurrentScene) + "]");
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++) Step();
	}

	// Runs S seconds of frames paced to real time, so that HTTP requests can finish meanwhile.
	public static void Wait(float seconds)
	{
		Stopwatch sw = Stopwatch.StartNew();
		// The frame count is rounded to the nearest frame. For example, wait 1 runs 30 frames,
		// wait 0.02 runs round(0.6) = 1, and wait 0.01 runs none.
		int n = Mathf.RoundToInt(seconds / Frame);
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
		{
			Step();
			// This is how many milliseconds the frames are ahead of real time. After the third
			// frame the target is 100 ms; if only 40 ms have passed, it sleeps 60. When the frames
			// run behind, there is no sleep and the loop catches up.
			int ahead = (int)((i + 1) * Frame * 1000 - sw.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	// Frames until a page switch started by the input has ended (at most 5 s).
	public static void Settle()
	{
		// The first ten frames give the input time to set next_menu_state. The loop then runs up
		// to 150 frames (5 s at 30 fps) while it differs from menu_state, and the last five frames
		// let the new page finish. Without a GameMenu only the fixed 15 frames run.
		Frames(10);
		for (int i = 0; i < 150 && !EngineHost.QuitRequested && GameMenu.instance && GameMenu.instance.next_menu_state != GameMenu.instance.menu_state; i++)
			Step();
		Frames(5);
	}

	public static void Tap(float x, float y, int hold)
	{
		EngineHost.SetMouse(x, y, true);
		Frames(hold);
		EngineHost.SetMouse(x, y, false);
		// One frame after the release lets the button-up be handled before the next command.
		Frames(1);
	}

	public static void Click(float x, float y) { Tap(x, y, 2); Settle(); }

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		EngineHost.SetMouse(x1, y1, true);
		Frames(1);
		// After one frame pressed at the start, the pointer moves in ten equal steps of one frame
		// each. From x 0 to 100 that is 10, 20, … 100, then a release at the end.
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.SetMouse(Mathf.Lerp(x1, x2, i / 10f), Mathf.Lerp(y1, y2, i / 10f), true);
			Frames(1);
		}
		EngineHost.SetMouse(x2, y2, false);
		Frames(2);
	}

	// Taps the visible on-screen button whose id (Buttons or eButtonID member) is `name`.
	public static bool Press(string name)
	{
		foreach (Btn b in Buttons())
			if (string.Equals(b.Id, name, StringComparison.OrdinalIgnoreCase))
			{
				// The first visible button with that id in Buttons() order wins. The four-frame
				// hold is longer than a click's two.
				Tap(b.Point.x, b.Point.y, 4);
				Settle();
				return true;
			}
		return false;
	}

	public struct Btn { public string Id; public Vector3 Point; }

	// Visible buttons: active components with a Buttons/eButtonID field, whose collider (a
	// WlatujacyButton's action collider, colliders[2]) is on screen and hit by the ray there.
	public static List<Btn> Buttons()
	{
		List<Btn> list = new List<Btn>();
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			if (!go.active) continue;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb == null || !mb.enabled) continue;
				string id = null;
				Collider col = mb.collider;
				// Among the public instance fields, a Buttons or eButtonID field gives the id as
				// its enum name, the last such field if there are several. A GameObject[] named
				// colliders replaces the component's own collider with the collider of its third
				// entry. That collider is null when there are fewer than three entries or the
				// third is missing, which drops the component.
				foreach (FieldInfo fi in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (fi.FieldType == typeof(Buttons) || fi.FieldType == typeof(eButtonID)) id = fi.GetValue(mb).ToString();
					if (fi.FieldType == typeof(GameObject[]) && fi.Name == "colliders")
					{
						GameObject[] c = (GameObject[])fi.GetValue(mb);
						col = c != null && c.Length > 2 && c[2] ? c[2].collider : null;
					}
				}
				if (id == null || col == null || !col.gameObject.active) continue;
				// A component with a renderer that no camera sees is skipped. Components without a
				// renderer pass this test.
				if (mb.renderer != null && !mb.renderer.isVisible) continue;
				// For a BoxCollider, its center vector is added to the transform position.
				Vector3 p = col.transform.position + ((col as BoxCollider) ? ((BoxCollider)col).center : Vector3.zero);
				Camera cam = Seer(p);
				if (cam == null) continue;
				Vector3 sp = cam.WorldToScreenPoint(p);
				RaycastHit hit;
				// The ray from that screen point must hit this very collider within 1000 units.
				// The stored point keeps screen x and y, so Press can tap it as given.
				if (col.Raycast(cam.ScreenPointToRay(sp), out hit, 1000f)) list.Add(new Btn { Id = id, Point = sp });
			}
		}
		return list;
	}

	// The camera that shows world point p on screen (orthographic GUI cameras first).
	public static Camera Seer(Vector3 p)
	{
		Camera best = null;
		foreach (Camera c in Camera.allCameras)
		{
			if (!c.enabled || !c.gameObject.active) continue;
			Vector3 sp = c.WorldToScreenPoint(p);
			// A camera qualifies when the point projects inside the screen rectangle and its depth
			// lies between 0 and the far clip plane.
			if (sp.x < 0 || sp.y < 0 || sp.x > Screen.width || sp.y > Screen.height || sp.z < 0 || sp.z > c.farClipPlane) continue;
			// The first qualifying camera is kept unless a later orthographic one replaces a
			// perspective one. So the GUI camera outranks the main camera, and among cameras of
			// one kind the earliest in allCameras stays.
			if (best == null || (c.orthographic && !best.orthographic)) best = c;
		}
		return best;
	}

	/// <summary>
	/// Each channel is scaled to 0–255 and truncated, so 0.5 becomes 127, written "7f".
	/// </summary>
	static string ColorUtilityHex(Color c) { return string.Format("{0:x2}{1:x2}{2:x2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255)); }

	/// <summary>
	/// Positions are printed as whole pixels, so (120.6, 40.2) becomes "(121,40)".
	/// </summary>
	static string P(Vector3 sp) { return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0})", sp.x, sp.y); }

	public static string Show()
	{
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		s.AppendLine("scene: " + EngineHost.CurrentScene);
		if (GameMenu.instance) s.AppendLine("menu_state: " + GameMenu.instance.menu_state);
		List<string> texts = new List<string>();
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			TextMesh t = go.GetComponent<TextMesh>();
			if (t == null || !go.active || string.IsNullOrEmpty(t.text) || (go.renderer && !go.renderer.enabled)) continue;
			Camera cam = Seer(go.transform.position);
			// Only text that an orthographic camera shows is listed. World text seen only through
			// the perspective camera is left out.
			if (cam != null && cam.orthographic) texts.Add("  \"" + t.text.Replace("\n", "\\n") + "\" " + P(cam.WorldToScreenPoint(go.transform.position)));
		}
		s.AppendLine("texts:");
		foreach (string t in texts) s.AppendLine(t);
		s.AppendLine("buttons:");
		foreach (Btn b in Buttons()) s.AppendLine("  " + b.Id + " " + P(b.Point));
		s.AppendLine("items:");
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			MenuSelectorItem it = go.GetComponent<MenuSelectorItem>();
			if (it == null || !go.active) continue;
			Camera cam = Seer(go.transform.position);
			if (cam == null) continue;
			// A material item is shown by name, id and price, a collection item by its save id,
			// and anything else by its category.
			string what = it.material != null ? it.material.name + " id " + it.material.id + " price " + it.material.Cena
				: it.ButtonMode == SelectorButtonMode.CollectionItem ? "pot " + it.saveID : "category " + it.Category;
			s.AppendLine("  " + what + " " + P(cam.WorldToScreenPoint(go.transform.position)));
		}
		if (Picker.instance && Picker.instance.getSave() != null)
		{
			s.Append("pot: height " + Picker.instance.height_control.ToString("0.00", CultureInfo.InvariantCulture) + " rings");
			foreach (Transform t in Picker.instance.PunktyKontrolne)
				s.Append(" " + t.localScale.x.ToString("0.00", CultureInfo.InvariantCulture) + (Camera.main ? P(Camera.main.WorldToScreenPoint(t.position)) : ""));
			s.AppendLine();
			DzbanekSave d = Picker.instance.getSave();
			s.Append("painted:");
			for (int j = 0; j < 32; j++)
			{
				Color c = Picker.instance.TeksturaKolorow.GetPixel(0, j * 2);
				// The 32 bands are read from every second row of the colour texture (j*2: rows 0,
				// 2, … 62). A band counts as painted when r+g+b is under 2.99, that is, not white.
				// A pattern is listed whenever its material_id is not -1.
				if (c.r + c.g + c.b < 2.99f) s.Append(" " + j + ":" + ColorUtilityHex(c));
				if (d.save_wzorkow[j].material_id != -1) s.Append(" " + j + ":pattern" + d.save_wzorkow[j].material_id);
			}
			s.AppendLine(" (clay " + d.glinka_id + ", ornament " + d.ornament_id + ")");
		}
		if (OrderPreview.instance && OrderPreview.instance.activated)
			s.AppendLine("order stars: shape " + Array.FindAll(OrderPreview.instance.GwiazdkiKsztaltu, g => g.active).Length
				+ ", patterns " + Array.FindAll(OrderPreview.instance.GwiazdkiZnaczkow, g => g.active).Length);
		if (EngineHost.CurrentScene == "Galeria") s.Append(GaleriaScene.Describe());
		s.AppendLine("coins: " + SaveGame.getKapucha());
		return s.ToString();
	}
}
