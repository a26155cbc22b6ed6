/*
 * Moves an object along Bezier splines, lets it switch to a neighbouring spline on a gesture, and
 * raises its speed each time it enters a block trigger. A delegate state machine run from Update
 * switches between Idle and Follow. Init places the object at a tagged spawner with its collider
 * off, and StartSpline turns the trigger on and starts following. Follow advances fCurPosition in
 * meters, places the object on the spline and turns it toward a look-ahead point. It halts while
 * wall-clock time and game time disagree.
 */
using UnityEngine;

public class AI_SplineFollower : MonoBehaviour
{
    /// <summary>
    /// Each state is a method stored in StateMethod; an Enter method swaps in the steady state the
    /// first time it is called.
    /// </summary>
    delegate void FState();

    FState StateMethod;

    Vector3 vUp = Vector3.up;

    Transform trsfCur;
	
	AI_Block scrptCurBlock;
	
	BezierSplineComponent scrptCurSpline;
	
	public float fSplineWidth; 
	
	public float fInitialSpeed;
	
	public float fSpeed;
	
	float fCurPosition;
	
	float fPrevPosition;
	
	float fTotalDistance;
	
	/// <summary>
	/// fSin1 and fUp hold one third and two thirds of fTotalDistance, and Follow compares their sum
	/// with it.
	/// </summary>
	float fSin1;

	float fUp;
	
	BaseSpline.SplineIterator splineIterator;

	public Ease.Easing easing;

	Vector3 vPrevDiffNext;
	
	float fPrevSplineLength;
	
	/// <summary>
	/// Multiplier on the advance along the spline; every assignment here sets it to 1.
	/// </summary>
	float fSplineWayFactor;
	
	GameObject goSpawner;
	
	AI_Player scrptPlayer;

    LANROREX_DifficultyManager scrptDifficultyManager;
    float fPrevSeconds = 0;
    bool bCheckSeconds = false;
    float fDeltaSeconds;
    bool bIsCheating = false;

	/// <summary>
	/// SetParent must run first, because the speed is reported to scrptPlayer here. The collider
	/// stays off so no block trigger fires before StartSpline.
	/// </summary>
	public void Init(string _sSpawnerName)
	{
		StateMethod = new FState(EnterIdle);
		
		collider.enabled = false;

		fSpeed = fInitialSpeed;
		
		fSplineWayFactor = 1.0f;
		
		trsfCur = transform;
		
		goSpawner = GameObject.FindGameObjectWithTag(_sSpawnerName);
		trsfCur.position = goSpawner.transform.position;
		trsfCur.rotation = goSpawner.transform.rotation;
		
		scrptCurSpline = null;
		
        collider.enabled = false;

        scrptPlayer.SpeedChanged(fSpeed);
	}

	public void StartSpline(bool _bNewGame)
	{
        // Zeroing all three together keeps fSin1 + fUp equal to fTotalDistance, so the drift check
        // in Follow leaves the distance alone.
        if (_bNewGame)
        {
            fTotalDistance = 0;
            fSin1 = fTotalDistance / 3f;
            fUp = 2f * (fTotalDistance / 3f);
        }

		collider.enabled = true;
		collider.isTrigger = true;
		
		StateMethod = new FState(EnterFollow);
		// Runs EnterFollow now, which runs the first Follow step in this same frame.
		StateMethod();
	}

	public void OffSetSpline(float _fMeter)
	{
		float fTotalLength = scrptCurSpline.Spline.Length;
		
		_fMeter = (_fMeter * fTotalLength) / fTotalLength;
		
		fCurPosition = _fMeter;
		fPrevPosition = fCurPosition;
	}
	
	/// <summary>
	/// fCurPosition is kept, so the object carries on at the same distance in meters on the new
	/// spline.
	/// </summary>
	public void SetSpline(BezierSplineComponent tmpSplineComponent)
	{
		// On traite le switch de spline uniquement si cette dernière est differente de la courante.
		if(tmpSplineComponent != scrptCurSpline)
		{
			scrptCurSpline = tmpSplineComponent;
			
			splineIterator = scrptCurSpline.Spline.GetIterator();
			splineIterator.SetTransform(scrptCurSpline.transform);
		}
	}

