/*
 * Turns per-frame touch or keyboard axis input into one discrete slide gesture, which other code
 * reads through GetSlideGesture. Update runs whichever state method the StateMethod delegate
 * points at. The Enter methods reset the gesture or swap the delegate, then run the new state at
 * once, so a change takes effect in the same frame. Idle polls input through UpdateTouches, which
 * classifies a movement with ComputeTouch. On touch devices a detected swipe moves to the Gesture
 * state, which clears the gesture the next frame and waits for every finger to lift before
 * returning to Idle. Keyboard input stays in Idle and reports a gesture only on the frame an axis
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class LANROREX_InputManager : MonoBehaviour 
{
	private delegate void FState();

	private FState		StateMethod;
	
	private AdditionnalCollection.eGesture 				gesture;
	private AdditionnalCollection.eGesture 				prevGesture;
	private int											iMaxGesture;
	private AdditionnalCollection.eGesture				lastGoodGesture;	
	private int											iPrevNbTouch;
	private bool 										bMobile;
	private float										fTimerKeyboardLatency;
	private float										fPrevHorizontalAxis;
	private float										fPrevVerticalAxis;

	/// <summary>
	/// Last seen screen position per finger id, used to measure how far each finger moved since the
	/// previous frame; entries stay after a finger lifts and are overwritten when the same id
	/// begins again.
	/// </summary>
	private Dictionary<int, Vector3> priorPositionByTouch = new Dictionary<int, Vector3>();

	//---------------------------------------------------------
	private void Start()
	{
		// Read once, and it picks touch handling or keyboard axes for the whole lifetime of the
		// component.
		bMobile = LANROREX_StaticFunctions.GetIsMobileDevice();
		StateMethod = new FState(EnterIdle);
	}

	//---------------------------------------------------------
	private void Update ()
	{		
		StateMethod();
	} 	

	//---------------------------------------------------------
	public AdditionnalCollection.eGesture GetSlideGesture()
	{
		// Holds a direction only until the next state update clears or recomputes it, so callers
		// must poll it every frame to catch a swipe.
		return(gesture);
	}

	//---------------------------------------------------------
	public bool GetGestureDownStay()
	{
		// Unlike GetSlideGesture this reports a held state: any finger on the screen, or a
		// downward keyboard axis, counts for as long as it lasts.
		if(bMobile)
		{
			return Input.touchCount > 0;
		}
		else
		{
			float fVertical = Input.GetAxis("Vertical");
			if(fVertical < 0.0f)
			{
				return(true);
			}

		}

		return(false);
	}

	//---------------------------------------------------------
	private void EnterIdle()
	{
		gesture = AdditionnalCollection.eGesture.None;
		StateMethod = new FState(Idle);
		StateMethod();
	}

	//---------------------------------------------------------
	private void Idle()
	{
		UpdateTouches();
	}

	//---------------------------------------------------------
	private void EnterGesture()
	{
		StateMethod = new FState(Gesture);
	}

	//---------------------------------------------------------
	private void Gesture()
	{
		// A paused game (timeScale 0) drops the gesture and goes straight back to Idle, which
		// polls input again in the same frame.
		if( Time.timeScale == 0)
		{
			gesture = AdditionnalCollection.eGesture.None;
			StateMethod = new FState(EnterIdle);
			StateMethod();
		}
		else
		{
			// Clears the gesture reported last frame, so a swipe is visible for one frame only.
			gesture = AdditionnalCollection.eGesture.None;
			
			if(bMobile)
			{
				// Stays in Gesture while any finger is down, so one continuous swipe yields one
				// gesture.
				if(Input.touchCount == 0)
				{
					StateMethod = new FState(EnterIdle);
					StateMethod();
				}

			}
			else
			{
				StateMethod = new FState(EnterIdle);
				StateMethod();
			}
		}
		

	}

	//---------------------------------------------------------
	private void EnterWaitForTouchOut()
	{

	}

	//---------------------------------------------------------
	private void WaitForTouchOut()
	{
	}

	//---------------------------------------------------------
	private void				UpdateTouches()
	{
		if(Time.timeScale == 0)
		{
			gesture = AdditionnalCollection.eGesture.None;
		}
		else
		{
			if(bMobile)
			{
				//finger move
				foreach(Touch touch in Input.touches)
				{
					switch(touch.phase)
					{
					// A new touch resets its stored position, so its first frame gives a zero
					// delta.
					case TouchPhase.Began: priorPositionByTouch[touch.fingerId] = touch.position;break;
					}

					// Seeds a finger whose Began phase was not seen here, for example one that
					// started while this component was in the Gesture state, so the lookup below
					// finds a key.
					if ( !priorPositionByTouch.ContainsKey(touch.fingerId) )
					{
						priorPositionByTouch[touch.fingerId] = touch.position;
					}
					iPrevNbTouch = Input.touchCount;

					Vector3 vDelta = (Vector3)touch.position - priorPositionByTouch[touch.fingerId];
					priorPositionByTouch[touch.fingerId] = touch.position;

					// The threshold scales with frame time: at 60 frames per second it is 200 ×
					// 0.0167 ≈ 3.3, so a move of about 1.8 pixels since the last frame counts as a
					// swipe.
					if ( vDelta.sqrMagnitude > 200.0f * Time.deltaTime  ) 
					{
						// The direction comes from Unity's deltaPosition, while the threshold test
						// above used the stored prior position.
						ComputeTouch(touch.deltaPosition);

						StateMethod = new FState(EnterGesture);						
						StateMethod();
						// Returns so that only the first finger over the threshold is classified
						// this frame.
						return;
					}

				}
			}
			else
			{
				float fHorizontalAxis;
				float fVerticalAxis;

				fHorizontalAxis = Input.GetAxis("Horizontal");
				fVerticalAxis = Input.GetAxis("Vertical");
	
				// Snaps each axis to -1, 0 or 1 with a 0.01 dead zone, so smoothed axis values act
				// like digital keys.
				if((fHorizontalAxis > 0.01f) || (fHorizontalAxis < -0.01f))
				{
					fHorizontalAxis = Mathf.Sign(fHorizontalAxis);
				}
				else
				{
					fHorizontalAxis = 0;
				}
	
				if((fVerticalAxis > 0.01f) || (fVerticalAxis < -0.01f))
				{
					fVerticalAxis = Mathf.Sign(fVerticalAxis);
				}
				else
				{
					fVerticalAxis = 0;
				}
	
				float fTouchX = 0;
				float fTouchY = 0;
				
				gesture = AdditionnalCollection.eGesture.None;
	
				if((fVerticalAxis != 0) || (fHorizontalAxis != 0))
				{
					// Only a component that changed since the last frame is passed on: holding
					// right gives (1, 0) once, then (0, 0), which ComputeTouch turns into None, so
					// a held key yields one gesture.
					if(fHorizontalAxis != fPrevHorizontalAxis)
					{
						fPrevHorizontalAxis = fHorizontalAxis;
						fTouchX = fHorizontalAxis;
					}
	
					if(fVerticalAxis != fPrevVerticalAxis)
					{
						fPrevVerticalAxis = fVerticalAxis;
						fTouchY = fVerticalAxis;
					}

					ComputeTouch(new Vector2(fTouchX, fTouchY));
				}
				else
				{
					//clear prev axis
					if(fHorizontalAxis == 0)
					{
						fPrevHorizontalAxis = 0;
					}

					if(fVerticalAxis == 0)
					{
						fPrevVerticalAxis = fVerticalAxis;
					}
				}
		
				
			}
			
		}
		
	}

	//---------------------------------------------------------
	private void ComputeTouch(Vector2 vTouch)
	{
		var fTouchX = vTouch.x;
		var fTouchY = vTouch.y;

		float fAbsX = Mathf.Abs(fTouchX);
		float fAbsY = Mathf.Abs(fTouchY);
		
		AdditionnalCollection.eGesture eNewGesture = AdditionnalCollection.eGesture.None;
		float fMin = 0;

		// Ties go to the horizontal branch, so (0, 0) lands here and fails both tests, leaving
		// None; with fMin at 0 any nonzero component counts.
		if(fAbsX >= fAbsY)
		{
			if(fTouchX > fMin)
			{
				// Only keyboard input gets diagonals: (1, -1) gives DownRight, while a touch delta
				// with |x| ≥ |y| is only Right or Left.
				if(!bMobile)
				{
					if(fTouchY < -fMin)
					{
						eNewGesture = AdditionnalCollection.eGesture.DownRight;
					}
					else if(fTouchY > fMin)
					{
						eNewGesture = AdditionnalCollection.eGesture.UpRight;
					}
					else
					{
						eNewGesture = AdditionnalCollection.eGesture.Right;
					}
				}
				else
				{
					eNewGesture = AdditionnalCollection.eGesture.Right;
				}
			}
			else if(fTouchX < -fMin)
			{
				
				if(!bMobile)
				{
				
					if(fTouchY < -fMin)
					{
						eNewGesture = AdditionnalCollection.eGesture.DownLeft;
					}
					else if(fTouchY > fMin)
					{
						eNewGesture = AdditionnalCollection.eGesture.UpLeft;
					}
					else
					{
						eNewGesture = AdditionnalCollection.eGesture.Left;
					}
				}
				else
				{
					eNewGesture = AdditionnalCollection.eGesture.Left;
				}
			}
		}
		else
		{
			// Vertical dominates here, and positive y means Up for both sources: keyboard (0, 1)
			// gives Up.
			if(fTouchY < -fMin)
			{
				eNewGesture = AdditionnalCollection.eGesture.Down;
			}
			else if(fTouchY > fMin)
			{
				eNewGesture = AdditionnalCollection.eGesture.Up;
			}
			else
			{
				eNewGesture = AdditionnalCollection.eGesture.None;
			}
		}
		
		gesture = eNewGesture;
	}
}
