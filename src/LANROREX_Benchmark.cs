/*
 * Picks a graphics quality level from 1 to 4 by measuring frame rate. From it, it sets the camera
 * far plane, the per-layer cull distances and optionally the fog. StartBenchmark either replays a
 * level saved in PlayerPrefs or, after one second, runs the measuring state from Update. Each
 * measuring window raises the level while the average stays above 52 fps, and steps back once on
 * failure. EndBenchmark saves the level, calls the callback with true and removes this component.
 */
using UnityEngine;

public class LANROREX_Benchmark : MonoBehaviour
{

	enum iCullingDistanceMode
	{
		Medium,
		High
	}

    delegate void FState();

	public GUIText text;
    public float fUpdateInterval;
    public float fRestInterval;

	public Transform trsfBenchmarkObjs;
	
	public Transform[] trsfHighObjs;
	public Transform[] trsfMediumObjs;
	
	public float[] tLayersCullDistancesLow;
	
	public bool bSetFogDistance;

    FState StateMethod;

    LANROREX_VariableStore scrptVariableStore;

    float[] tCurLayersCullDistances;
    int iCurLayerDistance;

	Delegates.FunctionCallBackBenchmark fctDelegate;

	Camera camCamera;

    bool bMaxQualityReached;
    int iFrames;
    float fAccum;
    float fTimeleft;

    float fFPS;
    int iQuality;
    bool bIsPredefinedBench;

	public void StartBenchmark(Delegates.FunctionCallBackBenchmark _fctDelegate, Camera _camCamera)
    {
		
		// Both branches ask for 60 fps; web players also turn vsync off.
		if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
        }

		// A value of -1 means no level has been saved yet.
		int iPrefQuality = PlayerPrefs.GetInt("iQuality", -1);
		
		scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();

		fctDelegate = _fctDelegate;

		camCamera = _camCamera;

		if (fctDelegate == null)
		{
			Debug.LogError("Call back non passée en lien dans le startbenchmark");
		}
		
		if (camCamera == null)
		{
			Debug.LogError("Caméra non passée en lien dans le startbenchmark");
		}

		tCurLayersCullDistances = new float[32];

		// tLayersCullDistancesLow needs at least 32 entries, one per Unity layer.
		for (int i = 0; i < 32; i++)
		{
                tCurLayersCullDistances[i] = tLayersCullDistancesLow[i];
		}