	public void SetParent(AI_Player _scrptPlayer)
	{
		scrptPlayer = _scrptPlayer;
	}

	public void StopSpline()
	{
		StateMethod = new FState(EnterIdle);
	}
	
	public float GetTotalDistance()
	{
        // Reports half of the accumulated distance.
        return fTotalDistance * 0.5f;
	}

	public BezierSplineComponent SwitchSpline(AdditionnalCollection.eGesture _gesture)
	{
		BezierSplineComponent tmpSplineComponent = scrptCurBlock.SwitchSpline(scrptCurSpline, _gesture);

		// On traite le switch de spline uniquement si cette dernière est differente de la courante.
		if(tmpSplineComponent != scrptCurSpline)
        {
            // On créé un nouvel iterateur sur la nouvelle spline et on le place au niveau de la position de la spline precedente (0 <= % <= 1).
            BaseSpline.SplineIterator tmpSplineIterator = tmpSplineComponent.Spline.GetIterator();
            tmpSplineIterator.SetTransform(tmpSplineComponent.transform);

            float fTotalLength = tmpSplineComponent.Spline.Length;
            // Carries over the fraction travelled. For example, 12 m of a 40 m spline is 0.3,
            // which becomes 15 m on a 50 m spline. fPrevSplineLength is set by the last Follow
            // step.
            float fPosition = (fCurPosition / fPrevSplineLength) * tmpSplineComponent.Spline.Length;

            tmpSplineIterator.SetOffset(Ease.EaseByType(Ease.Easing.Linear, 0, fTotalLength, fPosition / fTotalLength));
		
			// On verifie si la distance entre le mobile et le début de la spline est inférieur à une largeur.
            if (Vector3.SqrMagnitude(trsfCur.position - tmpSplineIterator.GetPosition()) < fSplineWidth * fSplineWidth)
			{
                // Si c'est le cas, on speciife que la spline courante est dorénavant la nouvelle.
                scrptCurSpline = tmpSplineComponent;

                // On prends en reference le nouvel iterateur.
                splineIterator = scrptCurSpline.Spline.GetIterator();
                splineIterator.SetTransform(scrptCurSpline.transform);

			
				fCurPosition = (fCurPosition / fPrevSplineLength) * scrptCurSpline.Spline.Length;
				fPrevPosition = fCurPosition;

				return scrptCurSpline;
			}

			// Null means no switch: either the matching point was too far away or the block
			// returned the current spline.
			return null;
		}

		return null;
	}

	void OnTriggerEnter(Collider other)
	{
		AI_Block tmpBlock = other.gameObject.GetComponent<AI_Block>();
		if(tmpBlock != null)
		{
			scrptCurBlock = tmpBlock;
            ContactBlock(tmpBlock);
		}
	}

	void ContactBlock(AI_Block _scrptBlock)
	{
		if (scrptPlayer != null)
		{
			scrptPlayer.SetCurBlock(_scrptBlock);
		}

		// Every block entry restarts the object at the start of the block's spline with a new
		// iterator.
		scrptCurSpline = _scrptBlock.GetSpline(scrptCurSpline);
		fCurPosition = 0;
		fPrevPosition = fCurPosition;

		fSplineWayFactor = 1.0f;

		splineIterator = scrptCurSpline.Spline.GetIterator();
		splineIterator.SetTransform(scrptCurSpline.transform);

		// Speed rises by 0.04 per block and is capped at 27; for example, 26.98 becomes 27.
		fSpeed = Mathf.Clamp(fSpeed + 40.0f * 0.001f, 0, 27);

		scrptPlayer.SpeedChanged(fSpeed);
	}

	void EnterIdle()
	{
		StateMethod = new FState(Idle);
	}

	void Idle()
	{}
	
