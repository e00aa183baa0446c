/*
 * Tests CInput on touch and on mouse, the path chosen by Application.platform. Dispose puts the
 * platform back to Android after each test.
 */
using UnityEngine;
using Xunit;

public class InputTests : System.IDisposable
{
	public InputTests()
	{
		Engine.Reset();
	}

	public void Dispose()
	{
		Application.platform = RuntimePlatform.Android;
	}

	[Fact]
	public void TouchesGiveStatePositionDeltaAndPinch()
	{
		Application.platform = RuntimePlatform.Android;
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(10f, 20f) });
		Assert.True(CInput.InputBegan);
		Assert.True(CInput.InputIsDown);
		Assert.Equal(new Vector3(10f, 20f, 0f), CInput.InputPosition);
		// Before this move the touches were 200 apart (positions minus deltas: 0 and 200). They
		// are now 270 apart, and that growth registers as a zoom of 1.
		Input.SetTouches(
			new Touch { phase = TouchPhase.Moved, position = new Vector2(0f, 0f), deltaPosition = new Vector2(0f, 0f) },
			new Touch { phase = TouchPhase.Moved, position = new Vector2(270f, 0f), deltaPosition = new Vector2(70f, 0f) });
		Assert.True(CInput.ZoomInputDetected);
		Assert.Equal(1f, CInput.ZoomAmount, 3);
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, deltaPosition = new Vector2(1f, 2f) });
		Assert.True(CInput.InputEnded);
		Assert.Equal(new Vector2(1f, 2f), CInput.InputDelta);
	}

	[Fact]
	public void MouseGivesBeganHoldingEndedAndScroll()
	{
		Application.platform = RuntimePlatform.WindowsPlayer;
		Input.SetMouseButton(0, true);
		Assert.True(CInput.InputBegan);
		// After one frame, the press counts as held instead of begun.
		Engine.RunFrame();
		Assert.False(CInput.InputBegan);
		Assert.True(CInput.InputHolding);
		Input.SetMouseButton(0, false);
		Assert.True(CInput.InputEnded);
		// The scroll wheel's axis value becomes the zoom amount unchanged.
		Input.SetAxis("Mouse ScrollWheel", -0.5f);
		Assert.Equal(-0.5f, CInput.ZoomAmount);
	}
}
