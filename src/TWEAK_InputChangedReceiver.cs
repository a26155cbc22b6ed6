/*
 * Forwards an input-changed event to EventReceiver as the message named sFunctionName, dropping
 * the passed object.
 */
using UnityEngine;

public class TWEAK_InputChangedReceiver : MonoBehaviour
{
    public GameObject EventReceiver;
    public string sFunctionName;

    public void OnInputChanged (object _sObject)
    {
        EventReceiver.SendMessage(sFunctionName);
    }
}
