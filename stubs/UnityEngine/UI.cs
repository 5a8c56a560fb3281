// Stands in for Unity's engine (only what the project calls): UI, rendering, audio, animation, events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Clone(Dictionary<Object, Object> map);
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray()) a();
		}
		internal override UnityEventBase Clone(Dictionary<Object, Object> map)
		{
			var e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) e.listeners.Add((UnityAction)Engine.Repoint(a, map));
			return e;
		}
	}
}

namespace UnityEngine
{
	public class Texture2D : Object
	{
		Color fill;
		public int width, height;
		public Texture2D(int width, int height, Color fill) { this.width = width; this.height = height; this.fill = fill; }
		/// <summary>
		/// Every pixel reads as the one fill colour here, whatever x and y are; Unity's GetPixel
		/// returns the colour stored at that pixel.
		/// </summary>
		public Color GetPixel(int x, int y) => fill;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public float pixelsPerUnit;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		/// <summary>Stand-in only: a blank sprite of one colour (the host's placeholder art).</summary>
		public static Sprite Blank(int width, int height, Color color, float pixelsPerUnit = 100)
		{
			return new Sprite { name = "Blank", texture = new Texture2D(width, height, color), rect = new Rect(0, 0, width, height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Bounds bounds
		{
			get
			{
				Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class CircleCollider2D : Behaviour { }
	public class Canvas : Behaviour { }

	public class AudioClip : Object { }
	/// <summary>No sound device: playing is silent.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { }
	}

	/// <summary>States added by the host; a state's event is sent to the object after the clip's length.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, (float length, string method)> states = new Dictionary<string, (float, string)>();
		[NonSerialized] Engine.Timer pending;
		public void AddState(string state, float length, string eventMethod = null) => states[state] = (length, eventMethod);
		public void Play(string stateName)
		{
			if (pending != null) pending.done = true;
			pending = null;
			if (!states.TryGetValue(stateName, out var s)) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
			if (s.method != null)
				pending = Engine.AddTimer(this, s.length, () => { if (isActiveAndEnabled) SendMessage(s.method); });
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic { public string text = ""; }

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Outline : Behaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); }

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public Image image => GetComponent<Image>();
	}

	public class InputField : Behaviour { public string text = ""; }
	public class Toggle : Behaviour { public bool isOn = true; }
}
