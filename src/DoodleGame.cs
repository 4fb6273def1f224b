using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class DoodleGame : MonoBehaviour {
    public static bool GAME_PAUSED;
    public static bool GAME_OVER;
    public static bool IS_PLAYING;
    public GameType _myType;
    public GameObject ObjGenerator;
    public GameObject doodleParticlePrefab;

    public int _qttItens;
    public int _limitTofind;
    public List<GameObject> _packs;
    public Transform grid;
    [Range(2, 5)]
    public int Lines = 3;
    [Range(2, 5)]
    public int Columns = 3;
    public Color[] _squareColor;

    public Text _objToFind;
    public Text _scoreText;

    [HideInInspector]
    public List<DoodleObject> _doodleObjs = new List<DoodleObject>();
    protected List<GameObject> gridBlocks;
    protected GameObject _objsContainer;

    protected DoodleObject sortedObj;
    protected int totalToFind;
    protected int _qttToFind;

    public float timeToHint;
    protected float currTimeToHint;

    protected float distBlocks;
    protected bool isShowingHint;
    protected bool hasDoubles;

    protected bool _gameStarted;
    protected bool _canSpeekWord;
    protected string _packName;

    public int points = 50;

    protected bool multiKillMode;
    protected float multikillTimer;
    protected float timerBonus = 1f;
    protected float multikillModeDuration = 10f;
    
    protected Coroutine scoreAddPoints;

    public UnityEvent onLostFocus;

    public virtual void Awake(){}

    public virtual void Start() {
    }


    public virtual void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            onPauseGame();
            this.onLostFocus.Invoke();
        }
    }

    public virtual void onInit(string packName) {
        BGM.instance.SetState(BGM.State.Game);
        IS_PLAYING = true;
        GAME_OVER = false;
        GAME_PAUSED = false;
        _packName = packName;

        _scoreText.text = "0000";
        _objToFind.text = string.Empty;
        _objToFind.transform.localScale = Vector3.one;

        _canSpeekWord = true;
        _gameStarted = false;
	 	
        multiKillMode = false;
    }

    public virtual void onResetMatch() {

    }

    // Update is called once per frame
    protected virtual void Update() {
        if (GAME_PAUSED || GAME_OVER || !_gameStarted) {
            return;
        }

        if (Input.touchCount > 0) {
            for (int i = 0; i < Input.touchCount; i++) {
                if (Input.GetTouch(i).phase == TouchPhase.Began) {
                    Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    Vector2 touchPos = new Vector2(wp.x, wp.y);
                    CheckTouchPos(touchPos);
                }
            }
        }


        if (!isShowingHint && Time.time >= currTimeToHint) {
            onGiveHint();
        }

        if (multiKillMode) {
            if (multikillTimer > 0) {
                multikillTimer -= Time.deltaTime;
            }
            else if (multikillTimer <= 0) {
                multiKillMode = false;
                multikillTimer = 0;
            }
        }


        if (timerBonus > 1)
            timerBonus -= Time.deltaTime / 2;
        else
            timerBonus = 1;
    }

    protected IEnumerator createGrid() {
        gridBlocks = new List<GameObject>();

        int blockCount = 0;
        for (int l = 0; l < Lines; l++) {
            GameObject line = new GameObject("Line " + l);

            HorizontalLayoutGroup _gridLayout = line.AddComponent<HorizontalLayoutGroup>();
            line.transform.SetParent(grid);
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = Vector3.zero;

            _gridLayout.childAlignment = TextAnchor.UpperLeft;
            _gridLayout.childForceExpandWidth = (_gridLayout.childForceExpandHeight = true);

            for (int c = 0; c < Columns; c++) {
                GameObject block = new GameObject("Block " + c);
                block.transform.SetParent(line.transform);
                block.transform.localScale = Vector3.one;
                block.transform.localPosition = Vector3.zero;

                Image img = block.AddComponent<Image>();
                img.color = _squareColor[blockCount % 2];
                blockCount++;

                gridBlocks.Add(block);
            }
        }
        yield return new WaitForEndOfFrame();
        StartCoroutine(onGameStart(_packName, grid));
    }

    protected virtual IEnumerator onGameStart(string _packToLoad, Transform containerGrid) {
        yield break;
    }

    protected virtual void onFinishSetup() {
        _gameStarted = true;
    }

    protected List<AssetCategory> _gameItens = new List<AssetCategory>();

    protected virtual void onFindStuff() {
        sortedObj = _doodleObjs[UnityEngine.Random.Range(0, _doodleObjs.Count)];

        int count = 0;
        for (int i = 0; i < _doodleObjs.Count; i++) {
            if (sortedObj._myCategory.localized_name [0] == _doodleObjs [i]._myCategory.localized_name [0]) {
                count++;
            }
        }
        
        if (_limitTofind > 0 && count > _limitTofind) {
            count = _limitTofind;
        }

        totalToFind = count;
        _qttToFind = totalToFind;
        StartCoroutine(changeWordRoutine(null));
    }

    protected virtual IEnumerator changeWordRoutine(Text obj) {
        NightTweenParams parm = new NightTweenParams().Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.transformLocalScale, Vector3.zero);
        NightTween.Create(_objToFind.gameObject, 0.25f, parm);
        yield return new WaitForSeconds(0.25f);

        UpdateObjToFindText();

        parm = new NightTweenParams().Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.transformLocalScale, Vector3.one);
        NightTween.Create(_objToFind.gameObject, 0.25f, parm);
        if (GameController.CAN_USE_TTS) {
            EasyTTSUtil.StopSpeech();
            EasyTTSUtil.SpeechAdd(GetObjWord, 1.0f, 0.4f, 1.0f);
        }
    }

    protected void UpdateObjToFindText()
    {
        _objToFind.text = GetObjToFind;
    }

    protected virtual void repeatWordRoutine() {
        if (GameController.CAN_USE_TTS && _canSpeekWord) {
            EasyTTSUtil.StopSpeech();
            EasyTTSUtil.SpeechAdd(GetObjWord, 1.0f, 0.4f, 1.0f);
        }
    }

    protected virtual void onFindStuff(ref DoodleObject parm) {
    }

    protected virtual void onGiveHint() {
        isShowingHint = true;
        for (int i = 0; i < _doodleObjs.Count; i++) {
            if (sortedObj._myCategory.localized_name[0] == _doodleObjs[i]._myCategory.localized_name[0]) {
                _doodleObjs[i].onShake();
                GameObject spark = Instantiate(doodleParticlePrefab);
                spark.transform.position = _doodleObjs[i].transform.position;
                Destroy(spark, 1);
            }
        }
    }

    protected void CreateDoubles() {
        hasDoubles = true;
        List<int> _doublesIdx = new List<int>();
        for (int i = 0; i < _doodleObjs.Count; i++) {
            if (sortedObj._myCategory.localized_name [0] != _doodleObjs [i]._myCategory.localized_name [0]) {
                _doublesIdx.Add(i);
            }
        }

        int _doublesToCreate = totalToFind;

        int countDoubles = 0;
        for (int i = 0; i < _doublesToCreate; i++) {
            int _doublerIdx = UnityEngine.Random.Range(0, _doublesIdx.Count);

            _doodleObjs [_doublesIdx [_doublerIdx]].gameObject.name = sortedObj._myCategory.localized_name [0];
            _doodleObjs [_doublesIdx [_doublerIdx]]._myCategory = sortedObj._myCategory;
            _doodleObjs [_doublesIdx [_doublerIdx]].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sortedObj._myCategory.img;
            _doublesIdx.Remove(_doublesIdx [_doublerIdx]);

            countDoubles ++;
            if ((i + 1) > _doublesIdx.Count) {
                break;
            }
        }

        totalToFind += countDoubles;

        UpdateObjToFindText();
    }

    protected virtual void ResetDoubles() {
        if (!hasDoubles)
            return;

        hasDoubles = false;
    }

    protected void CheckTouchPos(Vector2 touchPos) {
        int layerObjs = LayerMask.NameToLayer("ObjToClick");
        Collider2D hit = Physics2D.OverlapPoint(touchPos);
        if (hit != null) {
            if (hit.gameObject.layer == layerObjs) {
                OnClickDoodleObj(hit.gameObject.GetComponent<DoodleObject>());
            }
        }
    }

    protected List<DoodleObject> AllSortedObjs() {
        List<DoodleObject> p_alreadySorteds = new List<DoodleObject>();
        for (int i = 0; i < _doodleObjs.Count; i++) {
            if (sortedObj._myCategory.localized_name [0] == _doodleObjs [i]._myCategory.localized_name [0]) {
                p_alreadySorteds.Add(_doodleObjs[i]);
            }
        }

        return p_alreadySorteds;
    }

    protected virtual void onHideHints() {
        currTimeToHint = Time.time + timeToHint;
        if (!isShowingHint)
            return;

        isShowingHint = false;
        for (int i = 0; i < _doodleObjs.Count; i++) {
            if (sortedObj._myCategory.localized_name [0] == _doodleObjs [i]._myCategory.localized_name [0]) {
                _doodleObjs [i].onStopShake ();
            }
        }
    }

    protected virtual void onStartMultiKillMode() {
        multiKillMode = true;
        multikillTimer = multikillModeDuration;
    }

    #region Propriedades

    protected string GetObjWord {
        get {
            string word = sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            word = word.Replace("*", string.Empty);
            return word;
        }
    }

    protected string GetObjToFind {
        get {
            string word = GetObjWord;
            word = word.Replace(".", string.Empty);

            string qtt = totalToFind >= 0 ? totalToFind.ToString() : "0";
            return qtt + "x " + word;
        }
    }

    #endregion

    #region Checagem do acertou e errou
    public virtual void OnClickDoodleObj(DoodleObject obj) {
        if (sortedObj._myCategory.localized_name [0] == obj._myCategory.localized_name [0]) {
            onHideHints();
            if (multiKillMode) {
                totalToFind--;
                _objToFind.text = GetObjToFind;
                onRemoveObj(obj);
                onAddPoints();

                float time = 0.1f;
                foreach (DoodleObject sorted in AllSortedObjs())
                {
                    totalToFind--;
                    _objToFind.text = GetObjToFind;
                    CancelInvoke("repeatWordRoutine");
                    onAddPoints();
                    if (_doodleObjs.Contains(sorted))
                        _doodleObjs.Remove(sorted);
                    StartCoroutine(onRemoveObj(sorted, time));
                    time += 0.1f;
                }
            }
            else {
                totalToFind--;
                _objToFind.text = GetObjToFind;
                CancelInvoke("repeatWordRoutine");
                if (totalToFind != 0)
                    Invoke("repeatWordRoutine", 3f);
                onAddPoints();
                onRemoveObj(obj);
            }
        }
        else {
            onRemovePoints();
            obj.AnimateBadClickFeedback();
        }
		
        if (totalToFind <= 0) {
            ResetDoubles();
            onFindAll();
            onFindStuff();
        }
    }

    protected void onRemoveObj(DoodleObject obj) {
        if (_doodleObjs.Contains(obj))
            _doodleObjs.Remove(obj);

        obj.setNeighborsToNewStatus();
        obj.onTalkToRef(obj);

        obj.AnimateGoodClickFeedback();
    }

    protected IEnumerator onRemoveObj (DoodleObject obj, float delay) {
        yield return new WaitForSeconds(delay);

        SoundManager.PlaySound("FS_Acerto_1_var1");
        onRemoveObj(obj);
    }
    #endregion

    #region Controller de Rede Neural
    public virtual DoodleObject OnAddNewObj(DoodleObject obj) {
        
        float scalevalue = 3f / Columns;
        if (_objsContainer == null) {
            _objsContainer = new GameObject("Doodles Container");
        }
        GameObject newObjDoodle = Instantiate(ObjGenerator);
        newObjDoodle.layer = LayerMask.NameToLayer("ObjToClick");
        newObjDoodle.transform.SetParent(_objsContainer.transform);
        newObjDoodle.transform.localScale = (new Vector3(scalevalue, scalevalue, scalevalue));
        newObjDoodle.transform.GetChild (0).localScale = new Vector3 (0.6f, 0.6f, 0.6f);

        DoodleObject newDoodle = newObjDoodle.GetComponent<DoodleObject>();
        newDoodle._myController = this;
        newDoodle._myCategory = _gameItens[UnityEngine.Random.Range(0, _gameItens.Count)];
        newDoodle.indexColum = obj.indexColum;
        float yPos = obj.transform.position.y + distBlocks;
        Transform _objTransform = obj.transform;
        newObjDoodle.transform.position = new Vector3(_objTransform.position.x, yPos, _objTransform.position.z);

        _doodleObjs.Add(newDoodle);
        newDoodle.onInitObj();

        return newDoodle;
    }

    protected virtual void onRemoveAll() {
        Destroy(_objsContainer);
        for (int i = 0; i < grid.childCount; i++) {
            Transform line = grid.GetChild(i);
            Destroy(line.gameObject);
        }

        sortedObj = null;
        if (_gameItens != null) {
            _gameItens.Clear();
        }

        if (gridBlocks != null) {
            gridBlocks.Clear();
        }

        if (_doodleObjs != null) {
            _doodleObjs.Clear();
        }

        if (_packs != null) {
            _packs.Clear();
        }
    }

    protected virtual void onAddPoints() {
        if(scoreAddPoints != null)
        {
            StopCoroutine(scoreAddPoints);
        }

        int total = Mathf.RoundToInt(points * this.timerBonus);

        scoreAddPoints = StartCoroutine(ScoreManager.onAddNumericScore(_scoreText, 1f, total));

        this.timerBonus += 0.5f;
    }

    protected virtual void onAddPoints(bool isPlayer1) {

    }

    protected virtual void onRemovePoints() {
        this.timerBonus = 0;
    }

    protected virtual void onFindAll() {

    }

    protected virtual void onFindAll(ref TimeController parm) {

    }

    public virtual void onPauseGame() {
        GAME_PAUSED = true;
    }

    public virtual void onResumeGame() {
        GAME_PAUSED = false;
        onHideHints();
    }

    public virtual void onLeave() {
        CancelInvoke("repeatWordRoutine");
        
        string packName = HomePacks.instance.getPackOrderById(this._packName).name;

        AParameter[] _params = new AParameter[]{
            new AParameter("EndGame", "Leave"),
            new AParameter("Tipo", this._myType.ToString()),
            new AParameter("Pacote", packName),
            new AParameter("Idioma_Aparelho", LanguageManager.GetWord(GameController.currDeviceLanguage, "txt_language_names")),
            new AParameter("Idioma_Jogado", LanguageManager.GetWord(GameController.instance.Global.gameLanguage, "txt_language_names")),
            new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString())
        };
        
        AnalyticsController.stopTimedEvent("PlayGame_Single", _params);
    }

    public virtual void onEndGame() {
        GAME_OVER = true;
        IS_PLAYING = false;
        CancelInvoke("repeatWordRoutine");
        SoundManager.PlaySound("FS_Relogio");
        StartCoroutine(timeoutEndGame());
    }

    protected virtual IEnumerator timeoutEndGame(float p_timeToEnd = 2f) {
        yield return new WaitForSeconds(p_timeToEnd);
    }

    public virtual void onBack() {
        IS_PLAYING = false;
        onRemoveAll();
        UnityEngine.Resources.UnloadUnusedAssets();
        GameController.instance.onAddScreen(this.gameObject, GameController.instance.homeScreen);
    }
    #endregion
}
