/*
 * Maps a transition name to a per-character rendering function that sets the destination's alpha,
 * and for the scale variants its rectangle, from the character's appear or disappear effect and
 * its transition progress. A separate multiplier stretches the animation time for names ending in
 * Strong.
 */
using System;

using Selvotia.Core;

namespace Selvotia.TerminalEmulator {

public class CharacterTransitions
{
	/// <summary>
	/// Every function sets a character with no appearing or disappearing effect fully opaque and
	/// leaves its rectangle as it is.
	/// </summary>
	public delegate void F(CharacterRenderingDestination dest, CharacterRenderingInfo ri);

	public CharacterTransitions()
	{
	}

	private static void NoTransition(CharacterRenderingDestination dest, CharacterRenderingInfo ri)
	{
		// Without animation, a disappearing character is hidden at once and any other character is
		// shown fully.
		if (ri.effect == TransientDocument.Effect.Disappear)
		{
			dest.alpha = 0;
		}
		else
		{
			dest.alpha = 1;
		}
	}

	private static void FadeInOut(CharacterRenderingDestination dest, CharacterRenderingInfo ri)
	{
		if (ri.effect == TransientDocument.Effect.Appear)
		{
			// 0.0f -> 1.0f
			dest.alpha = ri.transitionProgress;
		}
		else if (ri.effect == TransientDocument.Effect.Disappear)
		{
			// 1.0f -> 0.0f
			dest.alpha = 1.0f - ri.transitionProgress;
		}
		else
		{
			dest.alpha = 1;
		}
	}

	private static void FadeInOutAndScale(CharacterRenderingDestination dest, CharacterRenderingInfo ri)
	{
		// At progress 0.5 an appearing character is drawn at 1.7 - 0.5 * 0.7 = 1.35 times its size
		// with alpha 0.5; disappearing mirrors this, growing from 1 to 1.7 while fading out.
		if (ri.effect == TransientDocument.Effect.Appear)
		{
			// 1.7f -> 1.0f
			dest.position = GLUtil.ScaleRect(dest.position, 1.7f - ri.transitionProgress * (1.7f - 1f));
			// transparent -> opaque
			dest.alpha = ri.transitionProgress;
		}
		else if (ri.effect == TransientDocument.Effect.Disappear)
		{
			// 1.0f -> 1.7f
			dest.position = GLUtil.ScaleRect(dest.position, 1 + ri.transitionProgress * (1.7f - 1f));
			// opaque -> transparent
			dest.alpha = 1.0f - ri.transitionProgress;
		}
		else
		{
			dest.alpha = 1;
		}
	}

	private static void FadeInOutAndScaleStrong(CharacterRenderingDestination dest, CharacterRenderingInfo ri)
	{
		if (ri.effect == TransientDocument.Effect.Appear)
		{
			// 2.0f -> 1.0f
			dest.position = GLUtil.ScaleRect(dest.position, 2.0f - ri.transitionProgress * 1.0f);
			// transparent -> opaque
			dest.alpha = ri.transitionProgress;
		}
		else if (ri.effect == TransientDocument.Effect.Disappear)
		{
			// Grows from 1.0 to 2.0 while fading out, the reverse of the strong appear.
			dest.position = GLUtil.ScaleRect(dest.position, 1 + ri.transitionProgress * 1.0f);
			dest.alpha = 1.0f - ri.transitionProgress;
		}
		else
		{
			dest.alpha = 1;
		}
	}

	/// <param name="name">Transition name. Maybe "Default", "FadeInOut", "FadeInOut+Scale", "FadeInOut+Strong" or "FadeInOut+Scale+Strong".</param>
	public static F Create(string name)
	{
		// Both fade names yield the same function, and Strong only changes the time multiplier;
		// any other name, including null, falls through to no transition.
		if (name == "FadeInOut" || name == "FadeInOut+Strong")
		{
			return new F(FadeInOut);
		}
		else if (name == "FadeInOut+Scale")
		{
			return new F(FadeInOutAndScale);
		}
		else if (name == "FadeInOut+Scale+Strong")
		{
			return new F(FadeInOutAndScaleStrong);
		}
		return new F(NoTransition);
	}

	public static float GetCharacterAnimationTimeMultiplier(string name)
	{
		// A null name throws here, unlike in Create.
		return name.EndsWith("Strong") ? 1.5f : 1f;
	}
}

}
