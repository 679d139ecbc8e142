// Stand-in for the GoKit tween library: linear tweens of a named float property or of a material colour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear }
public enum GoMaterialColorType { Color }

public class GoTweenConfig
{
	internal string prop;
	internal float to;
	internal Color? color;

	public GoTweenConfig floatProp(string propertyName, float endValue) { prop = propertyName; to = endValue; return this; }
	/// <summary>
	/// colorType and isRelative are ignored, so the end colour is always an absolute target for the
	/// material's main colour.
	/// </summary>
	public GoTweenConfig materialColor(Color endValue, GoMaterialColorType colorType = GoMaterialColorType.Color, bool isRelative = false) { color = endValue; return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { return this; }
}

public abstract class AbstractGoTween
{
	public void play() { PluginLoop.Play(this); }
	internal abstract bool Tick(float dt); // true when finished
}

public class GoTween : AbstractGoTween
{
	object target;
	float duration, time, from;
	GoTweenConfig config;
	PropertyInfo p;
	Material mat;
	Color fromColor;
	bool started;

	public GoTween(object target, float duration, GoTweenConfig config) { this.target = target; this.duration = duration; this.config = config; }

	internal override bool Tick(float dt)
	{
		if (target is UnityEngine.Object o && o == null) return true;
		if (!started)
		{
			started = true;
			if (config.prop != null)
			{
				p = target.GetType().GetProperty(config.prop);
				from = (float)p.GetValue(target);
			}
			if (config.color != null)
			{
				mat = target as Material ?? (target as Component)?.renderer.material;
				fromColor = mat.color;
			}
		}
		time += dt;
		float t = duration > 0 ? Math.Min(time / duration, 1) : 1;
		if (p != null) p.SetValue(target, from + (config.to - from) * t);
		if (mat != null) mat.color = Color.Lerp(fromColor, config.color.Value, t);
		return t >= 1;
	}
}

public class GoTweenFlow : AbstractGoTween
{
	List<(float at, AbstractGoTween tween)> items = new List<(float, AbstractGoTween)>();
	float time;

	public GoTweenFlow insert(float startTime, AbstractGoTween tween) { items.Add((startTime, tween)); return this; }

	internal override bool Tick(float dt)
	{
		time += dt;
		items.RemoveAll(i => time >= i.at && i.tween.Tick(dt));
		return items.Count == 0;
	}
}

public static class Go
{
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween t = new GoTween(target, duration, config);
		t.play();
		return t;
	}
}

public static class GoKitTweenExtensions
{
	public static GoTween colorTo(this Material self, float duration, Color endValue, GoMaterialColorType colorType = GoMaterialColorType.Color)
	{
		return Go.to(self, duration, new GoTweenConfig().materialColor(endValue, colorType));
	}
}
