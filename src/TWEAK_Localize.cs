/*
 * On Awake, replaces the UILabel's text with Language.Get of that text, used as key.
 */
using UnityEngine;


public class TWEAK_Localize : MonoBehaviour 
{
    void Awake()
    {
        UILabel scrptLabel = gameObject.GetComponent<UILabel>();
        scrptLabel.text = Language.Get(scrptLabel.text);
    }
}
