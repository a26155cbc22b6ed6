using UnityEngine;
using System.Collections.Generic;

public class GUI_Cursor : GUI_Base {

	public Transform trsfCursor;

	private Transform trsfBtnToFollow;

	private float fCursorZ;

	// Input
	private LANROREX_InputManager scrptInput;

	// Gui
	private GUI_Base scrptCurrentGui;
	private int	iCurBtnIndice;
	private List<GameObject> lgoBtns;
	private UIButtonScale scrptPrevButtonScale;

	// Inputs
	private float fPrevFire1;
	private float fFire1;
	private Vector3 vPrevBtnPosition;
	private float fPrevGesture;
	private float fGesture;
	private float fPrevTrigger1;
	private float fPrevTrigger2;
	private bool bHud;
	private string sJoystickName;

	void Start()
	{
		scrptInput = LANROREX_StaticFunctions.GetVariableStore().scrptInputManager;
		fCursorZ = trsfCursor.position.z;
	}

	protected override void GuiShown()
	{
	}

	/*
	 * Init cursor coordinates
	 * 
	 * Get Buttons and put them in a list.
	 * Look if there is any buttons active.
	 * Sort them by Y coordinates (X in the HUD).
	 * Find the starting button and put the cursor on it.
	 */
	private void InitCursorPlacement()
	{
		// On récupère la liste des boutons
		UIButtonMessage[] aAllBtns = scrptCurrentGui.gameObject.GetComponentsInChildren<UIButtonMessage>();

		// Instancie la liste des boutons
		lgoBtns = new List<GameObject>();
		for(int i = 0; i < aAllBtns.Length; i++)
		{
			// Look if the game object is Active
			if(aAllBtns[i].gameObject.active)
			{
				// Look if the game object has a Collider Component
				Collider colBtn = aAllBtns[i].GetComponent<UnityEngine.Collider>();
				
				// Look if the collider is not null and enabled
				if(colBtn && colBtn.enabled)
				{
					lgoBtns.Add(aAllBtns[i].gameObject);
				}
			}
		}

		// S'il y a des boutons actifs
		if(lgoBtns.Count > 0)
		{
			NGUITools.SetActive(trsfCursor.gameObject, true);

			if(!bHud)
			{
				SortBtnByY();
			}
			else
			{
				SortBtnByX();
			}

			CursorEnterOverButton();
		}
		else
		{
			NGUITools.SetActive(trsfCursor.gameObject, false);
		}
	}

	/*
	 * Fonction de tri croissant basé sur le calcul de la position X des boutons, puis on prend le premier bouton
	 * Référence : http://msdn.microsoft.com/en-us/library/bb549151(v=vs.110).aspx
	 */
	private void SortBtnByX()
	{
		if(lgoBtns.Count >= 2)
		{
			lgoBtns.Sort(delegate(GameObject t1, GameObject t2)
			             {
				return t1.transform.position.x.CompareTo(t2.transform.position.x);
			});
		}

		iCurBtnIndice = 0;
		trsfBtnToFollow = lgoBtns[iCurBtnIndice].transform;
	}

	/*
	 * Fonction de tri croissant basé sur le calcul de la position Y des boutons, puis on prend le bouton du milieu
	 * Référence : http://msdn.microsoft.com/en-us/library/bb549151(v=vs.110).aspx
	 */
	private void SortBtnByY()
	{
		if(lgoBtns.Count >= 2)
		{
			lgoBtns.Sort(delegate(GameObject t1, GameObject t2)
			             {
				return t1.transform.position.y.CompareTo(t2.transform.position.y);
			});
		}

		iCurBtnIndice = Mathf.FloorToInt(lgoBtns.Count / 2);

		trsfBtnToFollow = lgoBtns[iCurBtnIndice].transform;
	}

	/* 
	 * Maths the position of the cursor
	 */
	private void MathPosition()
	{
		if(trsfBtnToFollow != null)
		{
			Vector3 vNewBtnPosition = trsfBtnToFollow.position;
			if(vPrevBtnPosition != vNewBtnPosition)
			{
				vPrevBtnPosition = vNewBtnPosition;

				Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(trsfBtnToFollow);

				Vector3 vPosCursor = vNewBtnPosition;
				vPosCursor.z = fCursorZ;

				vPosCursor.x = bounds.center.x - bounds.extents.x;

				trsfCursor.position = vPosCursor;
			}
		}
	}

	public Rect BoundsToScreenRect(Bounds bounds)
	{
		// y is inverted because coordinate system differs between unity & gui 
		// a Bound's y-max corresponds to a Rect's y-min
		Vector3 vTopLeft = curCam.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
		Vector3 vBottomRight = curCam.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
		return new Rect(vTopLeft.x, Screen.height - vTopLeft.y, vBottomRight.x - vTopLeft.x, vTopLeft.y - vBottomRight.y);
	}

