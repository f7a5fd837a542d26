using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.uniSWFInternal;
using pumpkin.uniSWFInternal.pro;
using pumpkin.uniSWFInternal.utils;
using pumpkin.utils;
using Xunit;

public class UtilityTests : Scene
{
	static Color blue = new Color(0, 0, 1);

	[Fact]
	public void theTouchKeyboardFollowsTheFocusedField()
	{
		Stage stage = add<MovieClipOverlayCameraBehaviour>().stage;
		var helper = add<TouchInputHelper>();
		Player.Frame(0);
		var field = new TextField { text = "Bob" };
		var other = new Sprite();
		stage.addChild(field);
		stage.addChild(other);

		// Focusing the field opens the keyboard with the field's text. Edits copy back on the next
		// frame; after Finish, later edits do not.
		stage.focus = field;
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
		Assert.True(keyboard.active);
		Assert.Equal("Bob", keyboard.text);
		keyboard.text = "Bobby";
		Player.Frame(0);
		Assert.Equal("Bobby", field.text);
		keyboard.Finish();
		Player.Frame(0);
		keyboard.text = "late";
		Player.Frame(0);
		Assert.Equal("Bobby", field.text);

		// Refocusing reopens the keyboard, and focusing elsewhere or releaseAll closes it.
		stage.focus = other;
		stage.focus = field;
		Assert.True(TouchScreenKeyboard.current.active);
		stage.focus = other;
		Assert.False(TouchScreenKeyboard.current.active);
		stage.focus = field;
		TouchInputHelper.instance.releaseAll();
		Assert.False(TouchScreenKeyboard.current.active);

		var unstaged = new TextField();
		// A field bound by hand opens the keyboard even on a stage the helper is not watching.
		helper.bindTextFieldTouchInputEvents(unstaged);
		new Stage().focus = unstaged;
		Assert.True(TouchScreenKeyboard.current.active);

		// After the helper is destroyed, focus changes leave the current keyboard as it is.
		Object.Destroy(helper);
		keyboard = TouchScreenKeyboard.current;
		stage.focus = other;
		stage.focus = field;
		Assert.Same(keyboard, TouchScreenKeyboard.current);
	}

	[Fact]
	public void captureFrameGivesWhatTheCameraDrewOnScreen()
	{
		add<Camera>().backgroundColor = blue;
		var session = add<ScreenCaptureSession>();
		var frames = new List<Texture2D>();
		// The first request waits for a frame. With captureNextFrame false, the second answers at
		// once, so both frames are in right after the call.
		session.captureFrame(result => frames.Add(result.frames[0]));
		Assert.Empty(frames);
		Player.Frame(0);
		session.captureNextFrame = false;
		session.captureFrame(result => frames.Add(result.frames[0]));

		Assert.Equal(2, frames.Count);
		foreach (Texture2D tex in frames) {
			Assert.Equal(new[] { Screen.width, Screen.height }, new[] { tex.width, tex.height });
			Assert.Equal(blue, tex.GetPixel(Screen.width - 1, Screen.height - 1));
		}
	}

