using System;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

public class ButtonUtils
{
	public static int BOUNCE_FRAMES = 10;
	public static float BOUNCE_SCALE = 0.1f;

	/// <summary>
	/// Each bounce grows the scale by BOUNCE_SCALE and back over BOUNCE_FRAMES frames. After count
	/// bounces (-1: for ever) the scale stays at 1.
	/// </summary>
	public static void bounceAnim(DisplayObject obj, int count)
	{
		int frame = 0;
		Action<CEvent> onEnterFrame = null;
		onEnterFrame = (e) => {
			frame++;
			if (count >= 0 && frame >= count * BOUNCE_FRAMES) {
				obj.removeEventListener(CEvent.ENTER_FRAME, onEnterFrame);
			}
			float phase = (float)(frame % BOUNCE_FRAMES) / BOUNCE_FRAMES;
			obj.scaleX = obj.scaleY = 1 + BOUNCE_SCALE * (1 - Mathf.Abs(2 * phase - 1));
		};
		obj.addEventListener(CEvent.ENTER_FRAME, onEnterFrame);
	}
}