	void EnterFollow()
	{
        // Setting fPrevSeconds to -1 lets the first wall-clock multiple of five open a window.
        // Setting fDeltaSeconds to 5 makes that first check pass.
        fPrevSeconds = -1;
        fDeltaSeconds = 5;
        bCheckSeconds = false;
		StateMethod = new FState(Follow);
		StateMethod();
	}

    void OnApplicationPause(bool bPause)
    {
        // Resets the measure so that time spent paused is not counted as drift.
        fDeltaSeconds = 5;
        bCheckSeconds = false;
    }

	void CheatDetection()
	{
        System.DateTime dt = System.DateTime.Now;

        if (Time.timeScale == 1)
        {
            // On each new wall-clock second divisible by five, the game time summed since the
            // previous one should be near 5. A sum above 6.3 s or below 3.7 s sets bIsCheating;
            // for example, 7 s is off by 2.
            if (dt.Second % 5 == 0 && dt.Second != fPrevSeconds)
            {
                bIsCheating = (Mathf.Abs(fDeltaSeconds - 5.0f) > 1.3f);
                fPrevSeconds = dt.Second;
                fDeltaSeconds = 0;
                bCheckSeconds = true;
            }

            if (bCheckSeconds)
            {
                fDeltaSeconds += Time.deltaTime;
            }
        }
        else
        {
            // Any time scale other than 1 suspends the measure and resets it to a passing value.
            fDeltaSeconds = 5;
            bCheckSeconds = false;
        }
	}

	void Follow()
	{
		CheatDetection();
		
		// Movement stops while bIsCheating is set or the game is paused.
		if (!bIsCheating && scrptCurSpline != null && Time.timeScale != 0)
		{
			float dt = Time.smoothDeltaTime;
			
			float fTotalLength = scrptCurSpline.Spline.Length;

			fCurPosition += fSpeed * dt * fSplineWayFactor;
			
            // If the two stored thirds no longer add up to the distance within 1 m, the distance
            // restarts from 0. For example, 30 m is kept as 10 and 20.
            if (Mathf.Abs(fTotalDistance - (fSin1 + fUp)) > 1)
            {
                fTotalDistance = 0;
            }
            
			fTotalDistance += fCurPosition - fPrevPosition;
			
            fSin1 = fTotalDistance / 3f;
            fUp = 2f * (fTotalDistance / 3f);
            
			
			fPrevPosition = fCurPosition;
			
			// The offset is computed from the fraction fCurPosition / fTotalLength, mapped over
			// the range 0 to fTotalLength.
			splineIterator.SetOffset(Ease.EaseByType(Ease.Easing.Linear, 0, fTotalLength, fCurPosition / fTotalLength));

		
			Vector3 vCurPos = splineIterator.GetPosition();
			
			Vector3 vDiff = vCurPos - transform.position;
			vDiff = (vDiff.normalized * dt) * fSpeed;

            // Samples where the object will be next frame to aim its rotation. Past the spline end
            // it reuses the last direction, so the object keeps facing the same way.
            float fNextPos = fCurPosition + (fSpeed * dt * fSplineWayFactor);


            Vector3 vDiffNext;
            if (fNextPos >= fTotalLength)
            {
                vDiffNext = vPrevDiffNext;
            }
            else
            {
                // This leaves the iterator at the look-ahead offset, and the next Follow step sets
                // the offset again before reading a position.
                splineIterator.SetOffset(Ease.EaseByType(easing, 0, fTotalLength, fNextPos / fTotalLength));
                vDiffNext = splineIterator.GetPosition() - vCurPos;

                vPrevDiffNext = vDiffNext;
            }
            
			// Lerping by dt * 7 turns the object smoothly toward the path instead of snapping.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(vDiffNext, vUp), dt * 7.0f);
			transform.position = vCurPos;

			// Saved for SwitchSpline, which turns fCurPosition into a fraction of this length.
			fPrevSplineLength = fTotalLength;
		}
	}
	
	void Update() 
	{
		StateMethod();
	}
}
