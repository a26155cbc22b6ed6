/*
 * A follow camera that runs its current state from LateUpdate through the StateMethod delegate.
 * SetTarget hooks the player's spline-switch and new-block events, which set a sideways spline
 * offset, an extra roll and the rotate side. SwitchMode picks Run, Jump or Slide. Each of these
 * sets target height and distance offsets, then every frame eases toward them, adds a head-bob
 * sway, places the camera behind the target and looks at it. PreLoading moves the camera far away
 * and steps it along z; PreLoadingEnded returns it to the origin in Idle. ShakeCamera adds a
 * fading random jitter after the state update.
 */
using UnityEngine;

public class AI_Camera : MonoBehaviour
{
	
	//*******************************
    //public var

    //world space pos
    public float fOffSetZ;
    public float fOffSetY;
    public float fOffSetZSlide;
    public float fOffSetYSlide;
    public float fOffSetZJump;
    public float fOffSetYJump;

    /// <summary>
    /// The amplitude of the sideways sway; the vertical bob uses half of it with the sign flipped.
    /// </summary>
    public float fHeadBangFactor;

    public Vector3 vOffSetLookAt;
    public float fSplineOffSet;
    public float fRollAmplitude;

    public float fShakeTime;

    public float fCameraIntroSpeed;
    //*******************************
    //private &protected var
    private float fDstOffSetZ;
    private float fDstOffSetY;

    private float fCurOffSetZ;
    private float fCurOffSetY;
	
	public float[]	distances = new float[32];
    //References
    private Transform trsfTarget;
    private Transform trsfCur;


    

	private float fSinWalk = 0;
	private float fSinWalk2 = 0;
	
	private Vector3 vCurSplineOffSet = new Vector3(0, 0, 0);
	private Vector3 vDstSplineOffSet = new Vector3(0, 0, 0);
	
	private float fCurSplineOffSet = 0;
	private float fDstSplineOffSet = 0;
	
	private Vector3 vInterpolateLookAt;
	
	private delegate void FState();
	FState StateMethod;
	
	private float fCurAdditionnalRoll = 0;
	private float fDstAdditionnalRoll = 0;
	/// <summary>
	/// Once the roll is within this distance of its goal, the goal is reset to 0.
	/// </summary>
	private float fRollEndTolerance;
	
	private float fTimerTurn = 0;
	private float fTimerRoll = 0;
	
	private float fHeadBangFactorHalf;
	
	private float fLastXRotation = 0;
    private float fShakeTimer = 0;
	
	private float fCurRotateSide = 0;
	
	void Awake()
	{
		// This is stored already negated and halved, so the vertical bob is -fHeadBangFactor/2 *
		// sin at twice the sway frequency.
		fHeadBangFactorHalf = -fHeadBangFactor*0.5f;
		// For example, fRollAmplitude 20 gives a tolerance of 2.
		fRollEndTolerance = fRollAmplitude*0.1f;
		trsfCur = transform;
        StateMethod = Idle;
        
           
        GetComponent<LANROREX_Benchmark>().StartBenchmark(BenchmarkEnded, camera);

	}
	
    void BenchmarkEnded(bool _bEnded)
    {
      
    }

	//*******************************
	//private var
	private Transform trsfIntroTarget;
	
	//Lerp
	private float fTimerLerp;
	private float fYDstPos;
	private float fYDstLookAt;

 /*
    Pool PreLoading
   */

    private int iCurPoolGroupToWatch;
    private int iNbPoolGroups;
    private float fOffSetBetweenPoolGroup;
    private float fTimerPool;
    private float fTimeBetweenPoolPreloading;

    /// <summary>
    /// Stores the preload settings, moves the camera to (970, 1000, 1000) and queues
    /// EnterPreLoading, which switches to PreLoading on the next LateUpdate.
    /// </summary>
    public void PreLoading(int _iNbObjectToReview, float _fOffsetBetwennObject, float _fTimeBetweenPoolPreloading)
    {
        fTimerPool = 0;
        iNbPoolGroups = _iNbObjectToReview;
        fOffSetBetweenPoolGroup = _fOffsetBetwennObject;
        iCurPoolGroupToWatch = 0;
        fTimeBetweenPoolPreloading = _fTimeBetweenPoolPreloading;

        trsfCur.position = new Vector3(970, 1000, 1000);
        StateMethod = EnterPreLoading;
    }

    public void PreLoadingEnded()
    {
        trsfCur.position = new Vector3(0, 0, 0);
 
		StateMethod = EnterIdle;
		// EnterIdle is called at once, so the state is already Idle when this call returns.
		StateMethod();
    }
    /*
       POOL PRELOADING END
      */
 
	
	
