/*
 * Keeps, for each prefab in tObjects, a list of ready game elements and a list of those in use. A
 * type index ties the two lists to the prefab. CreatePool runs 0.7 seconds after Awake and
 * instantiates tiNbObjectInPool[i] copies of each prefab, so the pool can't be used before then.
 * GetObject moves the first ready element to the in-use list, topping the ready list up with new
 * copies when it is empty. FreeObject moves an element back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class LANROREX_PoolManager : MonoBehaviour {

    #region #### TYPES ####
    #region # eObjectInPool:: 
    /// <summary>
    /// The cast to int gives the row index, so BLOCKI and BLOCK must match rows 0 and 1 of
    /// tObjects.
    /// </summary>
    public enum eObjectInPool
    {
        BLOCKI,
        BLOCK
    }
    #endregion
    #endregion

    #region #### DECLARATIONS ####
    #region :: Arrays ::
    public AI_GameElement[] tObjects;
    /// <summary>
    /// Parallel to tObjects: the starting number of copies for each prefab.
    /// </summary>
    public int[] tiNbObjectInPool;

    private List<List<AI_GameElement>> lAllListsAvailableObjects;
    private List<List<AI_GameElement>> lAllListsUnAvailableObjects;

    /// <summary>
    /// Maps each prefab name to its type index for GetObject(string).
    /// </summary>
    private Hashtable hshTagId;

    private int iCpt;
    #endregion

    #region :: Datas ::

    #region # Floats and integers #
    #endregion
    #endregion
    #endregion

    #region #### METHODS ####
    #region :: Awake ::
    private void Awake()
    {
        // Delays pool creation; any GetObject or FreeObject call before it runs would find the
        // lists unset.
        Invoke("CreatePool", 0.7f);
    }
    #endregion

    #region # GetNbObjectToPool ::
    public int GetNbObjectToPool()
    {
        return tObjects.Length;
    }
    #endregion

    #region # CreatePool ::
    public void CreatePool()
    {
        hshTagId = new Hashtable();

        lAllListsAvailableObjects = new List<List<AI_GameElement>>();
        lAllListsUnAvailableObjects = new List<List<AI_GameElement>>();
        int iNbRow = tObjects.Length;

        List<AI_GameElement> lListTmpAvailable = null;
        List<AI_GameElement> lListTmpUnAvailable = null;

        for (int i = 0; i < iNbRow; i++)
        {
            lListTmpAvailable = new List<AI_GameElement>();
            lListTmpUnAvailable = new List<AI_GameElement>();
            FillArrayList(lListTmpAvailable, lListTmpUnAvailable, tiNbObjectInPool[i], tObjects[i], i);
        }
    }
    #endregion

    #region # FillArrayList ::
    private void FillArrayList(List<AI_GameElement> _lListToFill, List<AI_GameElement> _lListUnvailable, int _iNbObj, AI_GameElement _goObjToInstantiate, int _iType)
    {
        // The lists are registered before filling because FillAvailableList reads the in-use list
        // of this type to number the copies.
        lAllListsAvailableObjects.Add(_lListToFill);
        lAllListsUnAvailableObjects.Add(_lListUnvailable);

        FillAvailableList(_lListToFill, _iNbObj, _goObjToInstantiate, _iType, false);
    }
    private void FillAvailableList(List<AI_GameElement> _lListToFill,  int _iNbObj, AI_GameElement _goObjToInstantiate, int _iType, bool bReFill)
    {
        AI_GameElement goTmp = null;

        //si on remplit la liste pour la premiere fois on ajoute le tag
        if (!bReFill)
        {
            // Refills skip this step, since adding the same name again would throw.
            hshTagId.Add(_goObjToInstantiate.name, _iType);
        }

        for (int j = 0; j < _iNbObj; j++)
        {
            goTmp = Instantiate(_goObjToInstantiate) as AI_GameElement;
            _lListToFill.Add(goTmp);
            // The suffix counts ready plus in-use copies. A first fill of 3 from "Block" gives
            // Block_1 to Block_3, and a later refill with 3 in use continues from there.
            goTmp.name = _goObjToInstantiate.name + "_" + (_lListToFill.Count + lAllListsUnAvailableObjects[_iType].Count);
            goTmp.type = _iType;
            goTmp.spawnedByPoolManager = true;
            goTmp.ActivateObjectByPoolDuringInit(false);
        }
    }

    #endregion

    #region # GetObject ::
    private AI_GameElement GetObject(List<AI_GameElement> _ListAvailable, List<AI_GameElement> _ListUnAvailable)
    {
        AI_GameElement goTmp = _ListAvailable[0];
        _ListAvailable.Remove(goTmp);
        _ListUnAvailable.Add(goTmp);

        return goTmp;
    }
    //overload pour enum
    public AI_GameElement GetObject(eObjectInPool _eType)
    {
        int i = (int)_eType;

        if (lAllListsAvailableObjects[i].Count == 0)
        {
            // A refill adds a quarter of the starting count, at least 1: 10 gives 2, and 3 gives
            // 0, which is raised to 1.
            FillAvailableList(lAllListsAvailableObjects[i], Mathf.Clamp(tiNbObjectInPool[i]/4, 1, tiNbObjectInPool[i]), tObjects[i], i, true);
        }

        AI_GameElement goTmp = lAllListsAvailableObjects[i][0];
        lAllListsAvailableObjects[i].Remove(goTmp);
        lAllListsUnAvailableObjects[i].Add(goTmp);

        return goTmp;
    }
    //overload pour int
    public AI_GameElement GetObject(int _iType)
    {
        if (lAllListsAvailableObjects[_iType].Count == 0)
        {
            FillAvailableList(lAllListsAvailableObjects[_iType], Mathf.Clamp(tiNbObjectInPool[_iType]/4, 1, tiNbObjectInPool[_iType]), tObjects[_iType], _iType, true);
        }

        AI_GameElement goTmp = lAllListsAvailableObjects[_iType][0];
        lAllListsAvailableObjects[_iType].Remove(goTmp);
        lAllListsUnAvailableObjects[_iType].Add(goTmp);

        return goTmp;
    }
    public AI_GameElement GetObject(string sType)
    {
        // An unknown name gives null here, and the cast then throws.
        int i = (int)hshTagId[sType];

        if (lAllListsAvailableObjects[i].Count == 0)
        {
            // This overload always refills one copy at a time.
            FillAvailableList(lAllListsAvailableObjects[i], 1, tObjects[i], i, true);
        }

        AI_GameElement goTmp = lAllListsAvailableObjects[i][0];
        lAllListsAvailableObjects[i].Remove(goTmp);
        lAllListsUnAvailableObjects[i].Add(goTmp);

        return goTmp;
    }
    #endregion

    #region # FreeObject ::
    public void FreeObject(AI_GameElement _goObj)
    {
        // Remove returns false for an element not in use, so freeing it twice does not add it to
        // the ready list twice.
        bool bIsRemoved = lAllListsUnAvailableObjects[_goObj.type].Remove(_goObj);
        if (bIsRemoved)
        {
            lAllListsAvailableObjects[_goObj.type].Add(_goObj);
        }
    }
    #endregion
    #endregion
}
