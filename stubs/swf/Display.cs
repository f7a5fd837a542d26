// Stand-in for the SWF display-list runtime (pumpkin.display): the tree, names, positions, bounds
// and events are kept for real; drawing only records its ops, nothing is rasterised.
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.ui;

namespace pumpkin.display
{
	public class DisplayObject
	{
		public string name;
		public float x, y;
		public float scaleX = 1, scaleY = 1;
		public float alpha = 1;
		public bool visible = true;
		public bool mouseEnabled = true;
		public DisplayObjectContainer parent { get; internal set; }
		Dictionary<string, List<Action<CEvent>>> m_Listeners = new Dictionary<string, List<Action<CEvent>>>();

		public Stage stage {
			get {
				for (DisplayObject o = this; o != null; o = o.parent)
					if (o is Stage) return (Stage)o;
				return null;
			}
		}

		public float width { get { return getBounds(null).width * scaleX; } }
		public float height { get { return getBounds(null).height * scaleY; } }

		public Vector2 localToGlobal(Vector2 point)
		{
			for (DisplayObject o = this; o != null; o = o.parent)
				point = new Vector2(o.x + point.x * o.scaleX, o.y + point.y * o.scaleY);
			return point;
		}

		/// <summary>
		/// Only its own space is kept: the bounds of its draw ops and its children's.
		/// </summary>
		public Rectangle getBounds(DisplayObject targetSpace)
		{
			return ownBounds() ?? new Rectangle(0, 0, 0, 0);
		}

		internal virtual Rectangle ownBounds()
		{
			return null;
		}

		public Matrix getMatrix()
		{
			return new Matrix(scaleX, 0, 0, scaleY, x, y);
		}

		public void addEventListener(string type, Action<CEvent> listener)
		{
			if (!m_Listeners.ContainsKey(type))
				m_Listeners[type] = new List<Action<CEvent>>();
			m_Listeners[type].Add(listener);
		}

		public void removeEventListener(string type, Action<CEvent> listener)
		{
			if (m_Listeners.ContainsKey(type))
				m_Listeners[type].Remove(listener);
		}

		/// <summary>
		/// Reaches this object's listeners, then its parents' up to the stage when the event bubbles.
		/// </summary>
		public void dispatchEvent(CEvent e)
		{
			e.target = this;
			for (DisplayObject o = this; o != null; o = e.bubbles ? o.parent : null) {
				e.currentTarget = o;
				if (o.m_Listeners.ContainsKey(e.type))
					foreach (Action<CEvent> listener in o.m_Listeners[e.type].ToArray())
						listener(e);
			}
		}

		public void fireEvent(CEvent e)
		{
			dispatchEvent(e);
		}
	}

	public class DisplayObjectContainer : DisplayObject
	{
		List<DisplayObject> m_Children = new List<DisplayObject>();

		public int numChildren { get { return m_Children.Count; } }

		public DisplayObject getChildAt(int index)
		{
			return m_Children[index];
		}

		public void addChild(DisplayObject child)
		{
			if (child.parent != null)
				child.parent.removeChild(child);
			m_Children.Add(child);
			child.parent = this;
		}

		public void removeChild(DisplayObject child)
		{
			if (m_Children.Remove(child))
				child.parent = null;
		}

		public T getChildByName<T>(string name) where T : DisplayObject
		{
			return m_Children.Find(c => c.name == name) as T;
		}

		internal override Rectangle ownBounds()
		{
			Rectangle bounds = base.ownBounds();
			foreach (DisplayObject c in m_Children) {
				Rectangle b = c.ownBounds();
				if (b != null)
					bounds = Rectangle.union(bounds, c.x + b.x * c.scaleX, c.y + b.y * c.scaleY, b.width * c.scaleX, b.height * c.scaleY);
			}
			return bounds;
		}
	}

	public class GraphicsDrawOP
	{
		public Color color;
		public float drawX, drawY, drawWidth, drawHeight;
	}

	public class Graphics
	{
		public List<GraphicsDrawOP> drawOPs = new List<GraphicsDrawOP>();

		public void drawSolidRectangle(Color color, float x, float y, float width, float height)
		{
			drawOPs.Add(new GraphicsDrawOP { color = color, drawX = x, drawY = y, drawWidth = width, drawHeight = height });
		}
	}

	public class Sprite : DisplayObjectContainer
	{
		public Graphics graphics = new Graphics();

		internal override Rectangle ownBounds()
		{
			Rectangle bounds = base.ownBounds();
			foreach (GraphicsDrawOP op in graphics.drawOPs)
				bounds = Rectangle.union(bounds, op.drawX, op.drawY, op.drawWidth, op.drawHeight);
			return bounds;
		}
	}

	public class MovieClip : Sprite
	{
		public int totalFrames { get; private set; }
		public int currentFrame { get; private set; }
		public MovieClipLayout movieClipLayout;

		public MovieClip(int totalFrames = 1)
		{
			this.totalFrames = totalFrames;
			currentFrame = 1;
		}

		public void gotoAndStop(int frame)
		{
			currentFrame = Math.Max(1, Math.Min(frame, totalFrames));
		}
	}

	public class Stage : DisplayObjectContainer
	{
		DisplayObject m_Focus;

		/// <summary>
		/// The object losing focus sends FOCUS_OUT, then the one gaining it FOCUS_IN; both bubble.
		/// </summary>
		public DisplayObject focus {
			get { return m_Focus; }
			set {
				DisplayObject old = m_Focus;
				if (old == value) return;
				m_Focus = value;
				if (old != null) old.dispatchEvent(new FocusEvent(FocusEvent.FOCUS_OUT, true));
				if (value != null) value.dispatchEvent(new FocusEvent(FocusEvent.FOCUS_IN, true));
			}
		}
	}

	/// <summary>
	/// The camera behaviour that holds the stage; each frame it sends ENTER_FRAME to every object on it.
	/// </summary>
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static MovieClipOverlayCameraBehaviour instance;
		public Stage stage = new Stage();

		void Awake()
		{
			instance = this;
		}

		void Update()
		{
			enterFrame(stage);
		}

		static void enterFrame(DisplayObject obj)
		{
			obj.dispatchEvent(new CEvent(CEvent.ENTER_FRAME));
			var container = obj as DisplayObjectContainer;
			for (int i = 0; container != null && i < container.numChildren; i++)
				enterFrame(container.getChildAt(i));
		}
	}
}