	void LateUpdate()
	{
        // The shake is applied after the state has placed the camera. Run, Jump and Slide assign
        // the position from scratch each frame, so the jitter does not build up in those states.
        StateMethod();

        if(fShakeTimer > 0)
        {
            UpdateShakeCamera();
        }
	}

    void UpdateShakeCamera()
    {
        fShakeTimer -= Time.deltaTime;
        // The jitter shrinks as the timer runs down: with fShakeTime 0.5 at 60 fps, the first
        // frame moves at most about 5 * 0.0167 * 0.483 ≈ 0.04 units.
        trsfCur.position = trsfCur.position + Random.insideUnitSphere * Time.deltaTime * 5 * fShakeTimer;

    }

    public void ShakeCamera()
    {
        fShakeTimer = fShakeTime;

    }
	
	

	/// <summary>
	/// This is 0 when the target's right axis lies on world x or z. At a 45° yaw both dot products
	/// are about 0.707, giving 1 - 1.414 ≈ -0.414, which is then multiplied by fCurRotateSide.
	/// </summary>
	float GetTargetRotation()//is usfull for Xrotation
	{
		//Note : Can work with leftRotation or RightRotation so we don't need y condition
		
		float fTargetRotation = 1 - (Mathf.Abs(Vector3.Dot(trsfTarget.right, Vector3.forward)) + Mathf.Abs(Vector3.Dot(trsfTarget.right, Vector3.right)));
	
		fTargetRotation *= fCurRotateSide;
	
		return fTargetRotation;
	}
	
	/// <summary>
	/// Each case runs the Enter method at once, so the new offsets are set and one frame of the new
	/// mode runs in this call. A mode not listed leaves the state unchanged.
	/// </summary>
	public void SwitchMode(eCameraMode _eMode)
	{
		switch(_eMode)
		{
			case eCameraMode.Run:
				
				StateMethod = EnterRun;
				StateMethod();
				break;
				
			case eCameraMode.Jump:
				StateMethod = EnterJump;
				StateMethod();
				break;
				
			case eCameraMode.Slide :
				StateMethod = EnterSlide;
				StateMethod();
				break;	
		}
	}
	
	
	/// <summary>
	/// Left and Right set a sideways offset of ∓fSplineOffSet and a roll goal of
	/// ∓fSplineOffSet*fRollAmplitude; for example, 2 and 3 give a roll of -6 for Left. Middle picks
	/// the roll sign from the previous offset before that offset is cleared, so the order of the
	/// two steps matters.
	/// </summary>
	void OnSplineSwitched(AI_Player _scrptPlayer)
	{
		
		AdditionnalCollection.eSide ePlayerSplineSide = _scrptPlayer.GetPlayerSplineSide();
		
		fCurRotateSide = _scrptPlayer.GetRotateSide();
		
		switch(ePlayerSplineSide)
		{
			case AdditionnalCollection.eSide.Left :	
				
				fDstSplineOffSet = fSplineOffSet * -1;
				fDstAdditionnalRoll = fSplineOffSet * -fRollAmplitude;
				break;
			
			case AdditionnalCollection.eSide.Middle :
				
				if (fDstSplineOffSet > 0)
				{
					fDstAdditionnalRoll = fSplineOffSet * -fRollAmplitude;
				}
				else
				{
					fDstAdditionnalRoll = fSplineOffSet * fRollAmplitude;
				}
				fDstSplineOffSet = 0;
				
				
				break;
			
			case AdditionnalCollection.eSide.Right :
				fDstSplineOffSet = fSplineOffSet;
				fDstAdditionnalRoll = fSplineOffSet * fRollAmplitude;
				break;
		}
		
	}
	
	void OnContactNewBlock(AI_Player _scrptPlayer)
	{
		fCurRotateSide = _scrptPlayer.GetRotateSide();
	}
	
	/// <summary>
	/// Places the camera behind the target at the base offsets without easing and queues EnterRun.
	/// SetTarget must have been called first.
	/// </summary>
	public void ReInitCamera()
	{
	
		fCurOffSetY = fOffSetY;
		fCurOffSetZ = fOffSetZ;
		fDstSplineOffSet = 0;
		
		trsfCur.position = trsfTarget.position - trsfTarget.forward * fOffSetZ + vCurSplineOffSet + Vector3.up * fOffSetY;
		
		trsfCur.LookAt(trsfTarget.position + vOffSetLookAt + vCurSplineOffSet);
		
		fCurSplineOffSet = fDstSplineOffSet;
		StateMethod = EnterRun;
		
	}
	
