/*
 * Turns off input on every child sprite control, and later gives each control back the enabled
 * state it had before.
 */
using UnityEngine;

using System.Collections.Generic;

[AddComponentMenu("Module/UI/InputLock")]
public class UIInputLock : MonoBehaviour 
{
	private AutoSpriteControlBase [] sprControls;

	private Dictionary<AutoSpriteControlBase, bool> saveOfControlEnabled = new Dictionary<AutoSpriteControlBase, bool>();

	void Awake()
	{
		sprControls = gameObject.GetComponentsInChildren<AutoSpriteControlBase>();
	}

	public void LockInput()
	{
		Debug.Log("UIInputLock LockInput");
		foreach(AutoSpriteControlBase sprControl in sprControls)
		{
			saveOfControlEnabled[sprControl] = sprControl.controlIsEnabled;
			sprControl.controlIsEnabled = false;
		}
	}

	public void UnlockInput()
	{
		Debug.Log("UIInputLock UnlockInput");


		foreach(AutoSpriteControlBase sprControl in sprControls)
		{
            // UnlockInput must follow LockInput, since the lookup needs a saved entry for each
            // control; locking twice in a row saves false for all of them.
            sprControl.controlIsEnabled = saveOfControlEnabled[sprControl];
		}
	}

}
