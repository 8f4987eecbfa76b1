// Replacement for the EZ GUI plug-in: the tweens (EZAnimation, AnimateScale, AnimatePosition, FadeSprite),
// their easing curves and EZAnimator, which drives them with unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tween: after its delay it starts (start delegate), moves its subject from a start value to an end value
/// along the interpolator over its duration, then completes (completion delegate). Loop goes back and forth,
/// each way taking the duration, until it is stopped or ended.
/// </summary>
public abstract class EZAnimation
{
	public enum ANIM_MODE { To, FromTo, By, Loop }

	public enum EASING_TYPE { Linear, CubicIn, CubicOut, CubicInOut, BounceOut, ElasticOut, Spring }

	/// <summary>An easing curve: the value at time t of a change from start by delta over duration.</summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	protected ANIM_MODE mode;
	/// <summary>True when the caller gave the start value; otherwise the subject's value when it starts.</summary>
	protected bool hasStart;
	private Interpolator interpolator;
	private float duration;
	private float delay;
	private float elapsed;
	private float lastTime;
	private bool started;
	internal bool paused;
	private CompletionDelegate startDelegate;
	private CompletionDelegate endDelegate;

	public bool running { get; private set; }

	public abstract UnityEngine.Object GetSubject();

	private bool SubjectAlive()
	{
		return GetSubject() != null;
	}

	/// <summary>Fixes the start and end values, when the animation starts.</summary>
	protected abstract void Begin();

	/// <summary>Sets the subject at fraction f of the way from start to end (f may overshoot).</summary>
	protected abstract void Apply(float f);

	protected void Launch(ANIM_MODE mode, bool hasStart, Interpolator interpolator, float duration, float delay,
		CompletionDelegate startDelegate, CompletionDelegate endDelegate)
	{
		this.mode = mode;
		this.hasStart = hasStart;
		this.interpolator = interpolator ?? new Interpolator(linear);
		this.duration = Math.Abs(duration);
		this.delay = delay;
		this.startDelegate = startDelegate;
		this.endDelegate = endDelegate;
		running = true;
		lastTime = Time.realtimeSinceStartup;
		EZAnimator.instance.Add(this);
		if (delay <= 0f)
		{
			Advance(0f);
		}
	}

	internal void Tick(float now, bool pumpRunning)
	{
		float dt = now - lastTime;
		lastTime = now;
		if (running && !paused && pumpRunning)
		{
			Advance(dt);
		}
	}

	private void Advance(float dt)
	{
		if (!SubjectAlive())
		{
			running = false;
			return;
		}
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay)
			{
				return;
			}
			BeginNow();
			if (!running)
			{
				return;
			}
		}
		float t = elapsed - delay;
		if (mode == ANIM_MODE.Loop)
		{
			if (duration <= 0f)
			{
				return;
			}
			int leg = (int)(t / duration);
			float f = interpolator(t - leg * duration, 0f, 1f, duration);
			Apply(leg % 2 == 0 ? f : 1f - f);
		}
		else if (t >= duration)
		{
			Finish();
		}
		else
		{
			Apply(interpolator(t, 0f, 1f, duration));
		}
	}

	private void BeginNow()
	{
		started = true;
		Begin();
		Call(startDelegate);
	}

	private void Finish()
	{
		Apply(1f);
		running = false;
		Call(endDelegate);
	}

	/// <summary>Stops where it is, without completing.</summary>
	public void Stop()
	{
		running = false;
	}

	/// <summary>Jumps to the end and completes.</summary>
	public void End()
	{
		if (!running)
		{
			return;
		}
		if (!SubjectAlive())
		{
			running = false;
			Call(endDelegate);
			return;
		}
		if (!started)
		{
			BeginNow();
		}
		if (running)
		{
			Finish();
		}
	}

	private void Call(CompletionDelegate d)
	{
		if (d == null)
		{
			return;
		}
		try
		{
			d(this);
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		switch (type)
		{
			case EASING_TYPE.CubicIn: return cubicIn;
			case EASING_TYPE.CubicOut: return cubicOut;
			case EASING_TYPE.CubicInOut: return cubicInOut;
			case EASING_TYPE.BounceOut: return bounceOut;
			case EASING_TYPE.ElasticOut: return elasticOut;
			case EASING_TYPE.Spring: return spring;
			default: return linear;
		}
	}

	// The easing curves: t time, b start, c change, d duration.

	public static float linear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float cubicIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t + b;
	}

	public static float cubicOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	public static float cubicInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t * t + b;
		}
		t -= 2f;
		return c / 2f * (t * t * t + 2f) + b;
	}

	public static float bounceOut(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1f / 2.75f)
		{
			return c * (7.5625f * t * t) + b;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	/// <summary>Overshoots and settles in a decaying sine wave.</summary>
	public static float elasticOut(float t, float b, float c, float d)
	{
		if (t <= 0f)
		{
			return b;
		}
		t /= d;
		if (t >= 1f)
		{
			return b + c;
		}
		float p = d * 0.3f;
		float s = p / 4f;
		return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
	}

	/// <summary>Swings past the end a few times with a shrinking swing, ending exactly at the end.</summary>
	public static float spring(float t, float b, float c, float d)
	{
		t = Mathf.Clamp01(t / d);
		float f = ((float)Math.Sin(t * Math.PI * (0.2f + 2.5f * t * t * t)) * (float)Math.Pow(1f - t, 2.2f) + t)
			* (1f + 1.2f * (1f - t));
		return b + c * f;
	}
}

