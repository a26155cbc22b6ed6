/***********************************************
  * TWEAK_AnimatedTutorialSprite
  ***********************************************/

using UnityEngine;
using System.Collections;


/// <summary>
/// Shows a tutorial hint. For keyboard, one sprite blinks between two images beside a rotated
/// arrow. For touch, a sprite slides with a position tween along the gesture direction.
/// </summary>
public class TWEAK_AnimatedTutorialSprite : MonoBehaviour
{
	public UISprite				sprite;
	public UISprite				spriteArrow;
	public TweenPosition		tweenPosition;


	/// <summary>
	/// Set in Start; a StartAnimation call before Start reads false and takes the keyboard path.
	/// </summary>
	private bool				bMobile;
	private string				sSprite1;
	private string				sSprite2;
	/// <summary>
	/// Seconds between sprite switches while they repeat; set to 1 on the keyboard path.
	/// </summary>
	private float				fDelay;
	/// <summary>
	/// True for keyboard, where the sprite toggles without end. False for touch, where it switches
	/// once per tween pass.
	/// </summary>
	private bool				bRepeatSwitchSprite;


	// Called by Unity.
	private void	Start()
	{
		bMobile = LANROREX_StaticFunctions.GetIsMobileDevice();
	}

	// Stop the current animation.
	public void		StopAnimation()
	{
		// Hides both sprites, halts the tween and ends the switching chain, so nothing moves or
		// toggles afterwards.
		tweenPosition.enabled = false;
		sprite.enabled = false;
		spriteArrow.enabled = false;
		StopAllCoroutines();
	}

	// Fit the sprite size to atlas.
	private void	FitSpriteSize()
	{
		// Scales the sprite to the inner rectangle of its current atlas sprite, so it must run
		// after every spriteName change.
		sprite.transform.localScale = new Vector3( sprite.sprite.inner.width, sprite.sprite.inner.height, 1f );
	}

	// Start the animation, the tutorial step will tell which animation to do.
	public void		StartAnimation( AI_TutorialStep _scrptTutorialStep )
	{
		// If we aren't on a mobile device.
		if ( !bMobile )
		{
			// Active the repeate of sprites.
			bRepeatSwitchSprite = true;
			// The delay between sprites switch.
			fDelay = 1f;
			// The first sprite name.
			sSprite1 = "tuto_touche_off";
			// The second sprite name.
			sSprite2 = "tuto_touche_on";
			// Change the sprite name.
			sprite.spriteName = sSprite1;
			// Enable the UIs.
			sprite.enabled = true;
			// The arrow shows direction on the keyboard path only.
			spriteArrow.enabled = true;
			// Depending on the tutorial step.
			switch ( _scrptTutorialStep.tutorialStep )
			{
			// Rotation about the view axis sets the arrow direction: -90 for left, 90 for right, 0
			// for slide and 180 for jump. A zero delay makes the first switch happen on the
			// coroutine's first resume.
			case AdditionnalCollection.eTutorialStep.SwitchSplineLeft:
				spriteArrow.transform.rotation = Quaternion.AngleAxis( -90f, Vector3.forward );
				StartCoroutine( DelayedSwitchSprite( 0 ) );
				break;
			case AdditionnalCollection.eTutorialStep.SwitchSplineRight:
				spriteArrow.transform.rotation = Quaternion.AngleAxis( 90f, Vector3.forward );
				StartCoroutine( DelayedSwitchSprite( 0 ) );
				break;
			case AdditionnalCollection.eTutorialStep.Slide:
				spriteArrow.transform.rotation = Quaternion.AngleAxis( 0f, Vector3.forward );
				StartCoroutine( DelayedSwitchSprite( 0 ) );
				break;
			case AdditionnalCollection.eTutorialStep.Jump:
				spriteArrow.transform.rotation = Quaternion.AngleAxis( 180f, Vector3.forward );
				StartCoroutine( DelayedSwitchSprite( 0 ) );
				break;
			// End hides everything and starts no switching chain.
			case AdditionnalCollection.eTutorialStep.End:
				sprite.enabled = false;
				spriteArrow.enabled = false;
				break;
			}
		}
		// We're on a mobile device.
		else
		{
			// Touch hides the arrow; the tween movement shows the direction instead.
			sprite.enabled = true;
			spriteArrow.enabled = false;
			// No sprite switching.
			bRepeatSwitchSprite = false;
			// Sprites names.
			sSprite1 = "tuto_main_on";
			// The sprite starts on sSprite2, and a single switch to sSprite1 follows 0.5 s later,
			// because repeat is off.
			sSprite2 = "tuto_main_off";
			// Default sprite name.
			sprite.spriteName = sSprite2;
			// Look at delayed switch sprite.
			StartCoroutine( DelayedSwitchSprite( 0.5f ) );
			// Depends of tutorial step.
			switch ( _scrptTutorialStep.tutorialStep )
			{
			case AdditionnalCollection.eTutorialStep.SwitchSplineLeft:
				// Offsets of 150 on one axis: a left step moves from x 150 to x -150 over 2 s, and
				// a slide moves from y 150 down to y -150.
				LaunchTween( new Vector3( 150f, 0f, 0f ), new Vector3( -150f, 0f, 0f ), 2f, 0f, UITweener.Method.EaseInOut, TweenFinished );
				break;
			case AdditionnalCollection.eTutorialStep.SwitchSplineRight:
				LaunchTween( new Vector3( -150f, 0f, 0f ), new Vector3( 150f, 0f, 0f ), 2f, 0f, UITweener.Method.EaseInOut, TweenFinished );
				break;
			case AdditionnalCollection.eTutorialStep.Slide:
				LaunchTween( new Vector3( 0f, 150f, 0f ), new Vector3( 0f, -150f, 0f ), 2f, 0f, UITweener.Method.EaseInOut, TweenFinished );
				break;
			case AdditionnalCollection.eTutorialStep.Jump:
				LaunchTween( new Vector3( 0f, -150f, 0f ), new Vector3( 0f, 150f, 0f ), 2f, 0f, UITweener.Method.EaseInOut, TweenFinished );
				break;
			case AdditionnalCollection.eTutorialStep.End:
				sprite.enabled = false;
				spriteArrow.enabled = false;
				break;
			}
		}
	}

