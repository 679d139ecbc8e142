// Issue 7: painting on the item page, finishing into the collection, the gallery.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PaintingTests
{
	// Red and blue paints and the handled ornament 1001 marked bought, as the shop marks them.
	static void Own()
	{
		// Items 101, 102 and 1001 are marked bought, and the owned counts are set to match: two
		// paints, one ornament.
		foreach (int id in new int[] { 101, 102, 1001 }) PlayerPrefs.SetInt("ItemKupiony" + id, 1);
		SaveGame.FarbyNo = 2;
		SaveGame.OrnamentsNo = 1;
	}

	static void ToPainting()
	{
		ShapingTests.ToModeling();
		// The drag starts 20 pixels right of ring 6's screen point and moves 40 pixels up.
		Vector3 rim = Camera.main.WorldToScreenPoint(Picker.instance.PunktyKontrolne[6].position);
		HostInput.Drag(rim.x + 20, rim.y, rim.x + 20, rim.y + 40);   // taller than a fresh pot
		Game.Press("Burn");
		// Four seconds of frames let the burn finish before BurnDone.
		Game.Run(4);
		Game.Press("BurnDone");
		Assert.Equal(MenuState.Painting, GameMenu.instance.menu_state);
	}

	// A touch on the pot at ring k's height (the item page shows the pot above the strips).
	static void TouchPot(int k)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Picker.instance.PunktyKontrolne[k].position);
		HostInput.Click(p.x, p.y);
	}

	static readonly Color Blue = new Color(0, 0, 1, 1);

	static Color[] Bands()
	{
		// Column 0 of the colour texture is sampled on every second row, giving 32 bands; j = 5
		// reads row 10.
		return Enumerable.Range(0, 32).Select(j => Picker.instance.TeksturaKolorow.GetPixel(0, j * 2)).ToArray();
	}

	/// <summary>
	/// Counts saved pattern entries that use material id.
	/// </summary>
	static int Patterned(int id) { return Picker.instance.getSave().save_wzorkow.Count(w => w.material_id == id); }

	[Fact]
	public void PaintsBandsStampsPatternAndUndoes()
	{
		Game.FreshData();
		Own();
		ToPainting();
		float height = Picker.instance.height_control;
		Game.Press("ColorsSelector");
		ShapingTests.TapItem(101);
		TouchPot(1);
		ShapingTests.TapItem(102);
		TouchPot(4);
		// Red touched at ring 1 and blue at ring 4 give one band each, with red at a lower index
		// than blue.
		Assert.Equal(1, Bands().Count(c => c.Equals(Color.red)));
		Assert.Equal(1, Bands().Count(c => c.Equals(Blue)));
		Assert.True(System.Array.IndexOf(Bands(), Color.red) < System.Array.IndexOf(Bands(), Blue));

		Game.Press("Create");
		Game.Press("BrushesSelector");
		ShapingTests.TapItem(-1, ShopCategory.All);
		ShapingTests.TapItem(200);
		TouchPot(5);
		Assert.Equal(1, Patterned(200));
		int band = System.Array.FindIndex(Picker.instance.getSave().save_wzorkow, w => w.material_id == 200);
		// The pattern's index in the save is also the index of the stripe that shows it.
		Assert.NotNull(Picker.instance.Stripes[band].material.GetTexture("_MainTex"));
		Game.Press("Undo");
		Assert.Equal(0, Patterned(200));
		Assert.Null(Picker.instance.Stripes[band].material.GetTexture("_MainTex"));

		Game.Press("Create");
		Game.Press("ColorsSelector");
		// Undo on the colours page removes only the last paint, blue, and red stays.
		Game.Press("Undo");
		Assert.Equal(1, Bands().Count(c => c.Equals(Color.red)));
		Assert.Equal(0, Bands().Count(c => c.Equals(Blue)));

		Game.Press("Create");
		Game.Press("Reset");   // on the painting page only the paint comes off
		// Reset keeps the height, and all 32 bands are white again.
		Assert.Equal((height, 32), (Picker.instance.height_control, Bands().Count(c => c.Equals(Color.white))));
	}

	[Fact]
	public void ReadyPotJoinsCollectionAndGallery()
	{
		string data = Game.FreshData();
		Own();
		ToPainting();
		Game.Press("ColorsSelector");
		ShapingTests.TapItem(101);
		TouchPot(2);
		Game.Press("Create");
		Game.Press("OrnametSelector");
		ShapingTests.TapItem(1001);
		Game.Run(1);   // the wheel's swap clip calls ChangeMesh
		Mesh handled = Inventory.instance.getInventoryItemByID(1001).GetComponent<Materialy_Ornament>().Mesh;
		Assert.Same(handled, Picker.instance.MeshFilterDzbanka.sharedMesh);
		// Ring 0's scale is recorded so it can be compared with the gallery copy.
		float ring0 = Picker.instance.PunktyKontrolne[0].localScale.x;
		Game.Press("Create");
		Game.Press("Ready");
		Game.Run(1);

		Assert.Equal("Galeria", EngineHost.CurrentScene);
		Assert.Equal(1, SaveGame.TotalDzbaneksNo);
		// The thumbnail is written to Documents under the data folder.
		Assert.True(File.Exists(Path.Combine(data, "Documents", "Dzban0.png")));
		DzbanekSave pot = (DzbanekSave)SaveGame.GetObject("Dzban0", typeof(DzbanekSave));
		Assert.Equal(1001, pot.ornament_id);
		Assert.Equal(1, pot.save_farby.Count(c => c.Equals(Color.red)));
		LoaderGalerii g = EngineHost.SceneObjects().Select(o => o.GetComponent<LoaderGalerii>()).First(l => l != null);
		// The gallery rebuilds the pot with the same ring scale, red band and ornament mesh.
		Assert.Equal(ring0, g.PunktyKontrolne[0].localScale.x);
		Assert.Equal(1, Enumerable.Range(0, 32).Count(j => g.TeksturaKolorow.GetPixel(0, j * 2).Equals(Color.red)));
		Assert.Same(Inventory.instance.getInventoryItemByID(1001).GetComponent<Materialy_Ornament>().Mesh, g.MeshFilterDzbanka.sharedMesh);
	}

	// A gallery visit from the collection sets "Gallery Mode"; the next finished pot is still saved.
	[Fact]
	public void PotFinishedAfterGalleryVisitIsSaved()
	{
		Game.FreshData();
		ShapingTests.ToModeling();
		Game.Press("Burn");
		Game.Run(4);
		Game.Press("BurnDone");
		Assert.True(PlayerPrefs.HasKey("Dzban0"));

		// Reset followed by a start acts as a relaunch on the same saved data.
		EngineHost.Reset();
		Game.StartToMainMenu();
		Game.Press("YourCollection");
		Game.Press("Gallery");
		Game.Run(1);
		Assert.Equal("Galeria", EngineHost.CurrentScene);

		EngineHost.Reset();
		Game.StartToMainMenu();
		Game.Press("Create");
		Game.Press("Burn");
		Game.Run(4);
		Game.Press("BurnDone");
		Game.Run(1);
		// The second pot gets id 1, so two pots have been saved in all.
		Assert.True(PlayerPrefs.HasKey("Dzban1"));
		Assert.Equal(2, SaveGame.TotalDzbaneksNo);
	}
}