        if (iPrefQuality == -1)
        {
            StartCoroutine(DelayedEnterBenchmark());
        }
        else
        {
            bIsPredefinedBench = true;
            PreDefinedBenchmark(iPrefQuality);
        }
    }
	
	/// <summary>
	/// Sets the state only after one second has passed; Update then runs EnterBenchmark.
	/// </summary>
	System.Collections.IEnumerator DelayedEnterBenchmark()
	{
		yield return new WaitForSeconds(1.0f);
		StateMethod = new FState(EnterBenchmark);
	}

    /// <summary>
    /// Maps a level to a far distance: 1 gives 130, 2 gives 140, 3 gives 150 and 4 gives 160. Each
    /// is 10 less when _bIncrease is false, and level 4 also marks the top as reached.
    /// </summary>
    void IncreaseQuality(int _iQuality, bool _bIncrease)
    {
        switch (_iQuality)
        {
            case 4:
                if (_bIncrease)
                {
                    SetCullingDistance(160);
                }
                else
                {
                    SetCullingDistance(150);
                }

                bMaxQualityReached = true;

                break;

            case 3:
                if (_bIncrease)
                {
                    SetCullingDistance(150);
                }
                else
                {
                    SetCullingDistance(140);
                }
                
                break;

            case 2:
                if (_bIncrease)
                {
                    SetCullingDistance(140);
                }
                else
                {
                    SetCullingDistance(130);
                }
                
                break;

            case 1:
                SetCullingDistance(130);
                break;

            default:
                break;
        }
    }

	void SetCullingDistance(int _iDistance)
	{
        // On est en lvl defini => Pas de changement distance
        if (!bIsPredefinedBench)
        {
            camCamera.far = _iDistance;
            // Layer distances shift by the change in far distance. iCurLayerDistance starts at 0,
            // so a first call with 130 adds 130 to every layer and a later call with 140 adds 10.
            int iDecal = _iDistance - iCurLayerDistance;
            iCurLayerDistance = _iDistance;

            for (int i = 0; i < 32; i++)
            {
                tCurLayersCullDistances[i] += iDecal;
            }

            camCamera.layerCullDistances = tCurLayersCullDistances;
        }

        if (bSetFogDistance)
        {
            // Fog starts 20 units and ends 5 units before the far plane; for example, 135 gives
            // 115 and 130.
            RenderSettings.fogStartDistance = _iDistance - 20;
            RenderSettings.fogEndDistance = _iDistance - 5;
        }
	}

    void PreDefinedBenchmark(int _iQuality)
    {
        // Replays each level up to the saved one, in order. With bIsPredefinedBench set, only the
        // fog changes.
        for (int i = 1; i <= _iQuality; i++)
        {
            IncreaseQuality(i, true);
        }

        iQuality = _iQuality;

        EndBenchmark();
    }

	void ActivateObjsClass(int _iTypes, bool _b)
	{
        Transform[] trsfObjs = null;

        switch (_iTypes)
        {
            case (int)iCullingDistanceMode.Medium:
                trsfObjs = trsfHighObjs;
                break;

            case (int)iCullingDistanceMode.High:
                trsfObjs = trsfMediumObjs;
                break;

            default:
                break;
        }

		// A null array, from an unknown mode or an unassigned inspector field, is logged instead
		// of iterated.
		if (trsfObjs != null)
		{
			foreach (Transform item in trsfObjs)
	        {
				item.gameObject.SetActiveRecursively(_b);
	        }
		}
		else
		{
			Debug.LogError("Les groupe d'objets medium ou high n'ont pas été attribué dans l'inspector");
		}
		
	}

    void ComputeFPS()
    {
        fFPS = fAccum / iFrames;
        // The next window again begins with a rest period before any sampling.
        fTimeleft = fUpdateInterval + fRestInterval;

        fAccum = 0.0f;
        iFrames = 0;
    }

    void Awake()
    {
        StateMethod = new FState(EnterIdle);
    }

	// Update is called once per frame
	void Update () 
    {
        StateMethod();
	}
	
	void EnterIdle()
    {
        StateMethod = new FState(Idle);
    }
	
	void Idle()
    {}
	
	void EnterBenchmark()
    {
        iQuality = 1;
        bMaxQualityReached = false;
        fTimeleft = fUpdateInterval + fRestInterval;

        StateMethod = new FState(Benchmark);
    }

    void Benchmark()
    {
        // Saving every frame keeps the level under test stored even if the run is cut short.
        PlayerPrefs.SetInt("iQuality", iQuality);

        fTimeleft -= Time.deltaTime;
		// Measure the fps
        if (fTimeleft < fUpdateInterval)
		{
			// Sums per-frame fps; ComputeFPS divides the sum by the frame count.
			fAccum += Time.timeScale / Time.deltaTime;
			++iFrames;
	 
			if (fTimeleft <= 0.0)
			{
                ComputeFPS();

                // Above 52 fps the level rises, unless it is already at the top, in which case the
                // run ends. Otherwise the level drops back by one, never below 1, and the run
                // ends.
                if (fFPS > 52)
                {
                    if (bMaxQualityReached)
                    {
                        EndBenchmark();
                    }
                    else
                    {
                        iQuality++;
                        IncreaseQuality(iQuality, true);
                    }
                }
                else
                {
                    bMaxQualityReached = true;

					if (iQuality == 1)
					{
						EndBenchmark();
						
					}
					else
					{
						iQuality--;
						EndBenchmark();
					}
                }
			}
		}
    }

	void EndBenchmark()
    {
		PlayerPrefs.SetInt("iQuality", iQuality);

        fctDelegate(true);
		
		// After a measured run the far plane ends at 135; in every case the fog follows 135.
		SetCullingDistance(135);
		
        // Removing the component stops Update, so the state machine does not run again.
        Destroy (gameObject.GetComponent<LANROREX_Benchmark>());
    }
}