/// <summary>The shared part of AnimateScale and AnimatePosition: a Vector3 of a GameObject's transform.</summary>
public abstract class AnimateVector : EZAnimation
{
	protected GameObject subject;
	private Vector3 start;
	private Vector3 end;
	private Vector3 target;

	protected abstract Vector3 Value { get; set; }

	/// <summary>The end of a By animation without a given start: position adds the amount, scale multiplies.</summary>
	protected abstract Vector3 By(Vector3 from, Vector3 amount);

	protected void Setup(GameObject subject, ANIM_MODE mode, bool hasStart, Vector3 start, Vector3 target,
		Interpolator interpolator, float duration, float delay, CompletionDelegate startDelegate, CompletionDelegate endDelegate)
	{
		this.subject = subject;
		this.start = start;
		this.target = target;
		Launch(mode, hasStart, interpolator, duration, delay, startDelegate, endDelegate);
	}

	public override UnityEngine.Object GetSubject()
	{
		return subject;
	}

	protected override void Begin()
	{
		if (!hasStart)
		{
			start = Value;
		}
		if (mode != ANIM_MODE.By)
		{
			end = target;
		}
		else if (hasStart)
		{
			// Given a start, By goes from there by the amount (from zero by one ends at one).
			end = start + target;
		}
		else
		{
			end = By(start, target);
		}
	}

	protected override void Apply(float f)
	{
		Value = start + (end - start) * f;
	}
}

/// <summary>Animates a GameObject's localScale.</summary>
public class AnimateScale : AnimateVector
{
	protected override Vector3 Value
	{
		get { return subject.transform.localScale; }
		set { subject.transform.localScale = value; }
	}

	protected override Vector3 By(Vector3 from, Vector3 amount)
	{
		return Vector3.Scale(from, amount);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate del = null)
	{
		AnimateScale anim = new AnimateScale();
		anim.Setup(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate del = null)
	{
		AnimateScale anim = new AnimateScale();
		anim.Setup(sub, mode, true, start, dest, interp, dur, delay, startDel, del);
		return anim;
	}
}

/// <summary>Animates a GameObject's localPosition.</summary>
public class AnimatePosition : AnimateVector
{
	protected override Vector3 Value
	{
		get { return subject.transform.localPosition; }
		set { subject.transform.localPosition = value; }
	}

	protected override Vector3 By(Vector3 from, Vector3 amount)
	{
		return from + amount;
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate del = null)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.Setup(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate del = null)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.Setup(sub, mode, true, start, dest, interp, dur, delay, startDel, del);
		return anim;
	}
}

/// <summary>Animates a sprite's colour (and so its transparency).</summary>
public class FadeSprite : EZAnimation
{
	private SpriteRoot subject;
	private Color start;
	private Color end;

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color dest, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate del = null)
	{
		FadeSprite anim = new FadeSprite();
		anim.subject = sprite;
		anim.end = dest;
		anim.Launch(mode, false, interp, dur, delay, startDel, del);
		return anim;
	}

	public override UnityEngine.Object GetSubject()
	{
		return subject;
	}

	protected override void Begin()
	{
		start = subject.Color;
		if (mode == ANIM_MODE.By)
		{
			end = start + end;
		}
	}

	protected override void Apply(float f)
	{
		subject.SetColor(start + (end - start) * f);
	}
}

/// <summary>
/// Drives every EZAnimation with unscaled time, on an object kept across scene loads and made on first use.
/// </summary>
public class EZAnimator : MonoBehaviour
{
	private static EZAnimator current;
	private readonly List<EZAnimation> animations = new List<EZAnimation>();
	private bool pumpRunning = true;

	public static EZAnimator instance
	{
		get
		{
			if (current == null)
			{
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				current = go.AddComponent<EZAnimator>();
			}
			return current;
		}
	}

	internal void Add(EZAnimation anim)
	{
		animations.Add(anim);
		pumpRunning = true;
	}

	/// <summary>Pauses the animations running now; animations started later run.</summary>
	public void PauseAll()
	{
		foreach (EZAnimation anim in animations)
		{
			anim.paused = true;
		}
	}

	public void UnpauseAll()
	{
		foreach (EZAnimation anim in animations)
		{
			anim.paused = false;
		}
	}

	/// <summary>Halts every animation until an animation is started again.</summary>
	public static void StopAnimationPump()
	{
		instance.pumpRunning = false;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		foreach (EZAnimation anim in animations.ToArray())
		{
			anim.Tick(now, pumpRunning);
		}
		animations.RemoveAll(a => !a.running);
	}
}