	[Fact]
	public void drawCameraToBitmapRendersThroughAPooledTarget()
	{
		var camera = add<Camera>();
		camera.backgroundColor = blue;
		// A 300x200 rect rounds up to 512x256, so drawing reuses the pooled target released here.
		// Afterwards targetTexture and RenderTexture.active are cleared and the target is back in
		// the pool.
		RenderTexture pooled = RenderTexture.GetTemporary(512, 256, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		RenderTexture.ReleaseTemporary(pooled);
		var texture = new Texture2D(300, 200, TextureFormat.RGB24, false);

		RTTDisplayObjectRenderer.drawCameraToBitmap(new Rect(0, 0, 300, 200), camera, texture, true);
		Assert.Equal(blue, texture.GetPixel(0, 0));
		Assert.Equal(blue, texture.GetPixel(299, 199));
		Assert.Null(camera.targetTexture);
		Assert.Null(RenderTexture.active);
		Assert.Same(pooled, RenderTexture.GetTemporary(512, 256, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default));
		RenderTexture.ReleaseTemporary(pooled);
	}

	[Fact]
	public void drawCameraToBitmapCapsASideAt4096()
	{
		var camera = add<Camera>();
		camera.backgroundColor = blue;
		var texture = new Texture2D(5000, 4, TextureFormat.RGB24, false);
		// A side of 5000 is capped at 4096: pixel 4095 holds the background, and pixel 4096 keeps
		// the default Color.
		RTTDisplayObjectRenderer.drawCameraToBitmap(new Rect(0, 0, 5000, 4), camera, texture);
		Assert.Equal(blue, texture.GetPixel(4095, 3));
		Assert.Equal(new Color(), texture.GetPixel(4096, 3));
		Assert.Null(camera.targetTexture);
	}

	[Theory]
	[InlineData(0, 1, 1)]
	[InlineData(1, 1, 1)]
	[InlineData(8, 8, 8)]
	[InlineData(5, 8, 4)]
	public void powersOfTwo(int x, int up, int down)
	{
		Assert.Equal(up, TextureMathUtils.UpToPower2(x));
		// Rounding is to powers of two, e.g. 5 goes up to 8 and down to 4. DownToPower2 is only
		// given values of at least 1.
		Assert.Equal(System.Math.Max(1, down), TextureMathUtils.DownToPower2(System.Math.Max(1, x)));
	}

	[Fact]
	public void drawBoundsOverlaysEveryContainerWithTheCallersOptions()
	{
		var root = new Sprite { name = "root" };
		root.graphics.drawSolidRectangle(Color.white, 0, 0, 10, 10);
		var child = new Sprite { name = "child", x = 20 };
		child.graphics.drawSolidRectangle(Color.white, 0, 0, 5, 5);
		var label = new BitmapTextField { name = "label", srcWidth = 40, srcHeight = 12 };
		root.addChild(child);
		child.addChild(label);
		var options = new MovieClipDebugDraw.DebugDrawOptions { boundsColor = blue };

		// Each depth indents two spaces and shows [depth]; draw ops follow as OP[index].
		string dump = MovieClipDebugDraw.dumpHierarchy(root, 0, true, true);
		Assert.Contains("[0] pumpkin.display.Sprite", dump);
		Assert.Contains("  [1] pumpkin.display.Sprite  x=20", dump);
		Assert.Contains("    [2] pumpkin.text.BitmapTextField", dump);
		Assert.Contains(" OP[0] color=RGBA(1.000, 1.000, 1.000, 1.000), drawWidth=5, drawHeight=5", dump);

		// drawBounds appends a DebugDrawSprite as the last child of every container, text fields
		// included, drawn in the options' color. Root's bounds span its own 10 and the child at
		// x=20 with width 5: 20 + 5 = 25. The text field's overlay uses srcWidth and srcHeight for
		// its second op.
		MovieClipDebugDraw.drawBounds(root, options);
		foreach (DisplayObjectContainer c in new DisplayObjectContainer[] { root, child, label }) {
			var overlay = (Sprite)c.getChildAt(c.numChildren - 1);
			Assert.IsType<MovieClipDebugDraw.DebugDrawSprite>(overlay);
			Assert.Equal(blue, overlay.graphics.drawOPs[0].color);
		}
		GraphicsDrawOP field = ((Sprite)label.getChildAt(0)).graphics.drawOPs[1];
		Assert.Equal(new[] { 40f, 12f }, new[] { field.drawWidth, field.drawHeight });
		Assert.Equal(25, ((Sprite)root.getChildAt(1)).graphics.drawOPs[0].drawWidth);
	}

	[Fact]
	public void pauseDisablesAndResumeRestoresTheSavedState()
	{
		var running = add<PausableMonoBehaviour>();
		// Pausing twice keeps the first saved state, and resuming restores it. A component that
		// was already disabled stays disabled.
		running.OnPauseGame();
		Assert.False(running.enabled);
		running.OnPauseGame();
		running.OnResumeGame();
		Assert.True(running.enabled);

		var disabled = add<PausableMonoBehaviour>();
		disabled.enabled = false;
		disabled.OnPauseGame();
		disabled.OnResumeGame();
		Assert.False(disabled.enabled);
	}

	[Fact]
	public void randomPicksFollowTheWeights()
	{
		// Empty weights give -1, and a zero weight is never picked. In the dictionary the key is
		// the weight, so key 0 never yields 5.
		Assert.Equal(-1, RandomUtils.randomWeightedId(new List<float>()));
		Assert.Equal(-1, RandomUtils.randomWeightedId(new float[0]));
		var picked = new HashSet<int>();
		for (int i = 0; i < 200; i++) {
			picked.Add(RandomUtils.randomWeightedId(new List<float> { 1, 0, 2 }));
			picked.Add(RandomUtils.randomWeightedId(new float[] { 1, 0, 2 }));
		}
		Assert.Equal(new HashSet<int> { 0, 2 }, picked);
		Assert.Equal(7f, RandomUtils.randomWeightedDict(new Dictionary<float, float> { { 0, 5 }, { 2.5f, 7 } }));
		Assert.Contains(StringUtils.randomString(new[] { "a", "b" }), new[] { "a", "b" });
	}

	[Fact]
	public void sceneAwakeAllowsUnloadAndClearsTheRenderablesCache()
	{
		TextureManager.allowEditorUnload = false;
		ZombieRenderableComponent.cache.Add(new object());
		// Adding SceneDetectAwake allows editor unload and empties the renderables cache.
		add<SceneDetectAwake>();
		Assert.True(TextureManager.allowEditorUnload);
		Assert.Empty(ZombieRenderableComponent.cache);
	}

	[Fact]
	public void isProAnswersTrue()
	{
		Assert.True(UniSWFLicense.isPro());
	}
}
