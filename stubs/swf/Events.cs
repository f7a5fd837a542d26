// Stand-in for the SWF display-list runtime's events (pumpkin.events).
namespace pumpkin.events
{
	public class CEvent
	{
		public static string ENTER_FRAME = "enterFrame";

		public string type;
		public bool bubbles;
		public object target;
		public object currentTarget;

		public CEvent(string type, bool bubbles = false, bool cancelable = false)
		{
			this.type = type;
			this.bubbles = bubbles;
		}
	}

	public class MouseEvent : CEvent
	{
		public static string CLICK = "click";

		public MouseEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable) { }
	}

	public class FocusEvent : CEvent
	{
		public static string FOCUS_IN = "focusIn";
		public static string FOCUS_OUT = "focusOut";

		public FocusEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable) { }
	}

	public static class LayoutGUIEvent
	{
		public static string LAYOUT_GUI = "layoutGUI";
	}
}