	/// <summary>
	/// The player events are hooked only when the target carries an AI_Player.
	/// </summary>
	public void SetTarget(Transform _trsfTarget)
	{
		this.trsfTarget = _trsfTarget;
		
		AI_Player scrptPlayer = trsfTarget.gameObject.GetComponent<AI_Player>();
		if(scrptPlayer != null)
		{
			scrptPlayer.evtSwitchSpline += OnSplineSwitched;
			scrptPlayer.evtContactNewBlock += OnContactNewBlock;
		
		}
	}
	
	void EnterIdle()
	{
		StateMethod =  Idle;
	}
	void Idle()
	{
		
	}

    void EnterPreLoading()
    {
        StateMethod = PreLoading;
    }

    /// <summary>
    /// Every fTimeBetweenPoolPreloading seconds the camera moves one group further in z. For
    /// example, an offset of 60 and 3 groups give z 1060, 1120 and 1180, and the camera then stays
    /// at the last group until PreLoadingEnded is called.
    /// </summary>
    void PreLoading()
    {
        fTimerPool += Time.deltaTime;
        if (fTimerPool >= fTimeBetweenPoolPreloading)
        {
            iCurPoolGroupToWatch++;
            if (iCurPoolGroupToWatch <= iNbPoolGroups)
            {
                fTimerPool = 0;
                
                trsfCur.position = new Vector3(970, 1000, (1000 + fOffSetBetweenPoolGroup * iCurPoolGroupToWatch));


            }
        }
    }
     
	void EnterIntro()
	{
        StateMethod = Intro;

	}
	
	
	void Intro()
	{

	}
	
	void EnterJump()
	{
		
		fTimerLerp = 0;
		fDstOffSetY = fOffSetYJump;
		fDstOffSetZ = fOffSetZJump;
		
		StateMethod = Jump;
		StateMethod();
		
	}
	
	void Jump()
	{
		
		float fNeededTimeForInterpolation = Time.smoothDeltaTime;
		
		// The sway phase advances 6 rad/s and the bob phase 12 rad/s, so the vertical bob runs at
		// twice the sideways frequency.
		fSinWalk += fNeededTimeForInterpolation * 6;
		fSinWalk2 += fNeededTimeForInterpolation * 12;
		
		float fLerpInterpolateFactorOffSetDifference = fNeededTimeForInterpolation * 6;
		// Jump grows the lerp weight by 6·dt, Slide by 3·dt and Run by dt. The offset change is
		// eased as the weight climbs, and it snaps to the goal once the weight reaches 1: about
		// 1/6 s here and about 1 s in Run.
		fTimerLerp += fLerpInterpolateFactorOffSetDifference;
		if (fCurOffSetY != fDstOffSetY)
		{
			fCurOffSetY = Mathf.Lerp(fCurOffSetY, fDstOffSetY, fTimerLerp);
		}
		
		if (fCurOffSetZ != fDstOffSetZ)
		{
			fCurOffSetZ = Mathf.Lerp(fCurOffSetZ, fDstOffSetZ, fTimerLerp);
		}
		
		float fTargetRotation =  GetTargetRotation();
		
		if (fCurSplineOffSet != fDstSplineOffSet)
		{
			// The sideways offset is also multiplied by (1 - |rotation|). At a rotation of -0.414
			// it shrinks by the factor 0.586, which pulls it toward 0 while the target is turned
			// off-axis.
			fCurSplineOffSet = Mathf.Lerp(fCurSplineOffSet, fDstSplineOffSet, fLerpInterpolateFactorOffSetDifference) * (1 - Mathf.Abs(fTargetRotation)) ;
		}
		
		
		
		// Once the current and goal roll sizes are within tolerance, the goal becomes 0 and the
		// camera levels back. For example, a goal of 6 with tolerance 0.3 resets as soon as the
		// roll passes 5.7.
		if (Mathf.Abs(Mathf.Abs(fCurAdditionnalRoll) - Mathf.Abs(fDstAdditionnalRoll)) < fRollEndTolerance)
		{
			fDstAdditionnalRoll = 0;
		}
		
		if (fCurAdditionnalRoll != fDstAdditionnalRoll)
		{
			fCurAdditionnalRoll = Mathf.Lerp(fCurAdditionnalRoll, fDstAdditionnalRoll, fLerpInterpolateFactorOffSetDifference);
		}
		
		
		
		vDstSplineOffSet = fCurSplineOffSet * trsfTarget.right ;
		
		// The world-space sideways vector follows the scalar offset at twice the easing rate.
		vCurSplineOffSet = Vector3.Lerp(vCurSplineOffSet, vDstSplineOffSet, fLerpInterpolateFactorOffSetDifference*2);

		
		Vector3 vCurTargetPos = trsfTarget.position;
		
		// Jump follows only 80% of the target's height, and twice as fast as Run, so the camera
		// rises less than the player; at a target y of 5 the goal is 4.
		fYDstPos = Mathf.Lerp(fYDstPos, trsfTarget.position.y * 0.8f, fLerpInterpolateFactorOffSetDifference * 2);
		
		vCurTargetPos.y = fYDstPos;
		
		// The camera sits behind the target by fCurOffSetZ plus the rotation term and shifts
		// sideways by -3·rotation. The spline offset, the sine sway along the target's right axis
		// and the height with its bob are then added.
		trsfCur.position = vCurTargetPos - trsfTarget.right * fTargetRotation * 3 - trsfTarget.forward * (fCurOffSetZ + fTargetRotation)
							+ vCurSplineOffSet 
							+ ( trsfTarget.right * (Mathf.Sin(fSinWalk) * fHeadBangFactor) + Vector3.up * (fCurOffSetY + fHeadBangFactorHalf * Mathf.Sin(fSinWalk2)));
		fYDstLookAt = Mathf.Lerp(fYDstLookAt, trsfTarget.position.y * 0.8f, fLerpInterpolateFactorOffSetDifference * 2);
		
		vCurTargetPos.y = fYDstLookAt;

		// The look point shifts along the target's right axis by 2·rotation, plus vOffSetLookAt
		// and the spline offset.
		trsfCur.LookAt(vCurTargetPos + trsfTarget.right * fTargetRotation * 2 + vOffSetLookAt  + vCurSplineOffSet);
		
		if (fCurAdditionnalRoll != 0)
		{
			// The roll is applied after LookAt has reset the orientation, so it does not add up
			// across frames.
			trsfCur.Rotate(0,0,fCurAdditionnalRoll, Space.World);
		}
		
		
		
	}
	
