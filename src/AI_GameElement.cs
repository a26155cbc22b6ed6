/*
 * The base class for pooled scene objects. Awake caches the transform, the pool manager and every
 * AI_DisablableScript in the hierarchy. On deactivation, an object spawned by the pool is handed
 * back to the pool manager and is then either made inactive or, with bDontDeactivateByPoolManager
 * set, moved to vAwayVector with its scripts disabled; any other object is destroyed. Activation
 * reverses whichever path applies, and subclasses react through GameElementActivated.
 */
using UnityEngine;
using System.Collections;

public class AI_GameElement : AI_DisablableScript
{

    protected LANROREX_VariableStore scrptVariableStore;
    protected LANROREX_PoolManager scrptPoolManager;
    private int iType;
    private bool bSpawnedByPoolManager = false;
    public bool bDontDeactivateByPoolManager = false;
    private Vector3 vAwayVector;
    private AI_DisablableScript[] tscrptToDeactivate;
    protected Transform trsfCur;
   



    protected virtual void Awake()
    {
        trsfCur = transform;
        scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
        scrptPoolManager = scrptVariableStore.scrptPoolManager;
        if (tscrptToDeactivate == null)
        {
            // The list includes this component, since AI_GameElement derives from
            // AI_DisablableScript. Unity's default call skips inactive objects.
            tscrptToDeactivate = gameObject.GetComponentsInChildren<AI_DisablableScript>();
        }
    }


    protected virtual void CallBeforeDestroy()
    {
        if (bSpawnedByPoolManager)
        {
            // The object goes back to the pool before it is deactivated or moved away.
            scrptPoolManager.FreeObject(this);
            if (!bDontDeactivateByPoolManager)
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                MovedAwayForDeactivation();
            }
        }
        else
        {
            Destroy(gameObject);
        }

    }
    /// <summary>
    /// _bActivate is not read: the object is always deactivated, or moved away in the stay-active
    /// mode.
    /// </summary>
    public void ActivateObjectByPoolDuringInit(bool _bActivate)
    {
        if (!bDontDeactivateByPoolManager)
        {
            gameObject.SetActiveRecursively(false);
        }
        else
        {
            MovedAwayForDeactivation();
        }
    }
    protected virtual void GameElementActivated(bool _bActive)
    {

    }
    public void ActivateObject(bool _bActivate)
    {
        if (_bActivate)
        {
            if (!bDontDeactivateByPoolManager)
            {
                gameObject.SetActiveRecursively(_bActivate);
            }
            else
            {
                MovedBackFromDeactivation();
            }
            GameElementActivated(_bActivate);
        }
        else
        {

            // Destroy takes effect at the end of the frame, so GameElementActivated(false) still
            // runs on a destroyed object.
            CallBeforeDestroy();
            GameElementActivated(false);
        }
    }

    public void ActivateObject(bool _bActivate, float _fDelay)
    {
        StartCoroutine(DelayedActivateObject(_bActivate, _fDelay));
    }

    IEnumerator DelayedActivateObject(bool _bActivate, float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        ActivateObject(_bActivate);
    }
    protected virtual void MovedBackFromDeactivation()
    {
        ActivateScript(true);
    }
    protected virtual void MovedAwayForDeactivation()
    {
        // Before Awake, trsfCur is null, and then the object is neither moved nor are its scripts
        // disabled.
        if (trsfCur != null)
        {
            trsfCur.position = vAwayVector;
            ActivateScript(false);
        }
    }
    private void ActivateScript(bool _bActivate)
    {
        // Scripts are switched only in the stay-active mode; otherwise making the GameObject
        // inactive already stops them.
        if (bDontDeactivateByPoolManager)
        {
            if (tscrptToDeactivate == null)
            {
                tscrptToDeactivate = gameObject.GetComponentsInChildren<AI_DisablableScript>();
            }
            for (int i = 0; i < tscrptToDeactivate.Length; i++)
            {
                tscrptToDeactivate[i].ScriptEnable(_bActivate);
            }
        }
    }
    public bool spawnedByPoolManager
    {
        get { return bSpawnedByPoolManager; }
        set { bSpawnedByPoolManager = value; }

    }
    public int type
    {
        get { return iType; }
        set
        {
            iType = value;
            // The away z comes from integer division of the type by 5: types 0 to 4 use z 1000,
            // and type 7 uses 1060. The camera's PreLoading steps along z at x 970 and y 1000 near
            // these positions.
            vAwayVector = new Vector3(1000, 1000, Mathf.FloorToInt(iType / 5) * 60 + 1000);

        }
    }
}