	/****************************
	 * 
	 * CurButton
	 * 
	 * *************************/

	private void CursorEnterOverButton()
	{
		UIButtonScale scrptCurButtonScale = trsfBtnToFollow.GetComponent<UIButtonScale>();
		
		if(scrptPrevButtonScale != null && scrptCurButtonScale != scrptPrevButtonScale)
		{
			scrptPrevButtonScale.OnHover(false);
		}
		
		if(scrptCurButtonScale != null)
		{
			scrptPrevButtonScale = scrptCurButtonScale;

			scrptPrevButtonScale.OnHover(true);
		}
	}

	/**********************************
	 * 
	 * 		Inputs
	 * 
	 * *******************************/

	/*
	 * Detect if the button is pressed and if fire is use, start the button message 
	 */
	private void DetectClick()
	{
		if(trsfBtnToFollow != null && fFire1 == 1
		   && trsfBtnToFollow.GetComponent<UnityEngine.Collider>().enabled)
		{
			trsfBtnToFollow.GetComponent<UIButtonMessage>().Send();
		}
	}

	private void UpdateInputs()
	{
		if(lgoBtns.Count > 0)
		{
			// Trigger 1
			if(fPrevTrigger1 == 0 && Input.GetAxisRaw("Trigger1") > 0 && lgoBtns.Count > 0 && lgoBtns[0] != null)
			{
				lgoBtns[0].transform.GetComponent<UIButtonMessage>().Send();
			}
			
			fPrevTrigger1 = Input.GetAxisRaw("Trigger1");
			
			// Trigger 2
			if(fPrevTrigger2 == 0 && Input.GetAxisRaw("Trigger2") > 0 && lgoBtns.Count > 0)
			{
				if(lgoBtns.Count == 1 && lgoBtns[0] != null)
				{
					lgoBtns[0].transform.GetComponent<UIButtonMessage>().Send();
				}
				else if(lgoBtns.Count > 1 && lgoBtns[1] != null)
				{
					lgoBtns[1].transform.GetComponent<UIButtonMessage>().Send();
				}
			}
			
			fPrevTrigger2 = Input.GetAxisRaw("Trigger2");

			if(fPrevFire1 != 1)
			{
				fFire1 = Input.GetAxisRaw("Fire1");
				fPrevFire1 = fFire1;
			}
			else
			{
				fFire1 = 0;
				fPrevFire1 = Input.GetAxisRaw("Fire1");
			}

			if(lgoBtns.Count > 1)
			{
				// Gesture on Left Joystick
				if(fPrevGesture == 0 || Mathf.Sign(fPrevGesture) != Mathf.Sign(Input.GetAxisRaw(sJoystickName)))
				{
					fGesture = Input.GetAxisRaw(sJoystickName);
					fPrevGesture = fGesture;
				}
				else
				{
					fGesture = 0;
					fPrevGesture = Input.GetAxisRaw(sJoystickName);
				}
			}
			else
			{
				fGesture = 0;
			}
		}
	}

	/*
	 * If right input, switch button
	 */
	private void SwitchButton()
	{
		if(lgoBtns.Count > 0)
		{
			if(fGesture > 0)
			{
				iCurBtnIndice++;

				if(iCurBtnIndice > lgoBtns.Count - 1)
				{
					iCurBtnIndice = 0;
				}
				
				trsfBtnToFollow = lgoBtns[iCurBtnIndice].transform;
				CursorEnterOverButton();
			}
			else if(fGesture < 0)
			{
				iCurBtnIndice--;

				if(iCurBtnIndice < 0)
				{
					iCurBtnIndice = lgoBtns.Count - 1;
				}

				trsfBtnToFollow = lgoBtns[iCurBtnIndice].transform;
				CursorEnterOverButton();
			}
		}
	}

	void Update()
	{
		if(scrptCurrentGui != LANROREX_StaticFunctions.scrptCurrentGui)
		{
			scrptCurrentGui = LANROREX_StaticFunctions.scrptCurrentGui;

			if(scrptCurrentGui is GUI_HUD)
			{
				bHud = true;
				sJoystickName = "Horizontal2";
			}
			else
			{
				bHud = false;
				sJoystickName = "Vertical";
			}

			if(scrptCurrentGui != null)
			{
				InitCursorPlacement();
			}
		}

		if(scrptCurrentGui != null)
		{
			UpdateInputs();
			SwitchButton();
			MathPosition();
			DetectClick();
		}
	}
}
