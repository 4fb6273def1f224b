/*
 * Runs a horizontally swiped pager of panels inside a parent mask. OnDrag moves the content
 * RectTransform by each frame's touch delta, scaled by slidePower, which Update recomputes every
 * frame to damp motion past either end. When the touch ends, Update picks the next or previous
 * panel by drag distance or flick speed, tweens the content so that panel lines up with the mask
 * origin, and refreshes the indicator toggles. Until the first page change, a countdown keeps
 * firing the parent Animator's Play trigger. OnDisable returns everything to the first panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfoContentController : MonoBehaviour, IDragHandler, IDropHandler
{
	/// <summary>
	/// Pages in order, indexed by currentPanelID; must not be empty, since Start reads the last
	/// entry as the far edge for drag resistance.
	/// </summary>
	public List<GameObject> panels;
	/// <summary>
	/// Page indicators; child 1 of each is shown only for the current page, so every toggle needs
	/// at least two children.
	/// </summary>
	public List<GameObject> toggles;
	public int currentPanelID = 0;

	bool isDraggin = false;
	bool isOver = false;

	float _xPosStart = 0;
	float _xPosNow = 0;
	float _anchorXStart = 0;
	float _dragSpeed = 0;
	float _lastX = 0;

	float _xMin;
	float _xMax;
	/// <summary>
	/// Idle countdown in seconds; each time it runs out before the first page change, the Play
	/// trigger fires and it restarts at 5.
	/// </summary>
	float _timer = 5.0f;

	RectTransform _myRec;
	RectTransform _maskRec;
	RectTransform lastPanelRect;

	float slidePower = 1;
	bool _moved = false;


	void Start()
	{
		_myRec = gameObject.GetComponent<RectTransform>();
		_maskRec = transform.parent.GetComponent<RectTransform>();
		_myRec.anchoredPosition = new Vector2(_xMin, 0);
		lastPanelRect = panels[panels.Count - 1].GetComponent<RectTransform>();

		// Furthest scroll distance, e.g. content 3000 wide in a 1000 mask gives 2000, so a 600
		// drag (30%) turns a page.
		_xMax = _myRec.rect.width - _maskRec.rect.width;

		UpdateToggles();
	}

	void Update()
	{
		slidePowerModfier();

		if (_moved == false)
		{
			_timer -= Time.deltaTime;
			if (_timer <= 0)
			{
				transform.parent.gameObject.GetComponent<Animator>().SetTrigger("Play");
				_timer = 5;
			}
		}

		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended && isDraggin)
			{
				// Positive when content moved left: with _xMax 2000, going from 0 to -700 gives
				// 700 > 600, the next page; a last-frame move over 50 px also turns a page on a
				// short drag.
				float dragAmount = (_myRec.anchoredPosition.x - _anchorXStart) * -1;
				if (dragAmount > _xMax * 0.3f || _dragSpeed < -50)
				{
					ChangePanel(1);
				}
				else if (dragAmount < _xMax * -0.3f || _dragSpeed > 50)
				{
					ChangePanel(-1);
				}

				NightTweenParams tweenParam = new NightTweenParams();
				tweenParam.Property(NTPropType.rectTransformAnchoredPosition, new Vector2(panels[currentPanelID].transform.localPosition.x * -1, 0));
				tweenParam.Ease(NightTween.EaseType.ExpoEaseOut);
				NightTween.Create(gameObject, 0.5f, tweenParam);

				UpdateToggles();

				isDraggin = false;
				ResetValues();
			}
		}
	}

	void ChangePanel(int amount)
	{
		currentPanelID += amount;
		if (currentPanelID > panels.Count - 1)
		{
			currentPanelID = panels.Count - 1;
		}
		else if (currentPanelID < 0)
		{
			currentPanelID = 0;
		}

		if (_moved == false)
		{
			_moved = true;
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		GameObject childObject = eventData.selectedObject;
		if (childObject != null)
		{
			Button childButton = childObject.GetComponent<Button>();
			if (childButton != null)
			{
				// A release within 100 px of the press counts as a tap on the button under the
				// pointer.
				if ((eventData.position - eventData.pressPosition).magnitude < 100)
				{
					childButton.onClick.Invoke();
				}
			}
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (isDraggin == false)
		{
			_xPosStart = _lastX = Input.GetTouch(0).position.x;
			_anchorXStart = _myRec.anchoredPosition.x;
		}

		isDraggin = true;

		_dragSpeed = Input.GetTouch(0).position.x - _lastX;
		_myRec.anchoredPosition = _myRec.anchoredPosition + (new Vector2(_dragSpeed * slidePower, 0));

		_lastX = Input.GetTouch(0).position.x;
	}

	void slidePowerModfier()
	{
		if (currentPanelID == 0)
		{
			if (_myRec.anchoredPosition.x > 0)
			{
				// Rubber-band resistance past the first page: 30 units over gives 0.7, and 100 or
				// more stops movement after the clamp.
				slidePower = 1 - (_myRec.anchoredPosition.x * 0.01f);
			}
			else
			{
				slidePower = 1;
			}
		}
		else if (currentPanelID == panels.Count - 1)
		{
			if (_myRec.anchoredPosition.x < -lastPanelRect.anchoredPosition.x)
			{
				// Same past the last panel: panel x 2000 with content at -2050 gives 1 - 50 * 0.01
				// = 0.5.
				slidePower = 1 - (Mathf.Abs(((lastPanelRect.anchoredPosition.x) - Mathf.Abs(_myRec.anchoredPosition.x)) * 0.01f));
			}
			else
			{
				slidePower = 1;
			}
		}
		else
		{
			slidePower = 1;
		}

		slidePower = Mathf.Clamp01(slidePower);
	}

	void ResetValues()
	{
		_xPosStart = 0;
		_xPosNow = 0;
		_anchorXStart = 0;
		_dragSpeed = 0;
		_lastX = 0;
	}

	public void UpdateToggles()
	{
		for (int i = 0; i < toggles.Count; i++)
		{
			if (i == currentPanelID)
			{
				toggles[i].transform.GetChild(1).gameObject.SetActive(true);
			}
			else
			{
				toggles[i].transform.GetChild(1).gameObject.SetActive(false);
			}
		}
	}

	void OnDisable()
	{
		_moved = false;
		isDraggin = false;
		currentPanelID = 0;
		// Re-enabling starts on the first page with the idle hint rearmed; the mask's x is zeroed
		// but its y kept.
		_myRec.anchoredPosition = new Vector2(0, 0);
		RectTransform maskRec = transform.parent.GetComponent<RectTransform>();
		maskRec.anchoredPosition = new Vector2(0, maskRec.anchoredPosition.y);
		UpdateToggles();
		ResetValues();
	}
}
