using UnityEngine;
using System;

public class DoodleObject : MonoBehaviour {

    public GameObject explosionRef;
    public GameObject explosionBigRef;

    public AssetCategory _myCategory;
    public DoodleGame _myController;
    public SpriteRenderer sptRenderer;
    GameObject tweenObj;

    public NightTween.EaseType ease;
    Vector3 _initialScale;
    Vector3 _initialEuler;
    public DoodleObject topRef;
    public DoodleObject dowRef;

    public Vector3 target;
    private Vector3 _lastTarget;
    public int indexColum;

    private GameObject tweenScale;
    public float tweenHintTime = 1.0f;

    private float _velocity = 4.0f;
    public float Velocity
    {
        get { return this._velocity; }
    }

    public void onInitObj() {
        gameObject.name = _myCategory.localized_name[0];
        sptRenderer.sprite = _myCategory.img;
        _initialScale = sptRenderer.transform.localScale;
        _initialEuler = sptRenderer.transform.eulerAngles;
        _lastTarget = target;
    }
    
    private void Update()
    {
        OnMoveToTarget();
    }

    private void OnMoveToTarget()
    {
        if (this.transform.position == target)
            return;
        var dir = target - this.transform.position;
        var distance = _velocity * Time.deltaTime;
        _velocity += Mathf.Abs(Physics.gravity.y * Time.deltaTime);

        if (dir.magnitude > distance)
        {
            dir = dir.normalized * distance;
        }
        else if (_velocity > 4f)
        {
            _velocity = 4f;
        }

        this.transform.position += dir;
    }

    public void onTalkToRef(DoodleObject obj, bool willBeDestroyed = true) {
        if (topRef != null) {
            topRef.target = _lastTarget;
            topRef.onTalkToRef(this, false);
        }
        else {
            DoodleObject createdDoodle = _myController.OnAddNewObj(this);
            
            topRef = createdDoodle;
            topRef.target = _lastTarget;
            topRef.dowRef = this;

            topRef._lastTarget = topRef.target;

            if (willBeDestroyed) {
                dowRef.topRef = topRef;
                topRef.dowRef = dowRef;
            }
        }
        _lastTarget = target;
    }

    public void setNeighborsToNewStatus() {
        if (dowRef != null && topRef != null) {
            topRef.dowRef = dowRef;
            dowRef.topRef = topRef;
        }
    }

	public void onShake() {
        if (tweenObj == null) {
            NightTweenParams scaleParam = new NightTweenParams();
            scaleParam.Property(NTPropType.transformLocalScale, new Vector3(_initialScale.x + 0.1f, _initialScale.y + 0.1f, _initialScale.z + 0.1f));
            scaleParam.Ease(NightTween.EaseType.CubicEaseInOut);


            tweenScale = NightTween.Create(sptRenderer.gameObject, 0.5f, scaleParam);
        }

        NightTweenParams parm = new NightTweenParams();
        parm.Ease(NightTween.EaseType.CubicEaseInOut);
        Vector3 targetAngle;
        if (sptRenderer.transform.eulerAngles.z > _initialEuler.z + 25f) {
            targetAngle = new Vector3(0, 0, _initialEuler.z + 5f);
        }
        else {
            targetAngle = new Vector3(0, 0, _initialEuler.z - 5f);
        }
        parm.Property(NTPropType.transformEulerAngles, targetAngle);
        parm.OnFinish(onShake);
        tweenObj = NightTween.Create(sptRenderer.gameObject, tweenHintTime, parm);
    }

    public void onStopShake() {
        Destroy(tweenObj);
        tweenObj = null;

        if (tweenScale != null) {
            Destroy(tweenScale);
            tweenScale = null;
        }

        if (sptRenderer.gameObject != null) {
            NightTweenParams parm = new NightTweenParams();
            parm.Ease(NightTween.EaseType.CubicEaseInOut);
            parm.Property(NTPropType.transformEulerAngles, Vector3.zero);
            parm.Property(NTPropType.transformLocalScale, _initialScale);

            NightTween.Create(sptRenderer.gameObject, tweenHintTime, parm);
        }
    }

    public void AnimateGoodClickFeedback() {

        this.sptRenderer.transform.SetParent(null);
        GameObject prefab;

        if (this._myController._myType == GameType.Foto)
            prefab = explosionBigRef;
        else
            prefab = explosionRef;

        if (prefab != null) {
            GameObject instance = GameObject.Instantiate(prefab);
            instance.transform.position = this.sptRenderer.transform.position;

            NightTween.Create(instance, 1f, NightTweenParams.New
                .Property(NTPropType.transformLocalScale, Vector3.one)
                .OnFinish(() => {
                    GameObject.Destroy(instance);
                }));
        }
        
        NightTween.Create(this.sptRenderer.gameObject, 0.3f, NightTweenParams.New
            .Property(NTPropType.transformLocalScale, Vector3.zero)
            .Ease(NightTween.EaseType.SineEaseIn)
            .OnFinish(() => GameObject.Destroy(this.sptRenderer.gameObject))
        );
        GameObject.Destroy(this.gameObject);
    }

    public void AnimateBadClickFeedback()
    {
        if (tweenObj != null)
            Destroy(tweenObj);

        int dir = UnityEngine.Random.value < 0.5f ? -1 : 1;
        this.tweenObj = NightTween.Create(this.sptRenderer.gameObject, 0.05f, NightTweenParams.New
            .Property(NTPropType.transformLocalPosition, Vector3.right * -0.3f * dir)
            .Ease(NightTween.EaseType.SineEaseOut)
            .OnFinish(()=> {
                this.AnimateBadClickFeedback(0.1f, 0.3f * dir, 5, 5);
            }));
        this.sptRenderer.color = Color.red;
        NightTween.Create(this.sptRenderer.gameObject, 0.5f, NightTweenParams.New
            .Property(NTPropType.spriteRendererColor, Color.white));
    }

    public void AnimateBadClickFeedback(float time, float distance, int iteration, int totalIterations)
    {
        if (tweenObj != null)
            Destroy(tweenObj);

        if (iteration < 0)
            return;

        var dist = distance * ((float)iteration / (float)totalIterations);
        this.tweenObj = NightTween.Create(this.sptRenderer.gameObject, time, NightTweenParams.New
            .Property(NTPropType.transformLocalPosition, Vector3.right * dist)
            .Ease(NightTween.EaseType.SineEaseInOut)
            .OnFinish(() => {
                this.AnimateBadClickFeedback(time, -distance, iteration - 1, totalIterations);
            }));
    }
}
