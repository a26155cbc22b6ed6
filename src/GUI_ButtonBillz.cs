/*
 * Holds a pack's product identifier, which the billz screen fills and reads on click.
 */
using UnityEngine;

public class GUI_ButtonBillz : MonoBehaviour
{
	public string sBillzPackName;

	public UILabel lblPackBillzName;

	public UILabel lblPackBillzAmount;
}
