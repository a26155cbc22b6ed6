/*
 * Scene element that only keeps a Transform reference through pnjParent.
 */
using UnityEngine;


public class AI_Pnj : AI_GameElement {

    private Transform trsfParent;
    public Transform pnjParent
    {
        get { return trsfParent; }
        set { trsfParent = value; }
    }
  
}
