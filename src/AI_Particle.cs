/*
 * A pooled particle effect. Awake registers its sound, and activation plays it at fSoundVolume.
 * Each OnEnable restarts the particles and, after fLifeTime, unparents the object and sends it
 * back through ActivateObject(false).
 */
using UnityEngine;
using System.Collections;

public class AI_Particle : AI_GameElement
{

    public float fLifeTime;
    public ParticleSystem parSystem;

    public TWEAK_Sound scrptSound;
    public string sParticleSoundName;
    public float fSoundVolume;

    protected override void Awake()
    {
        base.Awake();
        //add sound
        if (scrptSound != null)
        {
            scrptSound.CreateSoundInMap(gameObject, sParticleSoundName, false);
        }

    }

    protected override void GameElementActivated(bool _bActive)
    {
        base.GameElementActivated(_bActive);

        if(_bActive)
        {
            if (scrptSound != null)
            {
                scrptSound.PlaySound(sParticleSoundName, fSoundVolume);
            }

        }
    }
    public void OnEnable()
    {

        parSystem.Play(true);
        StartCoroutine(DelayedDisable());
    }

    IEnumerator DelayedDisable()
    {
        yield return new WaitForSeconds(fLifeTime);
        if (transform.parent != null)
        {
            // The object is unparented before it goes back to the pool.
            transform.parent = null;
        }

        ActivateObject(false);

    }

    /// <summary>
    /// The empty override keeps this script enabled when the move-away path disables scripts, so
    /// its lifetime coroutine keeps running.
    /// </summary>
    public override void ScriptEnable(bool _b)
    {
        //nothing to do it has to be always actif
	}
}
