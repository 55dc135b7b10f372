// Stand-in for Unity's UI: Canvas, CanvasGroup, and UnityEngine.UI's Text, Image, Button, Slider, InputField;
// EventSystem. Nothing is drawn: the start prints the texts and buttons that a person would see.
namespace UnityEngine
{
	public class Canvas : Behaviour { }
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	using System.Collections.Generic;
	using System.Linq;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public enum HorizontalWrapMode { Wrap, Overflow }
	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
		public HorizontalWrapMode horizontalOverflow;
		public void FontTextureChanged() { }
		// one font-size wide per character: enough for the scripts that fit boxes to their text
		public float preferredWidth { get { return text.Length * fontSize; } }
	}
	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}
	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}
	// onClick names the message its object (or onClickTarget) receives when a person clicks it, with onClickArgument
	// when one is set (a string, as a UnityEvent's persistent argument)
	public class Button : Selectable
	{
		public string onClick = string.Empty;
		public GameObject onClickTarget;
		public string onClickArgument = string.Empty;
		public bool Click()
		{
			if (!interactable || !enabled || !gameObject.activeInHierarchy || onClick.Length == 0 || CoveredBy() != null) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && !g.interactable) return false;
			}
			GameObject target = onClickTarget ? onClickTarget : gameObject;
			if (onClickArgument.Length > 0) target.SendMessage(onClick, onClickArgument);
			else target.SendMessage(onClick);
			return true;
		}
		// the full-screen picture that stops a touch before it reaches the button, as Unity's touch stops at the topmost
		// graphic: an active Image drawn after the button (later in the hierarchy, not inside it) whose RectTransform and
		// those above it up to its Canvas stretch over the canvas (anchorMin 0 0, anchorMax 1 1), unless a CanvasGroup
		// above it has blocksRaycasts off; null when nothing covers it
		public GameObject CoveredBy()
		{
			bool passed = false;
			foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null))
				foreach (Transform t in DrawnFrom(root.transform))
				{
					if (t == transform) passed = true;
					else if (passed && Covers(t)) return t.gameObject;
				}
			return null;
		}
		// the active objects in the order they are drawn; what lies inside the button passes its touch on to it
		IEnumerable<Transform> DrawnFrom(Transform t)
		{
			if (!t.gameObject.activeSelf) yield break;
			yield return t;
			if (t == transform) yield break;
			foreach (Transform c in t) foreach (Transform d in DrawnFrom(c)) yield return d;
		}
		static bool Covers(Transform t)
		{
			Image image = t.GetComponent<Image>();
			if (image == null || !image.enabled) return false;
			bool canvas = false, stretched = true;
			for (Transform p = t; p != null; p = p.parent)
			{
				CanvasGroup g = p.GetComponent<CanvasGroup>();
				if (g != null && !g.blocksRaycasts) return false;
				if (canvas) continue;
				if (p.GetComponent<Canvas>() != null) canvas = true;
				else if (!(p is RectTransform r && r.anchorMin == Vector2.zero && r.anchorMax == new Vector2(1, 1))) stretched = false;
			}
			return canvas && stretched;
		}
	}
	public class Slider : Selectable
	{
		public float value;
	}
	public class InputField : Selectable
	{
		public Text textComponent;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public GameObject currentSelectedGameObject;
	}
}
namespace UnityEngine.Audio { public class AudioMixer : Object { } }
namespace UnityEngine.Scripting { public class PreserveAttribute : System.Attribute { } }
