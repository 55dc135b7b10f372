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
			if (!interactable || !enabled || !gameObject.activeInHierarchy || onClick.Length == 0) return false;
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
	}
	public class Slider : Selectable
	{
		public float value;
	}
	public class InputField : Selectable
	{
		public Text textComponent;
		public string text { get { return textComponent == null ? string.Empty : textComponent.text; } set { if (textComponent != null) textComponent.text = value; } }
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
