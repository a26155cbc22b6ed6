using UnityEngine;

public class TWEAK_BoostButton : MonoBehaviour
{
	public UIButtonMessage	btnMessage;			// set it by editor :)
	public UILabel 			lblText;			// set it by editor :)
	public UILabel 			lblPrice;			// set it by editor :)
	public UISprite			spriteIcone;
	[HideInInspector]
	public AI_Boost 		scrptBoost;			// set it in the generation of a lvl (look at AI_BoostGiver)
	public GameObject		goCheckBox;
	
	public void Start()
	{
		lblPrice.text = scrptBoost.iPrice.ToString("n0");
		//set the text
		lblText.text = Language.Get(scrptBoost.sTitle);
		//set the icone boost
		spriteIcone.spriteName = scrptBoost.sSpriteName; //when you set a spriteName, the sprite is preloaded in cache
		//set the scale of the icone boost
		spriteIcone.transform.localScale = new Vector3(spriteIcone.sprite.inner.width,spriteIcone.sprite.inner.height, 1);
	}
	
	public void Bought()
	{
		NGUITools.SetActive(goCheckBox,true);
		spriteIcone.spriteName = scrptBoost.sSpriteBoughtName; //when you set a spriteName, the sprite is preloaded in cache
	}
	
	public void NotBought()
	{
		NGUITools.SetActive(goCheckBox,false);
		spriteIcone.spriteName = scrptBoost.sSpriteName;
	}
}
