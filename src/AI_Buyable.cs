/*
 * A serializable record of a purchasable item's id, price and title.
 */
using UnityEngine;

[System.Serializable]
public class AI_Buyable
{
    public string sId;
    public int iPrice;
    public string sTitle;
}
