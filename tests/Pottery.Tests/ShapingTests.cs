// Issue 6: shaping on the wheel (tutorial, Reset, clay, resume after a restart) and firing.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ShapingTests
{
	static Transform[] Rings { get { return Picker.instance.PunktyKontrolne; } }

	static Vector3 Ring(int i) { return Camera.main.WorldToScreenPoint(Rings[i].position); }

	// From the main menu after the first mail (it unlocks Create) into modelling.
	internal static void ToModeling()
	{
		Game.StartToMainMenu();
		Game.Press("EmailBox");
		Game.Press("MainMenu");
		Game.Press("Create");
		Assert.Equal(MenuState.Modeling, GameMenu.instance.menu_state);
	}

	// Taps the selector item of catalogue id `id` (or a category when id < 0) on the item page.
	internal static void TapItem(int id, ShopCategory cat = ShopCategory.Dummy)
	{
		Game.Run(1.5f);   // the strip slides in
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			MenuSelectorItem it = go.GetComponent<MenuSelectorItem>();
			if (it == null || !go.active || (id >= 0 ? it.material == null || it.material.id != id : it.material != null || it.Category != cat)) continue;
			Vector3 p = GameMenu.instance.GUICamera.WorldToScreenPoint(go.transform.position);
			HostInput.Click(p.x, p.y);
			return;
		}
		Assert.Fail("no item " + id + " " + cat + "\n" + HostInput.Show());
	}

	[Fact]
	public void DragsShapeThePotAndFinishTheTutorial()
	{
		Game.FreshData();
		ToModeling();
		Vector3 rim = Ring(6);
		HostInput.Drag(rim.x + 20, rim.y, rim.x + 20, rim.y + 70);
		Assert.True(Picker.instance.height_control > 0.7f, "pulled up");
		Assert.Equal(1, SaveGame.TutorialState);
		Vector3 r3 = Ring(3);
		HostInput.Drag(r3.x + 45, r3.y, r3.x + 2, r3.y);
		Assert.True(Rings[3].localScale.x < 0.25f, "squeezed");
		Assert.Equal(2, SaveGame.TutorialState);
		Vector3 r4 = Ring(4);
		HostInput.Drag(r4.x + 10, r4.y, r4.x + 80, r4.y);
		Assert.True(Rings[4].localScale.x > 1.5f, "widened");
		Game.Run(0.2f);
		Assert.Equal((int)TutorialState.Done, SaveGame.TutorialState);

		Vector3 r2 = Ring(2);                                          // a quick squeeze: the shown normals
		EngineHost.SetMouse(r2.x + 45, r2.y, true);                    // end on the new pose's
		EngineHost.Step();
		EngineHost.SetMouse(r2.x + 2, r2.y, true);
		EngineHost.Step();
		EngineHost.SetMouse(r2.x + 2, r2.y, false);
		Game.Run(1);
		Vector3[] shown = (Vector3[])SkinnedMesh.instance.Output.GetComponent<MeshFilter>().mesh.normals.Clone();
		SkinnedMesh.instance.InstantBakeNormals();
		Vector3[] baked = SkinnedMesh.instance.Output.GetComponent<MeshFilter>().mesh.normals;
		Assert.All(Enumerable.Range(0, baked.Length), i => Assert.True(Vector3.Distance(shown[i], baked[i]) < 1e-4f, i + ": " + shown[i] + " " + baked[i]));

		Game.Press("Reset");
		Assert.Equal(0.5f, Picker.instance.height_control);
		Assert.All(Rings, r => Assert.Equal(1f, r.localScale.x));

		EngineHost.SetMouse(10, 10, true);                          // a press frame reads as Began at index 0
		EngineHost.Step();
		Assert.True(Input3.ButtonDown(0));
		EngineHost.SetMouse(10, 10, false);
		EngineHost.Step();
	}

	[Fact]
	public void ClayAndShapeResumeAfterRestart()
	{
		Game.FreshData();
		PlayerPrefs.SetInt("ItemKupiony12", 1);   // the catalogue's mark of a bought clay
		ToModeling();
		Vector3 r2 = Ring(2);
		HostInput.Drag(r2.x + 40, r2.y, r2.x + 20, r2.y);
		float squeezed = Rings[2].localScale.x;
		Assert.True(squeezed < 0.9f);
		Game.Press("GlinkaSelector");
		TapItem(12);
		Assert.Equal(12, Picker.instance.getSave().glinka_id);
		Game.Press("Create");
		Assert.Equal(MenuState.Modeling, GameMenu.instance.menu_state);
		Game.Press("MainMenu");
		Assert.True(PlayerPrefs.HasKey("TempDzban"));

		EngineHost.Reset();
		Game.StartToMainMenu();
		Game.Press("Create");
		Assert.Equal(MenuState.Modeling, GameMenu.instance.menu_state);
		Assert.Equal(squeezed, Rings[2].localScale.x);
		Assert.Equal(12, Picker.instance.getSave().glinka_id);
	}

	// Without owned paints, patterns or ornaments BurnDone goes to the photo step; with a paint
	// bought in the shop it opens painting, where quick twists of the wheel earn LCP_S04.
	[Fact]
	public void FiringLeadsToPaintingOnlyWithOwnedItems()
	{
		Game.FreshData();
		ToModeling();
		Game.Press("Burn");
		Assert.Equal(MenuState.Burn, GameMenu.instance.menu_state);
		Assert.DoesNotContain(HostInput.Buttons(), b => b.Id == "BurnDone");
		Game.Run(4);
		Game.Press("BurnDone");
		Assert.Equal("Galeria", EngineHost.CurrentScene);

		EngineHost.Reset();
		SaveGame.changeKapucha(100);
		Game.StartToMainMenu();
		Game.Press("Shop");
		TapItem(-1, ShopCategory.Farby);
		TapItem(101);
		Game.Press("Buy");
		Assert.Equal(1, SaveGame.FarbyNo);
		Game.Press("MainMenu");
		Game.Press("Create");
		Game.Press("Burn");
		Game.Run(4);
		Game.Press("BurnDone");
		Assert.Equal(MenuState.Painting, GameMenu.instance.menu_state);
		Assert.Equal(2, SaveGame.getCreateState());
		Assert.Equal(ToolMode.Malowanie, Picker.instance.tool_mode);

		Game.Run(3);   // Game Center signs in 5 s after the start
		for (int i = 0; i < 3; i++)
		{
			HostInput.Drag(0, 3, Screen.width, 3);
			HostInput.Drag(Screen.width, 3, 0, 3);
		}
		Game.Run(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("LCP_S04"));
	}
}
