/*
 * Pins the object's world height to 0.01 while keeping x and z.
 */
using UnityEngine;

public class TWEAK_KeepOnFloor : MonoBehaviour
{

    private Transform trsfCur;
    private Vector3 vPos;

    void Start()
    {
        trsfCur = transform;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so height changes made during Update are overridden each
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        vPos = trsfCur.position;
        vPos.y = .01f;
        trsfCur.position = vPos;
    }
}
