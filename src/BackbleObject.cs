/*
 * Keeps this object in the shared AndroidBackButton.instance.CURRENT_OPENED list while it is open,
 * and the Contains checks stop it being added twice. Execute plays a sound, raises OnReturn and,
 * unless persistent is set, removes the entry through OnHide. OnDisable removes the entry only
 * when useDisable is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BackbleObject : MonoBehaviour {

	public UnityEvent OnReturn;

	public bool persistent;
    public bool useDisable;
	public bool addOnEnable = true;

	void OnEnable()
	{
		if (addOnEnable && !AndroidBackButton.instance.CURRENT_OPENED.Contains (this)) {
			AndroidBackButton.instance.CURRENT_OPENED.Add (this);
		}

	}
	void OnDisable()
	{
        if(useDisable)
            OnHide();
	}

	public void OnHide(){
		if (AndroidBackButton.instance.CURRENT_OPENED.Contains (this)) {
			AndroidBackButton.instance.CURRENT_OPENED.Remove (this);
		}
	}

	public void OnAddToReturn()
	{
		if (!AndroidBackButton.instance.CURRENT_OPENED.Contains (this)) {
            AndroidBackButton.instance.CURRENT_OPENED.Add (this);
		}
	}

	public void Execute(){
		SoundManager.PlaySound ("FS_Botao_Voltar");
		OnReturn.Invoke ();
        if(!persistent)
		    OnHide();
	}
	
}
