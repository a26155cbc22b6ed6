/*
 * Runs the runner as a state machine: each unpaused frame, Update calls whatever method
 * StateMethod holds. Each Enter method sets the state, animations, camera mode and collider
 * height, swaps in its per-frame method and runs it at once. The spline follower moves ahead on
 * the track, and FollowSpline eases this transform toward it, while the height comes only from
 * fCurJumpHeight. Swipes switch lanes or start jumps and slides, and a jump or slide swipe made
 * mid-move is buffered and replayed when moves can chain. InitPlayer must run before ReInitPlayer
 * and StartGame, and a malus hit leads to a revive or a reported loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AI_Player : MonoBehaviour
{
    /// <summary>
    /// Layer numbers compared in OnTriggerEnter; a touched object's layer must equal one exactly
    /// for its case to run.
    /// </summary>
    private const int iLayerMalus = 15;
    private const int iLayerBonus = 17;
    private const int iLayerTutorialStep = 20;
    /// <summary>
    /// Signature shared by every state method; StateMethod holds the one Update invokes.
    /// </summary>
    private delegate void FState();
    #region Inspector references
    public Transform trsfBouleMesh;
    public Transform trsfBoulePelvis;
    public Transform trsfBouleNeck;
    private Animation aniBouleAnimation;
    public AI_SplineFollower scrptSplineFollower;
    /// <summary>
    /// Lerp fraction per second in FollowSpline; e.g. 10 at 60 fps closes about a sixth of the gap
    /// to the follower each frame.
    /// </summary>
    public float fFollowFactor;
    /// <summary>
    /// Peak height reached in Jump; FollowSpline writes it straight into position y rather than
    /// adding it to the track height.
    /// </summary>
    public float fJumpHeight;
    /// <summary>
    /// Only sets the jump_out clip speed as 0.7 * fJumpSpeed / 30, e.g. 30 gives 0.7.
    /// </summary>
    public float fJumpSpeed;
    public Vector3 vJumOffSetDst;
    public TWEAK_ParticlePlayer scrptParticlePlayer; // part System
    #endregion Inspector references

    /// <summary>
    /// Update invokes this without a null check, so ReInitPlayer or StartGame has to assign it
    /// first.
    /// </summary>
    private FState StateMethod;
    //Caches
    private Transform trsfCur;
    private Transform trsfSplineFollower;

    private float fPrevHorizontal;
    private LANROREX_InputManager scrptInputManager;
    private LANROREX_GameManager scrptGameManager;
    private LANROREX_VariableStore scrptVariablesStore;
    /// <summary>
    /// Lane the runner is on; Run compares it with the target lane to choose the turn clip, and the
    /// revive casts it to an int index into tiAvailablePath.
    /// </summary>
    private AdditionnalCollection.eSide currentSide;
    /// <summary>
    /// Standing capsule height read once in InitPlayer; a slide cuts the capsule to a third of it,
    /// and Run and Jump restore it.
    /// </summary>
    private float fColliderHeight;
    private CapsuleCollider capsuleCollider;
    /// <summary>
    /// Timer shared by all states: 0 to 1 progress in Intro, Jump, Fall and Land, and a countdown
    /// in SlideStay and JumpStay. Every Enter method resets it except EnterLand, so Land carries on
    /// from the value Fall ended on.
    /// </summary>
    private float fTimerTmpAnime;
    /// <summary>
    /// Absolute y applied by every FollowSpline call; zero means on the ground.
    /// </summary>
    private float fCurJumpHeight;
    private float fSpeed;
    private float fColliderHieght;
    /// <summary>
    /// Animation and jump-timer multiplier from SpeedChanged; while it is zero, the jump, fall and
    /// land timers do not advance.
    /// </summary>
    private float fRatioSpeed;
    private AI_Camera scrptCamera;
    /// <summary>
    /// Block left when SetCurBlock last moved on; a loss schedules its destruction.
    /// </summary>
    private AI_Block scrptPrevBlock;
    private AI_Block scrptCurBlock;
    /// <summary>
    /// Mesh offset from the body during the intro: set to -7 on z by PrepareMeshForIntro, then
    /// eased back to zero by Intro.
    /// </summary>
    private Vector3 vIntroMeshOffSet;
    private AdditionnalCollection.ePlayerState currentState;
    /// <summary>
    /// Height from the previous Land frame, so landing effects fire only on the frame the height
    /// first drops to 0.1 or below.
    /// </summary>
    private float fPrevJumpHeight;
    /// <summary>
    /// Obstacle kind saved in OnTriggerEnter so EnterLoose can choose the sound and clip.
    /// </summary>
    private AdditionnalCollection.eMalusType malusTouchedType;
    /// <summary>
    /// Ground-level point 4 units behind the hit position that Loose slides the body toward.
    /// </summary>
    private Vector3 vLoosePos;
    /// <summary>
    /// When set, GetInputGesture passes only authorizedDrivenGesture.
    /// </summary>
    private bool bDrivenMode;
    private AdditionnalCollection.eGesture authorizedDrivenGesture;
    /// <summary>
    /// Last jump or slide swipe made while one could not start; cleared by EnterJump, EnterSlide
    /// and ReInitPlayer.
    /// </summary>
    private AdditionnalCollection.eGesture recordedGesture;
    private TWEAK_Sound scrptTweakSound;
    /// <summary>
    /// Raised after every lane change, including the one made by a revive.
    /// </summary>
    public event AdditionnalCollection.EventHandler evtSwitchSpline;
    public event AdditionnalCollection.EventHandler evtContactNewBlock;

    // Use this for initialization
    void Start()
    { 
        // Registers the sounds by name on the mesh object; every PlaySound call below must use one
        // of these names.
        CreateSounds();       
    }

    #region Initialisation
    private void CreateSounds()
    {
        scrptTweakSound = GetComponentInChildren<TWEAK_Sound>();
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "Tap", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "Swipe", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "Crumple", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "Choc", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "boule_switch", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "boule_atterrissage", false);
        scrptTweakSound.CreateSoundInMap(trsfBouleMesh.gameObject, "boule_chute_desequilibre", false);
    }
    /// <summary>
    /// Initialize all properties
    /// </summary>
    public void InitPlayer()
    {
        // Fills the caches that every later method relies on, so it must run before ReInitPlayer
        // or any state.
        capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
        fColliderHeight = capsuleCollider.height;
        //Get variable store
        scrptVariablesStore = LANROREX_StaticFunctions.GetVariableStore();
        scrptInputManager = scrptVariablesStore.scrptInputManager;
        scrptGameManager = scrptVariablesStore.scrptGameManager;
        scrptCamera = scrptVariablesStore.scrptCamera;
        //Set Caches, and disconnect SPline before
        trsfCur = transform;
        trsfSplineFollower = scrptSplineFollower.transform;
        scrptSplineFollower.SetParent(this);
        // Detaching the follower lets it travel the track by itself; as a child, moving this
        // transform toward it would also move it.
        scrptSplineFollower.transform.parent = null;
        gameObject.collider.enabled = true;
        //set default speed
        fSpeed = scrptSplineFollower.fInitialSpeed;
        //Animation Initialisation
        aniBouleAnimation = trsfBouleMesh.animation;
    }

    /// <summary>
    /// Puts the runner standing in the middle lane on the spline named by _sPawnerName, snaps it
    /// onto the follower and leaves it in Idle until StartGame.
    /// </summary>
    public void ReInitPlayer(string _sPawnerName)
    {
        recordedGesture = AdditionnalCollection.eGesture.None;
        vIntroMeshOffSet = Vector3.zero;
        trsfBouleMesh.position = trsfCur.position + vIntroMeshOffSet;

        fCurJumpHeight = 0;

        // Zeroed here; FollowSpline recomputes the center every frame from the pelvis bone.
        capsuleCollider.center = new Vector3(0, 0, 0);
        capsuleCollider.height = fColliderHeight;
        currentSide = AdditionnalCollection.eSide.Middle;
        //Initialise Spline
        scrptSplineFollower.Init(_sPawnerName);
        trsfCur.position = trsfSplineFollower.position;
        trsfCur.rotation = trsfSplineFollower.rotation;

        // EnterIdle runs on the next unpaused Update.
        StateMethod = EnterIdle;//Switch state
    }

    public float GetTotalDistance()
    {
        return scrptSplineFollower.GetTotalDistance();
    }
    #endregion Initialisation

    #region Update
    void Update()
    {
        // No state runs and no gesture is read while timeScale is zero.
        if (Time.timeScale != 0)
        {
            StateMethod();
        }
    }

    public void SpeedChanged(float _fSpeed)
    {
        fSpeed = _fSpeed;
        // E.g. a speed of 19 gives a ratio of 1 and a run clip speed of 1.4; a speed of 38 gives 2
        // and 2.8.
        fRatioSpeed = fSpeed / 19f;//Value for adapt animation Speed - WARNING HARDSET
    }

    /// <summary>
    /// Returns 1 or -1. On a T block it depends on the lane: 1 on Left, -1 on any other. On other
    /// blocks it is 1 when the block is flipped. scrptCurBlock must already be set.
    /// </summary>
    public int GetRotateSide()
    {
        if (scrptCurBlock.GetBlockType() == AdditionnalCollection.eBlockType.T)
        {
            if (currentSide == AdditionnalCollection.eSide.Left)
                return 1;
            else
                return -1;
        }
        else
        {
            if (scrptCurBlock.GetIsFlipped())
                return 1;
            else
                return -1;
        }
    }

    public void PausePlayer(bool _bPause)
    {
        if (_bPause)
        {
            scrptSplineFollower.StopSpline();
        }
        else
        {
            scrptSplineFollower.StartSpline(true);
        }
    }
    #endregion Update

    #region Gesture
    public void SetDriven(bool _bIsDriven)
    {
        bDrivenMode = _bIsDriven;
    }

    public void SetAuthorizedGesture(AdditionnalCollection.eGesture _eAuthorizedGesture)
    {
        authorizedDrivenGesture = _eAuthorizedGesture;
    }

    /// <summary>
    /// In driven mode, any gesture but the authorized one becomes None. The first match clears the
    /// authorization, so later gestures are filtered out, and restarts the spline that PausePlayer
    /// stopped. While the authorized gesture is None, only None passes.
    /// </summary>
    public AdditionnalCollection.eGesture GetInputGesture()
    {
        AdditionnalCollection.eGesture eCurGesture = scrptInputManager.GetSlideGesture();
        if (bDrivenMode)
        {
            if (eCurGesture != authorizedDrivenGesture)
                eCurGesture = AdditionnalCollection.eGesture.None;
            else if (authorizedDrivenGesture != AdditionnalCollection.eGesture.None)
            {
                authorizedDrivenGesture = AdditionnalCollection.eGesture.None;
                PausePlayer(false);
            }
        }
        return eCurGesture;
    }
    #endregion Gesture

    #region CurFloor
    public AdditionnalCollection.eSide GetPlayerSplineSide()
    {
        return currentSide;
    }

    public AI_Block GetCurBlock()
    {
        return scrptCurBlock;
    }

    /// <summary>
    /// Keeps the old block so a loss can destroy it later; the event fires after both fields are
    /// updated.
    /// </summary>
    public void SetCurBlock(AI_Block _scrptBlock)
    {
        scrptPrevBlock = scrptCurBlock;
        scrptCurBlock = _scrptBlock;
        evtContactNewBlock(this);
    }
    #endregion CurFloor

    #region FollowSpline
    private void FollowSpline()
    {
        // Horizontal catch-up is eased, but y is replaced by the jump height, so the follower's
        // own height is ignored.
        Vector3 vTmpLerpPos = Vector3.Lerp(trsfCur.position, trsfSplineFollower.position, Time.deltaTime * fFollowFactor);
        vTmpLerpPos.y = fCurJumpHeight;
        trsfCur.position = vTmpLerpPos;
        trsfCur.rotation = trsfSplineFollower.rotation;

        // Moves the capsule center to the pelvis offset, raised by a quarter of the capsule
        // height, so the hitbox tracks the animated body. E.g. a height of 2 lifts it 0.5, and a
        // slide height of 0.66 lifts it about 0.17.
        Vector3 vTmpPos = trsfBoulePelvis.position - trsfCur.position;
        vTmpPos.y += capsuleCollider.height * 0.25f;
        capsuleCollider.center = vTmpPos;
    }

    public void PrepareMeshForIntro()
    {
        // Moves the mesh 7 units back along world z; Intro eases it back to the body.
        vIntroMeshOffSet.z = -7;
        trsfBouleMesh.position = trsfCur.position + vIntroMeshOffSet;
    }
    #endregion FollowSpline

    #region Commun_Method
    /// <summary>
    /// Lane change with sound but no turn clips, used outside Run; a null result from SwitchSpline
    /// leaves the lane and side unchanged.
    /// </summary>
    private void HandleSwitchSpline(AdditionnalCollection.eGesture _gesture)
    {
        BezierSplineComponent tmpBezier = scrptSplineFollower.SwitchSpline(_gesture);
        if (tmpBezier != null)
        {
            TWEAK_SplineType scrptType = tmpBezier.gameObject.GetComponent<TWEAK_SplineType>();
            currentSide = scrptType.SplineSide;
            evtSwitchSpline(this);
            scrptTweakSound.PlaySound("boule_switch", 0.35f);
        }
    }

    public float GetPlayerSpeed()
    {
        return fSpeed;
    }
    #endregion Commun_Method

    #region STATE
    public void StartGame()
    {
        // Starts the follower moving, then Intro plays the mesh catching up.
        scrptSplineFollower.StartSpline(true);
        StateMethod = EnterIntro;
    }

    private void EnterIdle()
    {
        currentState = AdditionnalCollection.ePlayerState.Idle;
        StateMethod = Idle;
    }

    private void Idle()
    {
        //Empty because player start the game
    }

    private void EnterIntro()
    {
        // Re-enables the collider, which OnTriggerEnter or StopPlayerForRestart may have turned
        // off.
        collider.enabled = true;
        currentState = AdditionnalCollection.ePlayerState.Intro;

        scrptCamera.SwitchMode(eCameraMode.Run);
        aniBouleAnimation.CrossFade("run");
        aniBouleAnimation["run"].speed = 1.4f * fRatioSpeed;

        fTimerTmpAnime = 0;
        StateMethod = Intro;
        // Running the new state now applies its first frame in this same Update instead of losing
        // a frame; every Enter method repeats this.
        StateMethod();//call now
    }

    private void Intro()
    {
        // The timer grows by half of deltaTime, so the mesh takes about two seconds to go from -7
        // to 0. The clamp at 1 lets the Lerp reach 0, which makes the Approximately test succeed.
        vIntroMeshOffSet.z = Mathfx.Lerp(-7f, 0f, fTimerTmpAnime);
        trsfBouleMesh.position = trsfCur.position + vIntroMeshOffSet;
        fTimerTmpAnime += Time.deltaTime * 0.5f;
        fTimerTmpAnime = Mathf.Clamp(fTimerTmpAnime, 0, 1);


        if (Mathf.Approximately(vIntroMeshOffSet.z, 0))
        {
            StateMethod = EnterRun;
        }

        FollowSpline();
    }

    private void EnterRun()
    {
        currentState = AdditionnalCollection.ePlayerState.Run;
        scrptCamera.SwitchMode(eCameraMode.Run);
        capsuleCollider.height = fColliderHeight;

        aniBouleAnimation.CrossFade("run");
        aniBouleAnimation["run"].speed = 1.4f * fRatioSpeed;

        // Turn clips get their speed here because Run plays them without setting it.
        aniBouleAnimation["turn_left"].speed = 1.1f * fRatioSpeed;
        aniBouleAnimation["turn_right"].speed = 1.1f * fRatioSpeed;

        StateMethod = Run;
        StateMethod();//Call now
    }

    private void Run()
    {
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            BezierSplineComponent tmpBezier = scrptSplineFollower.SwitchSpline(eCurGesture);
            if (tmpBezier != null)
            {

                TWEAK_SplineType scrptType = tmpBezier.gameObject.GetComponent<TWEAK_SplineType>();

                // Compared before currentSide is updated: a target lane with a lower SplineSide
                // value plays turn_left, anything else plays turn_right.
                if (currentSide > scrptType.SplineSide)
                {
                    aniBouleAnimation["turn_left"].time = 0;
                    aniBouleAnimation.CrossFade("turn_left", 0.1f);
                }
                else
                {
                    aniBouleAnimation["turn_right"].time = 0;
                    aniBouleAnimation.CrossFade("turn_right", 0.1f);
                }
                scrptTweakSound.PlaySound("boule_switch", 0.35f);
                // Queues run so the runner goes back to running after the turn clip.
                aniBouleAnimation.CrossFadeQueued("run", 0.1f);
                currentSide = scrptType.SplineSide;

             

                evtSwitchSpline(this);

            }
        }

        // A fresh jump or slide swipe takes priority; the buffered one is tried only when the
        // fresh gesture starts neither.
        if (!CheckJumpOrSlide(eCurGesture))
        {
            CheckJumpOrSlide(recordedGesture);
        }

        // Restores the run clip when it is still flagged as playing but has lost all blend weight,
        // and reapplies the current speed ratio.
        if (aniBouleAnimation["run"].weight == 0 && aniBouleAnimation.IsPlaying("run"))
        {
            aniBouleAnimation["run"].speed = 1.4f * fRatioSpeed;
            aniBouleAnimation.CrossFade("run");
        }
        FollowSpline();
    }

    private void EnterSlide()
    {
        // The buffered gesture is cleared so the swipe that started this slide is not replayed.
        recordedGesture = AdditionnalCollection.eGesture.None;
        currentState = AdditionnalCollection.ePlayerState.Slide;
        scrptCamera.SwitchMode(eCameraMode.Slide);
        aniBouleAnimation.CrossFade("slide_enter", 0.1f);
        aniBouleAnimation.PlayQueued("slide_loop");
        scrptTweakSound.PlaySound("Swipe", 0.6f);
        // E.g. a standing height of 2 becomes 0.66; EnterRun and EnterJump restore it.
        capsuleCollider.height = fColliderHeight * 0.33f;

        StateMethod = Slide;
        StateMethod();//Call now
    }

    private void Slide()
    {
        // Leaves Slide once slide_enter has handed over to the queued slide_loop.
        if (aniBouleAnimation.IsPlaying("slide_loop"))
        {
            StateMethod = EnterSlideStay;
        }

        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            // Jump or slide swipes are only buffered here; lane swipes act at once.
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }

        FollowSpline();
    }

    private void EnterSlideStay()
    {
        // The timer starts at 0, so the first SlideStay frame already meets the <= 0 test.
        fTimerTmpAnime = 0;
        StateMethod = SlideStay;
        StateMethod();//Call now
    }

    private void SlideStay()
    {
        fTimerTmpAnime -= Time.deltaTime;
        if (fTimerTmpAnime <= 0)
        {
            StateMethod = EnterSlideOut;
        }
        //Move
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
            // Set after EnterSlideOut in the same frame, so an upward swipe overrides it and jumps
            // straight out of the slide.
            if (eCurGesture == AdditionnalCollection.eGesture.Up ||
                eCurGesture == AdditionnalCollection.eGesture.UpLeft ||
                eCurGesture == AdditionnalCollection.eGesture.UpRight)
            {
                StateMethod = EnterJump;
            }
        }

        FollowSpline();
    }

    private void EnterSlideOut()
    {
        aniBouleAnimation["slide_out"].speed = 1.5f;
        aniBouleAnimation.Play("slide_out");

        StateMethod = SlideOut;
        StateMethod();//Call now
    }

    private void SlideOut()
    {
        //Move
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }


        // Past half of slide_out the runner is back in Run; between 0.2 and 0.5, a new or buffered
        // jump or slide swipe starts the next move early.
        if (aniBouleAnimation["slide_out"].normalizedTime > 0.5f)
        {
            StateMethod = EnterRun;
        }
        else
        {
            if (aniBouleAnimation["slide_out"].normalizedTime > 0.2f && !CheckJumpOrSlide(eCurGesture))
                CheckJumpOrSlide(recordedGesture);
        }

        FollowSpline();
    }

    private void EnterJump()
    {
        recordedGesture = AdditionnalCollection.eGesture.None;
        currentState = AdditionnalCollection.ePlayerState.Jump;
        // Restores full height in case the jump starts from a shrunken slide capsule.
        capsuleCollider.height = fColliderHeight;
        scrptCamera.SwitchMode(eCameraMode.Jump);

        aniBouleAnimation["jump_enter"].speed = 1.0f * fRatioSpeed;
        aniBouleAnimation.CrossFade("jump_enter", 0.1f);
        aniBouleAnimation.PlayQueued("jump_loop");

        fTimerTmpAnime = 0;
        scrptTweakSound.PlaySound("Crumple", 0.6f);

        StateMethod = Jump;
        StateMethod();//Call now
    }

    private void Jump()
    {
        // At a ratio of 1 the timer gains 3 per second, so the climb to fJumpHeight takes about a
        // third of a second.
        fTimerTmpAnime += Time.smoothDeltaTime * 3 * fRatioSpeed;
        fTimerTmpAnime = Mathf.Clamp(fTimerTmpAnime, 0, 1);
        fCurJumpHeight = Mathfx.Sinerp(0, fJumpHeight, fTimerTmpAnime);

        // Starts jump_out once, within 0.1 of the peak, so it is already blending when the descent
        // starts.
        if (fJumpHeight - fCurJumpHeight < 0.1f && !aniBouleAnimation.IsPlaying("jump_out"))
        {
            aniBouleAnimation["jump_out"].speed = 0.7f * fJumpSpeed / 30f;
            aniBouleAnimation.CrossFade("jump_out", 0.2f);
        }
        if (Mathf.Approximately(fCurJumpHeight, fJumpHeight))
        {
            StateMethod = EnterJumpStay;
        }
        //Jump Move
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }

        FollowSpline();
    }

    private void EnterJumpStay()
    {
        // Leaves a hang of 0.05 seconds at the peak before falling.
        fTimerTmpAnime = 0.05f;

        StateMethod = JumpStay;
        StateMethod();//Call now
    }

    private void JumpStay()
    {
        fTimerTmpAnime -= Time.deltaTime;
        if (fTimerTmpAnime <= 0)
        {
            StateMethod = EnterFall;
        }
        //Jump Move
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }

        FollowSpline();
    }

    private void EnterFall()
    {
        fTimerTmpAnime = 0;
        StateMethod = Fall;
        StateMethod();//Call now
    }

    private void Fall()
    {
        // Same timer rate as Jump. Below a height of 1, Land takes over and continues this curve
        // without resetting the timer.
        fTimerTmpAnime += Time.smoothDeltaTime * 3 * fRatioSpeed;
        fTimerTmpAnime = Mathf.Clamp(fTimerTmpAnime, 0, 1);
        fCurJumpHeight = Mathfx.Coserp(fJumpHeight, 0, fTimerTmpAnime);

        if (fCurJumpHeight < 1)
        {
            StateMethod = EnterLand;
        }
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }
        FollowSpline();
    }

    private void EnterLand()
    {
        // Queues run behind the jump_out clip.
        aniBouleAnimation.CrossFadeQueued("run");
        StateMethod = Land;
        StateMethod();//Call now
    }

    private void Land()
    {
        AdditionnalCollection.eGesture eCurGesture = GetInputGesture();
        if (eCurGesture != AdditionnalCollection.eGesture.None)
        {
            RecordGesture(eCurGesture);
            HandleSwitchSpline(eCurGesture);
        }

        fTimerTmpAnime += Time.smoothDeltaTime * 3 * fRatioSpeed;
        fTimerTmpAnime = Mathf.Clamp(fTimerTmpAnime, 0, 1);
        fCurJumpHeight = Mathfx.Coserp(fJumpHeight, 0, fTimerTmpAnime);

        // Fires the landing sound and particle once, on the frame the height crosses 0.1.
        if (fCurJumpHeight <= 0.1f && fPrevJumpHeight > 0.1f)
        {
            scrptTweakSound.PlaySound("boule_atterrissage", 0.35f);
            scrptParticlePlayer.CreateParticleByIndex(5);
        }
        // Near the ground, a new or buffered jump or slide swipe chains directly into the next
        // move.
        if (fCurJumpHeight <= 0.1f)
        {
            if (!CheckJumpOrSlide(eCurGesture))
                CheckJumpOrSlide(recordedGesture);
        }

        // Run resumes only when the height is exactly zero, unless a chained move has already
        // replaced the state.
        if (fCurJumpHeight == 0)
        {
            StateMethod = EnterRun;
        }
        fPrevJumpHeight = fCurJumpHeight;
        FollowSpline();
    }

    /// <summary>
    /// currentState is set only by the Enter methods for Idle, Intro, Run, Slide and Jump, so the
    /// stay, fall and land phases count as Jump or Slide here.
    /// </summary>
    private void EnterLoose()
    {


        // Hole and Slide obstacles share sound and clips; Stop uses a different sound, particles
        // and clips. In states other than Run, Jump and Slide, no collision clip plays.
        switch (malusTouchedType)
        {
            case AdditionnalCollection.eMalusType.Hole:
                scrptTweakSound.PlaySound("boule_chute_desequilibre");
                switch (currentState)
                {
                    case AdditionnalCollection.ePlayerState.Run:
                        aniBouleAnimation.CrossFade("collision_jump_run_hole");
                        break;
                    case AdditionnalCollection.ePlayerState.Jump:
                        aniBouleAnimation.CrossFade("collision_jump_run_hole");
                        break;
                    case AdditionnalCollection.ePlayerState.Slide:
                        aniBouleAnimation.CrossFade("collision_slide_hole");
                        break;
                }
                break;
            case AdditionnalCollection.eMalusType.Slide:
                scrptTweakSound.PlaySound("boule_chute_desequilibre");
                switch (currentState)
                {
                    case AdditionnalCollection.ePlayerState.Run:
                        aniBouleAnimation.CrossFade("collision_jump_run_hole");
                        break;
                    case AdditionnalCollection.ePlayerState.Jump:
                        aniBouleAnimation.CrossFade("collision_jump_run_hole");
                        break;
                    case AdditionnalCollection.ePlayerState.Slide:
                        aniBouleAnimation.CrossFade("collision_slide_hole");
                        break;
                }
                break;
            case AdditionnalCollection.eMalusType.Stop:
                scrptTweakSound.PlaySound("Choc");
                scrptParticlePlayer.CreateParticleByIndex(3);
                scrptParticlePlayer.CreateParticleByIndex(4);
                switch (currentState)
                {
                    case AdditionnalCollection.ePlayerState.Run:
                        aniBouleAnimation.CrossFade("collision_jump_run");
                        break;
                    case AdditionnalCollection.ePlayerState.Jump:
                        aniBouleAnimation.CrossFade("collision_jump_run");
                        break;
                    case AdditionnalCollection.ePlayerState.Slide:
                        aniBouleAnimation.CrossFade("collision_slide");
                        break;
                }
                break;
        }

        if (scrptPrevBlock != null)
        {
            // Destroyed after 3 seconds, once the collision clip has played.
            scrptPrevBlock.DelayedDestroyBlock(3f);//Time of the animation
        }

        // A revive is possible only when an object tagged AI_BoostLifeGiver exists. The boost is
        // used up at once, while the revive itself waits two seconds.
        GameObject tmpGameObject = GameObject.FindGameObjectWithTag("AI_BoostLifeGiver");

        if (tmpGameObject != null)
        {
            scrptGameManager.PlayerEnterLooseAnimation();
            AI_BoostLifeGiver scrptBoost = tmpGameObject.GetComponent<AI_BoostLifeGiver>();
            StartCoroutine(DelayedPlayerNewLife());
            scrptBoost.BoostUsed();
        }
        else
        {
            scrptGameManager.PlayerEnterLooseAnimation();
            StartCoroutine(DelayedPlayerLoose());
        }

        StateMethod = Loose;
        StateMethod();//Call now
    }

    private void Loose()
    {
        // Slides the body toward the point behind the hit each frame; the follower stays stopped
        // until a revive.
        trsfCur.position = Vector3.Lerp(trsfCur.position, vLoosePos, Time.smoothDeltaTime * 10);
    }

    private IEnumerator DelayedPlayerLoose()
    {
        yield return new WaitForSeconds(2.0f);
        // Reports the loss after two seconds, so the collision clip is seen first.
        scrptGameManager.PlayerLoose();
    }

    /// <summary>
    /// Chooses a lane in this order: the current lane if its tiAvailablePath entry is 1, then
    /// Middle, then the lowest open index, which sets Left if it equals Left and Right otherwise.
    /// It then restarts the follower on that lane's spline and clears obstacles on this block and
    /// the next ones.
    /// </summary>
    private IEnumerator DelayedPlayerNewLife()
    {
        yield return new WaitForSeconds(2.0f);
        LANROREX_StaticFunctions.GetVariableStore().scrptGlobalSound.PlaySound("ItemBonus_pensement");
        int iAvaliablePath = 0;

        if (scrptCurBlock.tiAvailablePath[(int)currentSide] == 1)
        {
            iAvaliablePath = (int)currentSide;
        }
        else if (scrptCurBlock.tiAvailablePath[(int)AdditionnalCollection.eSide.Middle] == 1)
        {
            iAvaliablePath = (int)AdditionnalCollection.eSide.Middle;
            currentSide = AdditionnalCollection.eSide.Middle;
        }
        else
        {
            while (scrptCurBlock.tiAvailablePath[iAvaliablePath] == 0)
                iAvaliablePath++;
            if (iAvaliablePath == (int)AdditionnalCollection.eSide.Left)
            {
                currentSide = AdditionnalCollection.eSide.Left;
            }
            else
            {
                currentSide = AdditionnalCollection.eSide.Right;
            }
        }

        BezierSplineComponent spline = scrptCurBlock.GetSplineByIndice(iAvaliablePath);
        scrptSplineFollower.SetSpline(spline);
        scrptSplineFollower.StartSpline(false);

        fCurJumpHeight = 0;
        //Then launch even

        evtSwitchSpline(this);
        // Turns the collider back on 0.5 seconds later, so hits are ignored for a moment after the
        // revive.
        Invoke("EnableColliders", 0.5f);
        TWEAK_ElementPlacer scrptTmpPlacer = scrptCurBlock.GetScrptElementPlacer();
        if (scrptTmpPlacer != null)
        {
            // Removes the obstacles around the revive point and fills holes in the current and
            // next blocks, so the runner restarts on open track.
            scrptTmpPlacer.DestroyOnlyMalus();
        }

        //Destroy next malus of possible
        foreach (AI_Block tmpScrptBlock in scrptCurBlock.lNextBlocks)
        {
            scrptTmpPlacer = tmpScrptBlock.GetScrptElementPlacer();
            if (scrptTmpPlacer != null)
            {
                scrptTmpPlacer.DestroyOnlyMalus();
                tmpScrptBlock.FillHoles();
            }
        }
        scrptGameManager.PlayerEnterPlay();
        scrptCurBlock.FillHoles();
        // Run resumes on the next unpaused Update.
        StateMethod = EnterRun;
    }

    public void EnableColliders()
    {
        collider.enabled = true;
    }
    #endregion STATE

    #region Class_Accessor
    public AdditionnalCollection.ePlayerState GetPlayerState()
    {
        return currentState;
    }

    public Transform GetSplineTransform()
    {
        return scrptSplineFollower.transform;
    }
    #endregion Class_Accessor

    #region Gesture
    /// <summary>
    /// Only jump and slide directions are buffered; a later one overwrites an earlier one, and lane
    /// swipes are ignored.
    /// </summary>
    private void RecordGesture(AdditionnalCollection.eGesture _gesture)
    {
        if (_gesture != AdditionnalCollection.eGesture.None)
        {
            if (_gesture == AdditionnalCollection.eGesture.Up ||
                _gesture == AdditionnalCollection.eGesture.UpLeft ||
                _gesture == AdditionnalCollection.eGesture.UpRight ||
                _gesture == AdditionnalCollection.eGesture.Down ||
                _gesture == AdditionnalCollection.eGesture.DownLeft ||
                _gesture == AdditionnalCollection.eGesture.DownRight)
            {
                recordedGesture = _gesture;
            }
        }
    }

    /// <summary>
    /// Returns true and schedules EnterJump for any upward gesture or EnterSlide for any downward
    /// one. The switch takes effect on the next Update, and the rest of the calling state still
    /// runs this frame.
    /// </summary>
    private bool CheckJumpOrSlide(AdditionnalCollection.eGesture _gesture)
    {
        if (_gesture != AdditionnalCollection.eGesture.None)
        {
            if (_gesture == AdditionnalCollection.eGesture.Up ||
                                _gesture == AdditionnalCollection.eGesture.UpLeft ||
                                _gesture == AdditionnalCollection.eGesture.UpRight)
            {
                StateMethod = EnterJump;
                return true;
            }
            else if (_gesture == AdditionnalCollection.eGesture.Down ||
                     _gesture == AdditionnalCollection.eGesture.DownLeft ||
                     _gesture == AdditionnalCollection.eGesture.DownRight)
            {
                StateMethod = EnterSlide;
                return true;
            }
            return false;
        }
        return false;
    }
    #endregion Gesture

    #region Collider_Method
    void OnTriggerEnter(Collider other)
    {
        GameObject tmpObject = other.gameObject;
        int iObjectLayer = tmpObject.layer;

        switch (iObjectLayer)
        {
            case iLayerMalus:
                AI_Malus scrptMalus = tmpObject.GetComponent<AI_Malus>();
                // Falls back to the script behind the TWEAK_ColliderSender; the cast requires that
                // script to be an AI_Malus.
                if (scrptMalus == null)//Not AI_Malus => need to reach TWeak Malus collider sender
                    scrptMalus = (AI_Malus)(tmpObject.GetComponent<TWEAK_ColliderSender>().GetAttachedScript());

                malusTouchedType = scrptMalus.malusType;
                scrptMalus.StopMalus();

                // Stops forward motion at once and sets the fall-back point from the facing at
                // impact.
                scrptSplineFollower.StopSpline();

                vLoosePos = trsfCur.position - trsfCur.forward * 4;
                vLoosePos.y = 0;

                // Disabled so no further trigger can run before EnterLoose; a revive or restart
                // turns it back on.
                collider.enabled = false;

                // EnterLoose runs next frame, so it still sees the state from before the hit.
                StateMethod = EnterLoose;
                break;
            case iLayerBonus:
                AI_Bonus scrptBonus = tmpObject.GetComponent<AI_Bonus>();
                scrptGameManager.AddBonus(scrptBonus);
                // Passes the neck bone to the bonus along with reporting it to the game manager.
                scrptBonus.BonusTaken(trsfBouleNeck);
                break;
        }
    }
    #endregion Collider_Method

     public void StopPlayerForRestart()
    {
        aniBouleAnimation.Stop();
        // Cancels any pending loss or revive coroutine so neither fires after the restart.
        StopAllCoroutines();
        collider.enabled = false;
        scrptSplineFollower.StopSpline();
        StateMethod = Idle;
    }
}
