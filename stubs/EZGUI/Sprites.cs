// Replacement for the EZ GUI / SpriteManager 2 plug-in: sprites (SpriteRoot, SpriteBase, PackedSprite), SpriteText,
// and SpriteAnimationPump, which plays sprite animations with unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The base of every sprite: its colour and size.</summary>
public class SpriteRoot : MonoBehaviour
{
	private Color color = Color.white;
	public float width = 1f;
	public float height = 1f;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}
}

/// <summary>
/// A sprite with named animations, each lasting a set time. It plays animation 0 when it starts or is
/// activated again; when an animation ends, the complete delegate is called once.
/// </summary>
public class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);

	private List<string> animNames = new List<string>();
	private List<float> animLengths = new List<float>();
	private AnimCompleteDelegate completeDelegate;
	private int curAnimIndex = -1;
	private float animLength;
	private float animTime;
	private float lastTime;
	private bool playing;

	public int CurAnimIndex
	{
		get { return curAnimIndex; }
	}

	/// <summary>Declares an animation (host-facing); its index is the order of declaration.</summary>
	public void AddAnimation(string name, float length)
	{
		animNames.Add(name);
		animLengths.Add(length);
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		completeDelegate = del;
	}

	/// <summary>Plays an animation by index; an undeclared one lasts a second.</summary>
	public void PlayAnim(int index)
	{
		Play(index, index >= 0 && index < animLengths.Count ? animLengths[index] : 1f);
	}

	public void PlayAnim(string name)
	{
		int index = animNames.IndexOf(name);
		Play(index, index >= 0 ? animLengths[index] : 1f);
	}

	private void Play(int index, float length)
	{
		curAnimIndex = index;
		animLength = length;
		animTime = 0f;
		lastTime = Time.realtimeSinceStartup;
		playing = true;
		SpriteAnimationPump.Instance.Add(this);
	}

	protected virtual void Start()
	{
		if (!playing && animNames.Count > 0)
		{
			PlayAnim(0);
		}
	}

	protected virtual void OnEnable()
	{
		if (animNames.Count > 0)
		{
			PlayAnim(0);
		}
	}

	protected virtual void OnDisable()
	{
		playing = false;
	}

	/// <summary>Advances the animation; returns whether it still plays.</summary>
	internal bool Tick(float now, bool pumpRunning)
	{
		float dt = now - lastTime;
		lastTime = now;
		if (!playing)
		{
			return false;
		}
		if (pumpRunning && gameObject.active)
		{
			animTime += dt;
		}
		if (animTime >= animLength)
		{
			playing = false;
			if (completeDelegate != null)
			{
				try
				{
					completeDelegate(this);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}
		return playing;
	}
}

public class PackedSprite : SpriteBase
{
}

/// <summary>A text label.</summary>
public class SpriteText : MonoBehaviour
{
	public string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}

/// <summary>
/// Plays every sprite animation with unscaled time, on an object kept across scene loads and made on first use.
/// </summary>
public class SpriteAnimationPump : MonoBehaviour
{
	private static SpriteAnimationPump current;
	private List<SpriteBase> sprites = new List<SpriteBase>();
	private bool pumpRunning = true;

	public static SpriteAnimationPump Instance
	{
		get
		{
			if (current == null)
			{
				GameObject go = new GameObject("SpriteAnimationPump");
				DontDestroyOnLoad(go);
				current = go.AddComponent<SpriteAnimationPump>();
			}
			return current;
		}
	}

	public void StartAnimationPump()
	{
		pumpRunning = true;
	}

	/// <summary>Halts every sprite animation until StartAnimationPump.</summary>
	public static void StopAnimationPump()
	{
		Instance.pumpRunning = false;
	}

	internal void Add(SpriteBase sprite)
	{
		if (!sprites.Contains(sprite))
		{
			sprites.Add(sprite);
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		foreach (SpriteBase sprite in sprites.ToArray())
		{
			if (sprite == null || !sprite.Tick(now, pumpRunning))
			{
				sprites.Remove(sprite);
			}
		}
	}
}
