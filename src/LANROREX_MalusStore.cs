/*
 * Builds, at start-up, a table of random malus sets for each difficulty and hands one of them out
 * on request. Start runs ComputeMalusArray once. It sorts the inspector list tMalus into three
 * pools by cell size 1, 2 and 3, with cell height 0 to 2. For each difficulty it splits
 * iNbMalusPerDifficulty between the pools by that difficulty's three fractions. It then fills
 * iNbCombinationPerDifficulty arrays with random picks. GetMalusListByDifficulty reads from that
 * table, so it needs Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LANROREX_MalusStore : MonoBehaviour
{
    #region #### DECLARATIONS ####
    #region :: Arrays ::
    
    #region # MALUS ARRAY #
    /// <summary>
    /// Filled by ComputeMalusArray with iNbCombinationPerDifficulty entries per difficulty, in
    /// difficulty order. Difficulty i takes indices i*iNbCombinationPerDifficulty up to
    /// (i+1)*iNbCombinationPerDifficulty-1.
    /// </summary>
    public AdditionnalCollection.MalusStoreArray[] tMalusList;
    #endregion
      
    #region # MALUS ARRAY #
    public AI_Malus[] tMalus;
    /// <summary>
    /// Each entry's element[0], element[1] and element[2] are the shares of size 1, 2 and 3 malus
    /// for that difficulty.
    /// </summary>
    public AdditionnalCollection.DifficultyStore[] fDifficulty;
    #endregion
    #endregion

    #region :: Datas ::

    #region # Floats and integers #
    public int iNbMalusPerDifficulty;
    public int iNbCombinationPerDifficulty;
    #endregion



    #endregion
    #endregion

    #region #### METHODS ####
    #region :: Start ::
    // Use this for initialization
    void Start()
    {
        ComputeMalusArray();
    }
    #endregion

    #region # ComputeMalusArray ::
    private void ComputeMalusArray()
    {
        // One slot for every combination of every difficulty; iStoreArrayCpt walks them in order.
        tMalusList = new AdditionnalCollection.MalusStoreArray[iNbCombinationPerDifficulty * fDifficulty.Length];

        List<AI_Malus> lMalusSized1 = GetMalusByWidthAndHeight(1, 1, 0, 2);
        List<AI_Malus> lMalusSized2 = GetMalusByWidthAndHeight(2, 2, 0, 2);
        List<AI_Malus> lMalusSized3 = GetMalusByWidthAndHeight(3, 3, 0, 2);

        int iCountMalusSized1 = lMalusSized1.Count;
        int iCountMalusSized2 = lMalusSized2.Count;
        int iCountMalusSized3 = lMalusSized3.Count;

        int iNbSized1, iNbSized2, iNbSized3;
        int iNbDiff = fDifficulty.Length;
        int iStoreArrayCpt = 0;

        for (int i = 0; i < iNbDiff; i++)
        {
            // Example with 10 malus and shares 0.45, 0.33, 0.22: the floors give 4, 3 and 2, which
            // leaves 1 over, so size 1 gets 5.
            iNbSized1 = Mathf.FloorToInt(fDifficulty[i].element[0] * iNbMalusPerDifficulty);
            iNbSized2 = Mathf.FloorToInt(fDifficulty[i].element[1] * iNbMalusPerDifficulty);
            iNbSized3 = Mathf.FloorToInt(fDifficulty[i].element[2] * iNbMalusPerDifficulty);
            // Whatever the flooring drops is added to size 1, so the three counts add up to
            // iNbMalusPerDifficulty and fill the array.
            iNbSized1 += iNbMalusPerDifficulty - iNbSized1 - iNbSized2 - iNbSized3;
            for (int j = 0; j < iNbCombinationPerDifficulty; j++)
            {
                tMalusList[iStoreArrayCpt] = new AdditionnalCollection.MalusStoreArray();

                tMalusList[iStoreArrayCpt].iDifficulty = i;
                tMalusList[iStoreArrayCpt].malus = new AI_Malus[iNbMalusPerDifficulty];
                int iCpt = 0;

                // Picks are made with replacement, so the same malus can appear more than once in
                // one array; entries are stored in size order 1, 2, 3.
                for (int jj = 0; jj < iNbSized1; jj++)
                {
                    tMalusList[iStoreArrayCpt].malus[iCpt] = lMalusSized1[UnityEngine.Random.Range(0, iCountMalusSized1)];
                    iCpt++;
                }
                for (int jj = 0; jj < iNbSized2; jj++)
                {
                    tMalusList[iStoreArrayCpt].malus[iCpt] = lMalusSized2[UnityEngine.Random.Range(0, iCountMalusSized2)];
                    iCpt++;
                }
                for (int jj = 0; jj < iNbSized3; jj++)
                {
                    tMalusList[iStoreArrayCpt].malus[iCpt] = lMalusSized3[UnityEngine.Random.Range(0, iCountMalusSized3)];
                    iCpt++;
                }
                iStoreArrayCpt++;
            }
        }
    }
    #endregion

    #region # GetMalusListByDifficulty ::
    public AI_Malus[] GetMalusListByDifficulty(int _iDifficulty)
    {
        // Random.Range with ints excludes its maximum, so this subtracts 1 to
        // iNbCombinationPerDifficulty. That lands inside the difficulty's block: with difficulty 1
        // and 4 combinations, 8 minus 1..4 gives index 4..7.
        int iIndex = ((_iDifficulty+1) * iNbCombinationPerDifficulty) - UnityEngine.Random.Range(1, iNbCombinationPerDifficulty+1);
        return tMalusList[iIndex].malus;
    }
    #endregion

    #region # GetMalusByWidthAndHeight ::
    /// <summary>
    /// Returns, in tMalus order, every malus whose cell size and cell height both lie within the
    /// inclusive bounds given.
    /// </summary>
    private List<AI_Malus> GetMalusByWidthAndHeight(int _iCellSizeMin, int _iCellSizeMax, int _iCellHeightMin, int _iCellHeightMax)
    {
        List<AI_Malus> lMalus = new List<AI_Malus>();
        foreach (AI_Malus malus in tMalus)
        {
            if (malus.iCellSize >= _iCellSizeMin && malus.iCellSize <= _iCellSizeMax && malus.iCellHeight >= _iCellHeightMin && malus.iCellHeight <= _iCellHeightMax)
            {
                lMalus.Add(malus);
            }
        }

        return lMalus;
    }
    #endregion
    #endregion
}
