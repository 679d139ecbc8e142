using UnityEngine;

/// <summary>
/// A GUI quad whose renderer colour is dimmed or pulsed (UpdateColors) from its base colour.
/// </summary>
public class FastGUITextureC : MonoBehaviour
{
	Color org_color;
	Color base_color;

	void Awake()
	{
		org_color = base_color = renderer.material.color;
	}

	public void UpdateColors(float t)
	{
		renderer.material.color = base_color * t;
	}

	void TurnOff()
	{
		gameObject.SetActive(false);
	}

	void setColor(Color color)
	{
		base_color = color;
		UpdateColors(1f);
	}

	void restoreColor()
	{
		setColor(org_color);
	}
}
