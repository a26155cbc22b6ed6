/*
 * At Start, creates one sound per name in tsSoundName on this object through
 * scrptSound.CreateSoundInMap, looping per tbLoop; for entries flagged in tb3DSound it also sets
 * the source's max distance and doppler level. The other arrays need an entry for every name.
 */
using UnityEngine;

public class TWEAK_SimpleSoundCreator : AI_DisablableScript
{
    public string[] tsSoundName;
    public bool[] tbLoop;
    public bool[] tb3DSound;
    public float[] tf3DMaxDistance;
    public float[] tf3DDoplerEffect;
    public TWEAK_Sound scrptSound;

    void Start()
    {
        AudioSource source;
        int iCount = 0;
        foreach (string sSoundName in tsSoundName)
        {
            source = scrptSound.CreateSoundInMap(gameObject, sSoundName, tbLoop[iCount]);
            if(tb3DSound[iCount])
            {
                source.maxDistance = tf3DMaxDistance[iCount];
                source.dopplerLevel = tf3DDoplerEffect[iCount];
            }
            iCount++;
        }
    }
}
