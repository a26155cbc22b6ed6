/*
 * A slow-motion boost that uses the same delegate-driven cycle of use, recovery and idle as the
 * magnet boost. EnterUse sets Time.timeScale to fFactor, passes the same factor to the
 * LANROREX_Sound script and plays a sound that ignores time scale. Recovery and DestroyBoost set
 * both scales back to 1, so the game does not stay slowed after the effect ends.
 */
using UnityEngine;


public class AI_BoostSlowMotion : AI_CreatedBoost {

    public float fDuration;
    public float fRecupTime;
    public float fFactor;


    private float fCpt;
    private LANROREX_Sound scrptLanrorexSound;
    private TWEAK_Sound scrptGlobaleSound;
    delegate void FState();
    FState StateMethod;

    public void PauseBoost()
    {
        if (bIsReady)
        {
            StateMethod = EnterUse;

        }

    }

    void Awake()
    {
        //set References
        scrptLanrorexSound = LANROREX_StaticFunctions.GetVariableStore().scrptSound;
        scrptGlobaleSound = LANROREX_StaticFunctions.GetVariableStore().scrptGlobalSound;
        bIsReady = true;

    }

    protected override void Start()
    {
        base.Start();
        //do init here because of pool managing object never destroyed
        StateMethod = EnterUse;
        UpdateBoostUsed();

    }


    public override void DestroyBoost()
    {

        // Both the engine and the sound script get scale 1, so neither stays slowed after the
        // boost is gone.
        Time.timeScale = 1;
        scrptLanrorexSound.TimeScaleChange(1);

        Destroy(gameObject);



    } 

    void EnterRecup()
    {
        Time.timeScale = 1;
        scrptLanrorexSound.TimeScaleChange(1);

        fCpt = 0;
        StateMethod = Recup;

    }

    void Recup()
    {
        fCpt += Time.deltaTime;
        if (fCpt >= fRecupTime)
        {
            StateMethod = EnterIdle;
        }
        scrptBoostIcone.UpdateSpriteFiller(Mathf.Clamp(fCpt / fRecupTime, 0, 1));
    }

    void EnterIdle()
    {
        bIsReady = true;
        StateMethod = Idle;
    }

    void Idle()
    {

    }

    void EnterUse()
    {
        Time.timeScale = fFactor;
        scrptLanrorexSound.TimeScaleChange(fFactor);
        scrptGlobaleSound.PlaySoundTimeScaleIndependant("ItemBonus_ralenti");
        fCpt = 0;
        bIsReady = false;
        StateMethod = Use;

    }

    void Use()
    {
        if (scrptGameManager.state == AdditionnalCollection.eGameState.Play)
        {
            // The scale is forced back to fFactor on every Play frame, which overrides any other
            // change made during use.
            Time.timeScale = fFactor;
            // Time.deltaTime is scaled, so with fFactor 0.5 an fDuration of 5 lasts about 10 real
            // seconds.
            fCpt += Time.deltaTime;
            scrptBoostIcone.UpdateSpriteFiller(Mathf.Clamp(1 - (fCpt / fDuration), 0, 1));

            if (fCpt >= fDuration)
            {
                StateMethod = EnterRecup;

            }
        }
    }

    void Update()
    {
        StateMethod();
    }


}
