/*
 * Checks that a pot saved through SaveGame reads back field by field, that a stored pot that does
 * not parse gives null and has its key deleted, and that the PNG encoder writes correct chunk
 * checksums. Each test starts from fresh data, because xUnit builds a new instance for each test.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SaveFormatTests
{
	public SaveFormatTests() { Game.FreshData(); }

	[Fact]
	public void StoredPotReadsBackEqualAndCorruptOneIsDeleted()
	{
		DzbanekSave pot = new DzbanekSave();
		pot.height = 0.7f;
		pot.Skale[3] = new Vector3(1.25f, 0.5f, 1.25f);
		pot.save_farby = new Color[32];
		pot.save_farby[5] = new Color(0.1f, 0.2f, 0.3f, 1f);
		pot.save_wzorkow[7].material_id = 201;
		pot.save_wzorkow[7].pasek_y = 2;
		SaveGame.SetObject("Dzban1", pot);

		DzbanekSave back = (DzbanekSave)SaveGame.GetObject("Dzban1", typeof(DzbanekSave));
		Assert.Equal(0.7f, back.height);
		Assert.Equal(1.25f, back.Skale[3].x);
		Assert.Equal(0.3f, back.save_farby[5].b);
		Assert.Equal(201, back.save_wzorkow[7].material_id);
		// Pattern slots that were never set read back as -1.
		Assert.Equal(-1, back.save_wzorkow[6].material_id);

		PlayerPrefs.SetString("Dzban2", "<DzbanekSave><height>oops");
		Assert.Null(SaveGame.GetObject("Dzban2", typeof(DzbanekSave)));
		Assert.False(PlayerPrefs.HasKey("Dzban2"));
	}

	[Fact]
	public void PotPhotoPngHasValidChunkCrcs()
	{
		Texture2D tex = new Texture2D(4, 3);
		tex.SetPixel(1, 1, Color.red);
		tex.Apply();
		byte[] png = PNG.IDEncodeToPNG(tex);

		int chunks = 0;
		// A PNG starts with an 8-byte signature, then chunks of length, type, data and a CRC taken
		// over type and data.
		for (int at = 8; at < png.Length; chunks++)
		{
			int len = png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
			uint crc = 0xFFFFFFFF;
			for (int i = at + 4; i < at + 8 + len; i++)
			{
				crc ^= png[i];
				// This is the bitwise, reflected CRC-32 that PNG uses, computed one byte at a
				// time.
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			uint stored = (uint)(png[at + 8 + len] << 24 | png[at + 9 + len] << 16 | png[at + 10 + len] << 8 | png[at + 11 + len]);
			Assert.Equal(crc, stored);
			at += 12 + len;
		}
		// A valid image has at least an IHDR, an IDAT and an IEND chunk.
		Assert.True(chunks >= 3);
	}
}
