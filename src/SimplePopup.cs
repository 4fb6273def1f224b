using UnityEngine;
using UnityEngine.EventSystems;

public class SimplePopup : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
	}

	public virtual void OnShow()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnShow(params object[] parm)
	{
		gameObject.SetActive(true);
	}

	public virtual void onClickBack()
	{
		
	}
	
	// Update is called once per frame
	private void Update()
	{
	
	}

	public virtual void OnClose()
	{
		gameObject.SetActive(false);
	}
}
