// Stand-in for the MiniJSON decoder: System.Text.Json into Hashtable / ArrayList / double / string / bool / null.
using System;
using System.Collections;
using System.Text.Json;

public static class MiniJSON
{
	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument d = JsonDocument.Parse(json)) return Value(d.RootElement);
		}
		catch (Exception) { return null; }
	}

	static object Value(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Value(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(Value(x));
				return a;
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
