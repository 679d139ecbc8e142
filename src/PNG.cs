/*
 * Recomputes the CRC-32 of every chunk in a PNG byte array in place. Each call rebuilds the
 * 256-entry table, then walks the chunks after the 8-byte signature and writes each CRC big-endian
 * after the data.
 */
using UnityEngine;

public class PNG : MonoBehaviour {
	
	public static uint[] crc_table;
	
	public static void make_crc_table()
	{
		crc_table = new uint[256];
		
		for (uint n = 0; n < 256; n++)
		{
			uint c = n;
	        for (int k = 0; k < 8; k++) {
	          if ((c & 1) == 1)
	            c = (uint)(0xedb88320 ^ (c >> 1));
	          else
	            c = c >> 1;
	        }
	        crc_table[n] = c;
		}
      
	}
	
	public static uint update_crc(uint crc, byte[] buffor, int offset, int len)
	{
		uint c = crc;
		for (int j =len; j>0; j--)
		{
			// Walks offset..offset+len-1 in order, one table lookup per byte. The caller supplies
			// the initial value and the final XOR.
			uint data = buffor[len-j+offset];
        	c = crc_table[(c ^ data) & 0xff] ^ (c >> 8);
		}
		
		return c;
	}
	
	public static void correctCRCsInPNG(byte[] PNG_FILE)
	{
		make_crc_table();
		
		int chunk_loc = 8;

		while (chunk_loc < PNG_FILE.Length)
		{
			int data_size = 0;
			for (int i =0; i!=4;i++)
			{
				// Reads the big-endian data length. The CRC covers the type and data, not the
				// length.
				data_size+=PNG_FILE[chunk_loc+i]<<((3-i)*8);
				
			}
			
			uint crc = 0;
			
			crc = update_crc(0xFFFFFFFF, PNG_FILE, chunk_loc+4, 4);
         	crc = update_crc(crc, PNG_FILE, chunk_loc+8, data_size);
         	crc ^= 0xFFFFFFFF;
			
			
			PNG_FILE[chunk_loc+4+4+data_size] 	= (byte)((crc>>24)&0xff);
			PNG_FILE[chunk_loc+4+4+data_size+1] = (byte)((crc>>16)&0xff);
			PNG_FILE[chunk_loc+4+4+data_size+2] = (byte)((crc>>8)&0xff);
			PNG_FILE[chunk_loc+4+4+data_size+3] = (byte)(crc&0xff);
			
			// Advances past length, type, data and CRC, so a chunk with no data moves 12 bytes.
			chunk_loc+=4+4+data_size+4;
			//piszemy nowe crc
			
		}
		
		
		
	}
	
	static public byte[] IDEncodeToPNG(Texture2D texture)
	{
		
		byte[] buf = texture.EncodeToPNG();
		
		correctCRCsInPNG(buf);
		
		return buf;
	}
}
