using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using Xunit;

public class MenuTests : Scene
{
	MovieClip screen = new MovieClip();

	public MenuTests()
	{
		add<MovieClipOverlayCameraBehaviour>().stage.addChild(screen);
	}

	MovieClip button(string name, float x, float y, int totalFrames = 2)
	{
		var btn = new MovieClip(totalFrames) { name = name, x = x, y = y };
		btn.graphics.drawSolidRectangle(Color.white, 0, 0, 80, 30);
		screen.addChild(btn);
		return btn;
	}

	/// <summary>
	/// Two updates with the axis held still move only once; the update after the release lets the
	/// next press count.
	/// </summary>
	static void press(string axis, float value, ScreenAutoDirInteractionManager nav)
	{
		Input.SetAxisRaw(axis, value);
		nav.update();
		nav.update();
		Input.SetAxisRaw(axis, 0);
		nav.update();
	}

	[Fact]
	public void arrowsMoveTheSelectionOncePerPressAndReturnClicks()
	{
		MovieClip a = button("btn_a", 0, 0), b = button("btn_b", 100, 0), c = button("btn_c", 0, 100), d = button("btn_d", 100, 100);
		// btn_e is further along the top row, so moving right from btn_a must choose the nearer
		// btn_b.
		button("btn_e", 200, 0);
		var nav = new ScreenAutoDirInteractionManager(screen, "btn_a");
		object clicked = null;
		screen.addEventListener(MouseEvent.CLICK, e => clicked = e.target);

		press("Horizontal", 1, nav);
		Assert.Same(b, nav.getCurrentFocus());
		press("Vertical", -1, nav);
		Assert.Same(d, nav.getCurrentFocus());
		press("Horizontal", -1, nav);
		Assert.Same(c, nav.getCurrentFocus());
		press("Vertical", 1, nav);
		Assert.Same(a, nav.getCurrentFocus());

		// Return sends CLICK from the focused clip. It bubbles to the screen listener, with the
		// clip as target.
		Input.Press(KeyCode.Return);
		nav.update();
		Assert.Same(a, clicked);
	}

	[Fact]
	public void layoutOriginalsKeepTheFirstValues()
	{
		MovieClip clip = button("clip", 10, 20);
		clip.scaleX = 2;
		clip.scaleY = 0.5f;
		// The second cache call, made after the changes, keeps the first values: 10, 20, 2, 0.5.
		MovieClipLayoutUtils.cacheScreenOriginalProps(screen);
		clip.x = 50;
		clip.y = 60;
		clip.scaleX = clip.scaleY = 3;
		MovieClipLayoutUtils.cacheScreenOriginalProps(screen);

		Assert.Same(screen.movieClipLayout, MovieClipLayoutUtils.getMovieClipLayoutFromChild(clip));
		Assert.Equal(new[] { 10f, 20f, 2f, 0.5f }, new[] { MovieClipLayoutUtils.getSrcX(clip), MovieClipLayoutUtils.getSrcY(clip), MovieClipLayoutUtils.getScaleX(clip), MovieClipLayoutUtils.getScaleY(clip) });

		// A clip whose parent has no layout gives null, and the getters fall back to its current
		// values.
		var free = new MovieClip { x = 7, y = 8, scaleX = 9, scaleY = 4 };
		new Sprite().addChild(free);
		Assert.Null(MovieClipLayoutUtils.getMovieClipLayoutFromChild(free));
		Assert.Equal(new[] { 7f, 8f, 9f, 4f }, new[] { MovieClipLayoutUtils.getSrcX(free), MovieClipLayoutUtils.getSrcY(free), MovieClipLayoutUtils.getScaleX(free), MovieClipLayoutUtils.getScaleY(free) });
	}

	[Fact]
	public void hiliteUsesFrameTwoOrABouncingOverlay()
	{
		MovieClip multi = button("btn_multi", 0, 0), single = button("btn_single", 100, 0, 1);
		var nav = new ScreenAutoDirInteractionManager(screen, "btn_multi");
		Assert.Same(multi, nav.getCurrentFocus());
		// Building the manager selects without highlighting; setDefaultSelection(true) shows frame
		// 2 on the two-frame clip.
		Assert.Equal(1, multi.currentFrame);

		nav.setDefaultSelection(true);
		Assert.Equal(2, multi.currentFrame);

		// A one-frame clip gets an overlay child instead, which grows over the following frames.
		// The overlay is removed when the selection moves away.
		nav.moveInteractionDir(new Vector2(1, 0));
		Assert.Equal(1, multi.currentFrame);
		var overlay = single.getChildByName<Sprite>("__auto_dummy_autohilite");
		Player.Frame(0);
		Player.Frame(0);
		Assert.True(overlay.scaleX > 1);

		nav.setSelected(multi);
		Assert.Null(single.getChildByName<Sprite>("__auto_dummy_autohilite"));
	}

	[Fact]
	public void aHintBeatsTheScoring()
	{
		button("btn_a", 0, 0);
		button("btn_b", 100, 0);
		MovieClip far = button("btn_far", 0, 300);
		var nav = new ScreenAutoDirInteractionManager(screen, "btn_a");
		// The hint leads right from btn_a to btn_far, even though btn_far lies below and scoring
		// would choose btn_b.
		nav.addAbsDirHint("btn_a", new Vector2(1, 0), "btn_far");
		nav.moveInteractionDir(new Vector2(1, 0));
		Assert.Same(far, nav.getCurrentFocus());
	}

	[Fact]
	public void candidatesThatMayNotBeChosenAreSkipped()
	{
		MovieClip a = button("btn_a", 0, 0);
		button("btn_hidden", 100, 0).visible = false;
		button("btn_clear", 150, 0).alpha = 0;
		button(null, 200, 0);
		button("other", 250, 0);
		button("btn_diagonal", 30, 30);
		MovieClip far = button("btn_far", 400, 0);
		// Hidden, fully transparent, unnamed, non-"btn_" and diagonal clips are skipped, so a move
		// right reaches btn_far at x=400. Off the stage, no move happens.
		var nav = new ScreenAutoDirInteractionManager(screen, "btn_a");

		screen.parent.removeChild(screen);
		nav.moveInteractionDir(new Vector2(1, 0));
		Assert.Same(a, nav.getCurrentFocus());

		MovieClipOverlayCameraBehaviour.instance.stage.addChild(screen);
		nav.moveInteractionDir(new Vector2(1, 0));
		Assert.Same(far, nav.getCurrentFocus());
	}

	[Fact]
	public void disablingDropsTheSelectionAndSkipsOneUpdate()
	{
		MovieClip a = button("btn_a", 0, 0);
		var nav = new ScreenAutoDirInteractionManager(screen, "btn_a");
		// Disabling clears the focus. The first update after enabling is skipped, and the second
		// restores btn_a.
		nav.enabled = false;
		Assert.Null(nav.getCurrentFocus());
		nav.enabled = true;

		Input.SetAxisRaw("Horizontal", 1);
		nav.update();
		Assert.Null(nav.getCurrentFocus());
		nav.update();
		Input.SetAxisRaw("Horizontal", 0);
		Assert.Same(a, nav.getCurrentFocus());

		// inputDown holds only with no touch and the mouse button up.
		Input.Press(KeyCode.Return);
		Input.touchCount = 1;
		Assert.False(nav.inputDown);
		Input.touchCount = 0;
		Input.SetMouseButton(0, true);
		Assert.False(nav.inputDown);
		Input.SetMouseButton(0, false);
		Assert.True(nav.inputDown);
	}
}
