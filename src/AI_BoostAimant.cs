/*
 * A magnet boost that attaches itself to the player and runs a small timed cycle each frame
 * through the StateMethod delegate. EnterUse enables the trigger collider and starts the loop
 * sound, then Use counts fDuration down only while the game is in Play state. EnterRecup and Recup
 * refill the icon over fRecupTime, and EnterIdle marks the boost ready again. While the collider
 * is on, every object entering it gets a TWEAK_TranslateToObject aimed at the player's
 * trsfBouleNeck.
 */
using UnityEngine;


public class AI_BoostAimant : AI_CreatedBoost
{

    public float fDuration;
    public float fRecupTime;


    private float fCpt;
    private delegate void FState();
    FState StateMethod;
    
    private AI_Player scrptPlayer;
    private Transform trsfCur;

    private TWEAK_Sound scrptGlobaleSound;

	public AI_BoostAimant()
	{
	}

	/// <summary>
	/// Restarts the cycle only when bIsReady is true; during use or recovery the call does nothing.
	/// </summary>
	public void PauseBoost()
	{
		if (bIsReady)
		{
			StateMethod = EnterUse;
		}
	
	}
	
	void Awake()
	{
	
		trsfCur = transform;
		
		//set References
		scrptPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptPlayer;
        scrptGlobaleSound = LANROREX_StaticFunctions.GetVariableStore().scrptGlobalSound;
        // The boost copies the player's pose and is then parented to it, so the trigger volume
        // moves with the player.
        trsfCur.position = scrptPlayer.transform.position;
        trsfCur.rotation = scrptPlayer.transform.rotation;
        trsfCur.parent = scrptPlayer.transform;

		bIsReady = true;
		
	}
	
	protected override void Start()
	{
		base.Start();
		//do init here because of pool managing object never destroyed
		StateMethod = EnterUse;
		// The base class reports the use to the game manager only the first time.
		UpdateBoostUsed();

	}
	
    public override void DestroyBoost()
	{
		
		// Puts the time scale back to normal before the object is removed.
		Time.timeScale = 1;
		

		Destroy(gameObject);
		
	  
	    
	} 

    
	void EnterRecup()
	{
		Time.timeScale = 1;
		
		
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
		
		// The icon refills from 0 to 1; with fRecupTime 4 and fCpt 1 the filler is 0.25, and Clamp
		// caps any overshoot on the last frame.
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
        scrptGlobaleSound.PlaySound("ItemBonus_aimant-1");
		collider.enabled = true;
		fCpt = 0;
		bIsReady = false;
		StateMethod = Use;

	}
	
	void Use()
	{
		// The timer and icon freeze while the game is not in Play.
		if (scrptGameManager.state == AdditionnalCollection.eGameState.Play)
		{
			
			fCpt += Time.deltaTime;
			
			// The filler empties from 1 to 0; with fDuration 10 and fCpt 2.5 it shows 0.75.
			scrptBoostIcone.UpdateSpriteFiller(Mathf.Clamp(1 - (fCpt / fDuration), 0, 1));

			if (fCpt >= fDuration)
			{
                scrptGlobaleSound.StopSound("ItemBonus_aimant-1");
                scrptGlobaleSound.PlaySound("ItemBonus_aimant_fin");
				StateMethod = EnterRecup;
				
				// Turning the collider off stops new objects from being attracted during recovery.
				collider.enabled = false;
	
			}
		}
	}
	
	void Update()
	{
		StateMethod();
	}
	
	void OnTriggerEnter(Collider other)
	{
		TWEAK_TranslateToObject scrptTranslate = other.gameObject.AddComponent<TWEAK_TranslateToObject>();
		scrptTranslate.trsfTarget = scrptPlayer.trsfBouleNeck;
		scrptTranslate.fSpeed = 1;

	}
	
	
}
