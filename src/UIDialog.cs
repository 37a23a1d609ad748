/*
 * Holds a dialog's OK and Cancel buttons and its note text.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/UI/Dialog")]
public class UIDialog : MonoBehaviour
{
	public UIButton btnOk;
	public UIButton btnCancel;
	public SpriteText note;
}
