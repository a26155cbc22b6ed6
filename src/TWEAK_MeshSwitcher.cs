/*
 * Gives the MeshFilter a random mesh from tMeshes when ScriptEnable(true) is called and, unless
 * bIsNotDeativatedByPool is set, every time the component is enabled.
 */
using UnityEngine;

public class TWEAK_MeshSwitcher : AI_DisablableScript
{
    public bool bIsNotDeativatedByPool;
    public Mesh[] tMeshes;
    public MeshFilter mfMeshFilter;

    public override void ScriptEnable(bool _bActive)
    {
        if (_bActive)
        {
            // The integer Random.Range excludes its maximum, so the index stays in [0, Length);
            // tMeshes needs at least one entry.
            int iRand = Random.Range(0, tMeshes.Length);
            if (mfMeshFilter.sharedMesh != tMeshes[iRand])
            {
                mfMeshFilter.mesh = tMeshes[iRand];
            }
        }
    }

    void OnEnable()
    {
        if (!bIsNotDeativatedByPool)
        {
            int iRand = Random.Range(0, tMeshes.Length);
            if (mfMeshFilter.sharedMesh != tMeshes[iRand])
            {
                mfMeshFilter.mesh = tMeshes[iRand];
            }
        }
    }
}