	// Switch sprites.
	private IEnumerator		DelayedSwitchSprite( float _fDelay )
	{
		// Each run swaps between the two names and moves the arrow to match the image now shown.
		yield return new WaitForSeconds( _fDelay );

		// Test the sprite which is seen.
		if ( sprite.spriteName == sSprite2 )
		{
			sprite.spriteName = sSprite1;
			// Special fit for the arrow.
			spriteArrow.transform.localPosition = new Vector3( 0f, 10.18f, 0f );
		}
		else
		{
			sprite.spriteName = sSprite2;
			spriteArrow.transform.localPosition = new Vector3( 0f, -4.99f, 0f );
		}

		FitSpriteSize();

		// Only the keyboard path keeps the chain going; touch relies on TweenFinished to schedule
		// each switch.
		if ( bRepeatSwitchSprite )
		{
			StartCoroutine( DelayedSwitchSprite( fDelay ) );
		}
	}

	// Launch the tween with a method.
	private void	LaunchTween( Vector3 _vFrom, Vector3 _vTo, float _fDuration, float _fDelay, UITweener.Method _method, UITweener.OnFinished _onFinished )
	{
		// Ignoring time scale lets the tween run while the game is paused. Reset puts it back to
		// its start before it is enabled.
		FitSpriteSize();
		sprite.enabled = true;
		tweenPosition.delay = _fDelay;
		tweenPosition.from = _vFrom;
		tweenPosition.to = _vTo;
		tweenPosition.duration = _fDuration;
		tweenPosition.ignoreTimeScale = true;
		tweenPosition.method = _method;
		tweenPosition.onFinished = _onFinished;
		tweenPosition.Reset();
		tweenPosition.enabled = true;
	}

	// Called when the tween ends.
	private void	TweenFinished( UITweener _tween )
	{
		// Each finished pass replays the same from and to after a 3 s delay, so the hint loops
		// until StopAnimation disables the tween.
		_tween.delay = 3f;
		tweenPosition.onFinished = TweenFinished;
		tweenPosition.Reset();
		tweenPosition.enabled = true;

		// If we do not repeate sprites.
		if ( !bRepeatSwitchSprite )
		{
			// On touch, each pass restores sSprite2 and schedules one switch 0.5 s later, so the
			// image flips once per pass.
			sprite.spriteName = sSprite2;
			StartCoroutine( DelayedSwitchSprite( 0.5f ) );
		}
	}
}
