/*
 * Drives a shader wipe: progress moves toward a 0 or 1 target at animationSpeed per second, the
 * overlay image is hidden only while both are zero, and each step writes the target position,
 * softness and a curve-shaped radius into the material.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BatTransition : MonoBehaviour
{

    public UnityEvent menuToPack = new UnityEvent();
    public UnityEvent packToMenu = new UnityEvent();

    public RectTransform canvas;
    public Image colorImage;
    public Material batMaterial;
    public RectTransform position;
    public AnimationCurve curve = new AnimationCurve();
    public Color[] possibleColors = new Color[0];
    public float softness;
    public float progress;
    public float targetProgress;
    public float animationSpeed = 1;

    private bool show;

    public void Animate(bool state)
    {
        targetProgress = state ? 1 : 0;
    }

    public void SetTarget(Transform transf)
    {
        if (transf != null)
        {
            position.position = transf.position;
        }
        else
        {
            position.anchoredPosition = Vector2.zero;
        }
    }

    void Awake()
    {
        // Starts at the target so nothing plays on load; UpdateState still runs once to set the
        // image's visibility.
        progress = targetProgress;
        UpdateState();
    }

    void LateUpdate()
    {
        // The material is left untouched while progress rests at its target.
        if (targetProgress == progress)
        {
            return;
        }

        UpdateState();
    }

    private void UpdateState()
    {
        if (targetProgress > progress)
        {
            progress += Time.deltaTime * animationSpeed;
        }
        else if (targetProgress < progress)
        {
            progress -= Time.deltaTime * animationSpeed;
        }
        // A step can pass the target, so the clamp keeps progress within 0 to 1, where Animate's
        // targets lie.
        progress = Mathf.Clamp01(progress);
        show = targetProgress > 0 || progress > 0;

        if (!show)
        {
            if (colorImage.gameObject.activeSelf)
                colorImage.gameObject.SetActive(false);
            return;
        }
        else
        {
            if (!colorImage.gameObject.activeSelf)
                colorImage.gameObject.SetActive(true);
        }


        float minDim = canvas.sizeDelta.x;
        batMaterial.SetFloat("_Softness", softness);
        batMaterial.SetFloat("_ResRef", minDim);
        // Offset of the target from the canvas centre, negated and measured in half canvas widths.
        Vector2 res = new Vector2(-position.anchoredPosition.x / (minDim * 0.5f), -position.anchoredPosition.y / (minDim * 0.5f));
        batMaterial.SetFloat("_OffsetX", res.x);
        batMaterial.SetFloat("_OffsetY", res.y);

        float unitSize = minDim / 2;
        res = new Vector2(Mathf.Abs(position.anchoredPosition.x), Mathf.Abs(position.anchoredPosition.y));
        Vector2 refSize = (canvas.sizeDelta / 2) + res;
        refSize /= unitSize;
        // Scales the curve value by the distance from the target to the farthest canvas corner in
        // half widths: a 1080x1920 canvas with the target centred gives about 2.04; the (1 +
        // softness) factor lets the curve input run past 1.
        batMaterial.SetFloat("_Progress", curve.Evaluate((1 - progress) * (1 + softness)) * Mathf.Sqrt(refSize.x * refSize.x + refSize.y * refSize.y));
    }
}