	void EnterRun()
	{
		
		fTimerLerp = 0;
		fDstOffSetZ = fOffSetZ;
		fDstOffSetY = fOffSetY;
		
		StateMethod = Run;
		StateMethod();
		
		
	}
	
	
	void Run()
	{
		
		float fNeededTimeForInterpolation = Time.smoothDeltaTime;
		
		fSinWalk += fNeededTimeForInterpolation * 6;
		fSinWalk2 += fNeededTimeForInterpolation * 12;
		
		float fLerpInterpolateFactorOffSetDifference = fNeededTimeForInterpolation * 6;
		fTimerLerp += fNeededTimeForInterpolation;
		
		if (fCurOffSetY != fDstOffSetY)
		{
			fCurOffSetY = Mathf.Lerp(fCurOffSetY, fDstOffSetY, fTimerLerp);
		}
		
		if (fCurOffSetZ != fDstOffSetZ)
		{
			fCurOffSetZ = Mathf.Lerp(fCurOffSetZ, fDstOffSetZ, fTimerLerp);
		}
		
		
		float fTargetRotation =  GetTargetRotation();
		
		if (fCurSplineOffSet != fDstSplineOffSet)
		{
			fCurSplineOffSet = Mathf.Lerp(fCurSplineOffSet, fDstSplineOffSet, fLerpInterpolateFactorOffSetDifference) * (1 - Mathf.Abs(fTargetRotation)) ;
		}
		
		if (Mathf.Abs(Mathf.Abs(fCurAdditionnalRoll) - Mathf.Abs(fDstAdditionnalRoll)) < fRollEndTolerance)
		{
			fDstAdditionnalRoll = 0;
		}
		
		if (fCurAdditionnalRoll != fDstAdditionnalRoll)
		{
			fCurAdditionnalRoll = Mathf.Lerp(fCurAdditionnalRoll, fDstAdditionnalRoll, fLerpInterpolateFactorOffSetDifference);
		}
		
		
		
		vDstSplineOffSet = fCurSplineOffSet * trsfTarget.right ;
		
		vCurSplineOffSet = Vector3.Lerp(vCurSplineOffSet, vDstSplineOffSet, fLerpInterpolateFactorOffSetDifference*2);

		
		Vector3 vCurTargetPos = trsfTarget.position;
		
		// Run follows the target's full height at a rate of 6·dt.
		fYDstPos = Mathf.Lerp(fYDstPos, trsfTarget.position.y , fLerpInterpolateFactorOffSetDifference);
		
		vCurTargetPos.y = fYDstPos;
		
		trsfCur.position = vCurTargetPos - trsfTarget.right * fTargetRotation * 3 - trsfTarget.forward * (fCurOffSetZ + fTargetRotation)
							+ vCurSplineOffSet 
							+ ( trsfTarget.right * (Mathf.Sin(fSinWalk) * fHeadBangFactor) + Vector3.up * (fCurOffSetY + fHeadBangFactorHalf * Mathf.Sin(fSinWalk2)));
		
			
		
		fYDstLookAt = Mathf.Lerp(fYDstLookAt, trsfTarget.position.y , fLerpInterpolateFactorOffSetDifference);
		
		vCurTargetPos.y = fYDstLookAt;
		

		trsfCur.LookAt(vCurTargetPos + trsfTarget.right * fTargetRotation * 2 + vOffSetLookAt  + vCurSplineOffSet);
		
		if (fCurAdditionnalRoll != 0)
		{
			trsfCur.Rotate(0,0,fCurAdditionnalRoll, Space.World);
		}
		
		
	}
	
