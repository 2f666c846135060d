// A stand-in for the Unity engine's UI package: graphics, texts, images, buttons and grids.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		/// <summary>
		/// Null when the object was created without RectTransform among its types, which Unity
		/// avoids by giving every Graphic a RectTransform.
		/// </summary>
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>The Image on the button's own object.</summary>
		public Image image { get { return GetComponent<Image>(); } }

		public class ButtonClickedEvent
		{
			private List<Action> listeners = new List<Action>();

			public void AddListener(Action call) { listeners.Add(call); }

			public void Invoke()
			{
				foreach (Action call in listeners.ToArray())
					call();
			}
		}
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 spacing;
		public RectOffset padding = new RectOffset();
	}
}
