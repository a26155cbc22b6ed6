/*
 * On Awake, instantiates the data manager, network manager, store kit and share manager prefabs,
 * each only when no GameObject carrying its tag is found, so a copy is made only where none with
 * that tag exists.
 */
using UnityEngine;

public class TWEAK_LANROREXCreator : MonoBehaviour
{
    public GameObject goNetworkManager;
    public GameObject goDataManager;
    public GameObject goStoreKit;
    public GameObject goShareManager;

    void Awake()
    {
        if (GameObject.FindGameObjectWithTag("DataManager") == null)
        {
            Instantiate(goDataManager);
        }

        if (GameObject.FindGameObjectWithTag("NetworkManager") == null)
        {
            Instantiate(goNetworkManager);
        }

        if (GameObject.FindGameObjectWithTag("LANROREX_StoreKit") == null)
        {
            Instantiate(goStoreKit);
        }

        if (GameObject.FindGameObjectWithTag("LANROREX_ShareManager") == null)
        {
            Instantiate(goShareManager);
        }
    }
}
