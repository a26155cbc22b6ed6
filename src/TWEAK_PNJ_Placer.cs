/*
 * Spawns pooled PNJs at random spawn points. EnablePnjPlacer waits a quarter second, then
 * CreatePNJs draws, without repeats, a spawn point and a type for each PNJ and activates them with
 * growing delays. DisablePnjPlacer cancels a pending spawn and deactivates every created PNJ the
 * same staggered way.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_PNJ_Placer : MonoBehaviour
{
    public Transform[] ttrsfPnjPos;
    public AI_Pnj[] tscrptGameElement;
    public AI_Pnj[] tCreatedPnj;
    
    private System.Collections.Generic.List<int> liRandTable;
    private System.Collections.Generic.List<int> liRandTable2;

    private void CreatePNJs()
    {
        int iQuality = PlayerPrefs.GetInt("iQuality", 0);
        // Quality 0 or 1 gives none; quality 4 gives 3 plus 1 = 4; quality 7 or more gives 6 plus
        // 3 = 9. There must be at least that many spawn points and element types.
        int iNbPnj = Mathf.Clamp(iQuality - 1, 0, 6);

        iNbPnj += Mathf.FloorToInt(iNbPnj / 2);

        tCreatedPnj = new AI_Pnj[iNbPnj];

        Transform trsfPosPnj;
        LANROREX_PoolManager scrptPoolManager = LANROREX_StaticFunctions.GetVariableStore().scrptPoolManager;
        AI_Pnj scrptGameElement;

        int iRandPnj;
        int iRandPos;

        int iNbGameElement = tscrptGameElement.Length;

        FillRandomList(ttrsfPnjPos.Length);
        FillRandomList2(iNbGameElement);

        float fTotalTime = .1f;

        for (int i = 0; i < iNbPnj; ++i)
        {
            // Drawing an index from the remaining list and removing it keeps every spawn point,
            // and on the next lines every type, used at most once.
            iRandPos = liRandTable[Random.Range(0, liRandTable.Count)];
            liRandTable.Remove(iRandPos);

            trsfPosPnj = ttrsfPnjPos[iRandPos];

            iRandPnj = liRandTable2[Random.Range(0, liRandTable2.Count)];
            liRandTable2.Remove(iRandPnj);
            // The pool is asked by the name of the chosen prefab entry.
            scrptGameElement = (AI_Pnj)scrptPoolManager.GetObject(tscrptGameElement[iRandPnj].name);

            scrptGameElement.transform.position = trsfPosPnj.position;
            scrptGameElement.transform.rotation = trsfPosPnj.rotation;
            scrptGameElement.pnjParent = trsfPosPnj;
            scrptGameElement.ActivateObject(true, fTotalTime);
            // Each PNJ activates three frames' worth of delta time after the previous one,
            // starting at 0.1 s.
            fTotalTime += Time.deltaTime * 3f;

            tCreatedPnj[i] = scrptGameElement;
        }
    }

    private void FillRandomList(int _iSize)
    {
        liRandTable = new System.Collections.Generic.List<int>();
        for (int i = 0; i < _iSize; ++i)
        {
            liRandTable.Add(i);
        }
    }

    private void FillRandomList2(int _iSize)
    {
        liRandTable2 = new System.Collections.Generic.List<int>();
        for (int i = 0; i < _iSize; ++i)
        {
            liRandTable2.Add(i);
        }
    }

    public void EnablePnjPlacer()
    {
        StartCoroutine(DelayedRestPos());
    }

    public void DisablePnjPlacer()
    {
        StopAllCoroutines();

        float fTotalTime = .1f;

        if (tCreatedPnj != null)
        {
            foreach (AI_GameElement scrptGameElement in tCreatedPnj)
            {
                scrptGameElement.ActivateObject(false, fTotalTime);
                fTotalTime += Time.deltaTime * 2f;
            }
            // Clearing the array stops a second call from deactivating the same PNJs again.
            tCreatedPnj = null;
        }
    }

    IEnumerator DelayedRestPos()
    {
        yield return new WaitForSeconds(.25f);
        CreatePNJs();
    }
}