	void EnterSlide()
	{
		
		fDstOffSetZ = fOffSetZSlide;
		fDstOffSetY = fOffSetYSlide;
		fTimerLerp = 0;
		
		StateMethod = Slide;
		StateMethod();
		
		
	}
	
	void Slide()
	{
		
		float fNeededTimeForInterpolation = Time.smoothDeltaTime;
		
		fSinWalk += fNeededTimeForInterpolation * 6;
		fSinWalk2 += fNeededTimeForInterpolation * 12;
		
		float fLerpInterpolateFactorOffSetDifference = fNeededTimeForInterpolation * 6;
		// Slide eases its offsets at half the Jump rate.
		fTimerLerp += fLerpInterpolateFactorOffSetDifference * 0.5f;
		
		if (fCurOffSetY != fDstOffSetY)
		{
			fCurOffSetY = Mathf.Lerp(fCurOffSetY, fDstOffSetY, fTimerLerp);
		}
		
		if (fCurOffSetZ != fDstOffSetZ)
		{
			fCurOffSetZ = Mathf.Lerp(fCurOffSetZ, fDstOffSetZ, fTimerLerp);
		}
		
		
		float fTargetRotation =  GetTargetRotation();
		
		if (fCurSplineOffSet != fDstSplineOffSet)
		{
			fCurSplineOffSet = Mathf.Lerp(fCurSplineOffSet, fDstSplineOffSet, fLerpInterpolateFactorOffSetDifference) * (1 - Mathf.Abs(fTargetRotation)) ;
		}
		
		if (Mathf.Abs(Mathf.Abs(fCurAdditionnalRoll) - Mathf.Abs(fDstAdditionnalRoll)) < fRollEndTolerance)
		{
			fDstAdditionnalRoll = 0;
		}
		
		if (fCurAdditionnalRoll != fDstAdditionnalRoll)
		{
			fCurAdditionnalRoll = Mathf.Lerp(fCurAdditionnalRoll, fDstAdditionnalRoll, fLerpInterpolateFactorOffSetDifference);
		}
		
		
		
		vDstSplineOffSet = fCurSplineOffSet * trsfTarget.right ;
		
		vCurSplineOffSet = Vector3.Lerp(vCurSplineOffSet, vDstSplineOffSet, fLerpInterpolateFactorOffSetDifference*2);

		
		Vector3 vCurTargetPos = trsfTarget.position;
		
		fYDstPos = Mathf.Lerp(fYDstPos, trsfTarget.position.y , fLerpInterpolateFactorOffSetDifference);
		
		vCurTargetPos.y = fYDstPos;
		
		trsfCur.position = vCurTargetPos - trsfTarget.right * fTargetRotation * 3 - trsfTarget.forward * (fCurOffSetZ + fTargetRotation)
							+ vCurSplineOffSet 
							+ ( trsfTarget.right * (Mathf.Sin(fSinWalk) * fHeadBangFactor) + Vector3.up * (fCurOffSetY + fHeadBangFactorHalf * Mathf.Sin(fSinWalk2)));
		
		fYDstLookAt = Mathf.Lerp(fYDstLookAt, trsfTarget.position.y , fLerpInterpolateFactorOffSetDifference);
		
		vCurTargetPos.y = fYDstLookAt;
		

		trsfCur.LookAt(vCurTargetPos + trsfTarget.right * fTargetRotation * 2 + vOffSetLookAt  + vCurSplineOffSet);
		
		if (fCurAdditionnalRoll != 0)
		{
			trsfCur.Rotate(0,0,fCurAdditionnalRoll, Space.World);
		}
		
		
	}
	
	
	void EnterTurn()
	{
		
		StateMethod = Turn;
		StateMethod();
	}
	
	void Turn()
	{
		
	}
	
}
