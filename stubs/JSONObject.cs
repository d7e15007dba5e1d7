// Stand-in for the JSONObject library (not the real one): parsing handed on to System.Text.Json.
using System;
using System.Text.Json;

public class JSONObject
{
	private readonly JsonElement m_Element;
	public string str;
	public float n;

	public JSONObject(string json)
	{
		try
		{
			using (var doc = JsonDocument.Parse(json ?? ""))
			{
				m_Element = doc.RootElement.Clone();
			}
		}
		catch (JsonException) { }
		Fill();
	}

	private JSONObject(JsonElement element)
	{
		m_Element = element;
		Fill();
	}

	void Fill()
	{
		if (m_Element.ValueKind == JsonValueKind.String) str = m_Element.GetString();
		else if (m_Element.ValueKind == JsonValueKind.Number) n = m_Element.GetSingle();
	}

	public bool HasField(string name)
	{
		return m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(name, out _);
	}

	public JSONObject GetField(string name)
	{
		return HasField(name) ? new JSONObject(m_Element.GetProperty(name)) : null;
	}

	public override string ToString()
	{
		return m_Element.ValueKind == JsonValueKind.Undefined ? "{}" : m_Element.GetRawText();
	}
}
