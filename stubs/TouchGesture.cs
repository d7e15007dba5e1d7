// Stand-in for the touch-gesture plug-in (not the real plug-in): turns the host's pinch into PinchInfo events.
using System;

public class PinchInfo
{
	public float magnitude;
}

public static class TouchGesture
{
	public static event Action<PinchInfo> OnPinch;

	public static void Pinch(float magnitude)
	{
		if (OnPinch != null) OnPinch(new PinchInfo { magnitude = magnitude });
	}
}
