/*
 * Shows one level preview texture at a time on this object's UITexture and toggles the left and
 * right arrow buttons to match. On first enable InitTextures loads one texture per available level
 * from Resources for the current screen type; NextLevel and PrevLevel then move the index within
 * bounds and SetLevel applies it.
 */
using UnityEngine;

public class TWEAK_LevelSelectionTextureSwitcher : MonoBehaviour 
{
    public GameObject goButtonLeft;
    public GameObject goButtonRight;
    private UITexture scrptUITexture;
    
    private int iNbAvailableLevel;
    private LANROREX_VariableStore scrptVariableStore;

    private Texture2D[] txtLevelTextures;

    private int iCurTexture;


    /// <summary>
    /// Loads textures named level1 to levelN, where N is iNbAvailableLevel from the variable store,
    /// and resets the index to the first level.
    /// </summary>
    private void InitTextures()
    {
        scrptUITexture = gameObject.GetComponent<UITexture>();

        scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();

        iNbAvailableLevel = scrptVariableStore.iNbAvailableLevel;
        txtLevelTextures = new Texture2D[iNbAvailableLevel];

        int iScreenType = LANROREX_StaticFunctions.ComputeScreenType();
        // An unmatched screen type keeps this empty, giving paths like "TexturesHud//level1".
        string sScreenType = string.Empty;

        switch(iScreenType)
        {
            case (int)LANROREX_Constants.eScreenType.SCREEN_SD: sScreenType = "SD"; break;
            case (int)LANROREX_Constants.eScreenType.SCREEN_HD: sScreenType = "HD"; break;
            case (int)LANROREX_Constants.eScreenType.SCREEN_UD: sScreenType = "UD"; break;
        }

        for (int i = 0; i < iNbAvailableLevel; ++i)
        {
            // The name is 1-based, e.g. index 0 on an HD screen loads "TexturesHud/HD/level1"; a
            // missing resource leaves a null slot because of the as-cast.
            txtLevelTextures[i] = Resources.Load("TexturesHud/" + sScreenType + "/level" + (i + 1), typeof(Texture2D)) as Texture2D;
        }

        iCurTexture = 0;
    }

    private void OnEnable()
    {
        // A null UITexture marks the textures as not yet loaded, so the load happens once and
        // later enables reopen on the last shown level.
        if (scrptUITexture == null)
        {
            InitTextures();
        }
        SetLevel(iCurTexture);
    }

    /// <summary>
    /// With 3 levels, index 0 hides left and shows right, index 1 shows both, index 2 shows left
    /// and hides right; with a single level both are hidden.
    /// </summary>
    private void SetLevel(int _iTexture)
    {
        iCurTexture = _iTexture;
        scrptUITexture.mainTexture = txtLevelTextures[_iTexture];

        if (iCurTexture == 0)
        {
            NGUITools.SetActive(goButtonLeft, false);
            if (txtLevelTextures.Length == 1)
            {
                NGUITools.SetActive(goButtonRight, false);
            }
            else
            {
                NGUITools.SetActive(goButtonRight, true);
            }
        }
        else
        {
            if (!goButtonLeft.active)
            {
                NGUITools.SetActive(goButtonLeft, true);
            }

            if (iCurTexture == iNbAvailableLevel - 1)
            {
                NGUITools.SetActive(goButtonRight, false);
            }
            else if (!goButtonRight.active)
            {
                NGUITools.SetActive(goButtonRight, true);
            }
        }
    }

    public void NextLevel()
    {
        // The upper bound matches SetLevel's right-button rule, so the index never passes the last
        // loaded texture.
        if (iCurTexture < iNbAvailableLevel - 1)
        {
            iCurTexture++;
            SetLevel(iCurTexture);
        }
    }    

    public void PrevLevel()
    {
        if (iCurTexture > 0)
        {
            iCurTexture--;
            SetLevel(iCurTexture);
        }
    }
}
