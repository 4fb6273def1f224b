/*
 * Runs a timed single-player round on top of DoodleGame. onInit starts building the grid, shows
 * the tutorial or starts the timer, and hooks timer expiry to onEndGame. onGameStart picks
 * categories from the selected packs, spawns Columns × Lines objects above the screen that are
 * linked up and down within each column, and then chooses what must be found. The coin buttons for
 * hint, doubles, bomb and extra time increment counters, and onEndGame reports these together with
 * a score range. timeoutEndGame plays the end animation and then shows _endGameScreen, whose
 * replay runs onInit again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TouchScript.Gestures;
using System.Linq;
using Types;

public class GameSingle : DoodleGame {
	public TimeController gameTimeController;
	public int GameTime;
	public EndGameSingle _endGameScreen;
	public Spine.Unity.SkeletonAnimation spineEndAnimation;
	public GameCoinsBtns _btnHint;
	public GameCoinsBtns _btnDouble;
	
	private int totalClicksHint;
	private int totalAddTimes;
	private int totalBombs;
	private int totalDouble;

	public TutorialGame tutorial;
	private bool showingTutorial;
	public feedbackScore _feedbackScore;

	private int correctSoundRand;
	private int currCorrectSound;

	/// <summary>
	/// This override has no body and never calls base.Awake, so none of the base Awake logic runs
	/// for this mode.
	/// </summary>
	public override void Awake () {
		
	}
	
	public override void Start () {
		base.Start();
	}

    /// <summary>
    /// createGrid runs as a coroutine, so the grid is still being built while the tutorial check
    /// and the timer start below. When the tutorial shows, the timer instead starts on the first
    /// correct find in onAddPoints.
    /// </summary>
    public override void onInit(string packName)
    {
        base.onInit(packName);
        AnalyticsController.sendTimedEvent("PlayGame_Single");
        StartCoroutine(createGrid());

        showingTutorial = tutorial.OnShow();
        if (!showingTutorial)
        {
            gameTimeController.StartTimer(GameTime);
        }
        // onEndGame and onRemoveAll clear these listeners. Replay and reset both call onInit
        // again, so without the clearing onEndGame would be added a second time.
        gameTimeController.onEndTimer.AddListener(onEndGame);

        spineEndAnimation.gameObject.SetActive(false);
        _feedbackScore.setAlpha = 0;

        // The usage counters restart from zero for every round, and onEndGame reports them.
        totalClicksHint = totalAddTimes = totalBombs = totalDouble = 0;
    }

    protected override void onFindAll()
    {
        base.onFindAll();

    }

	/// <summary>
	/// Fills _gameItens with the categories for the round, then spawns each grid object and sets it
	/// up. The method yields a frame per object, so setup is spread over many frames and
	/// onFinishSetup runs only after the last object exists.
	/// </summary>
	protected override IEnumerator onGameStart (string _packToLoad, Transform containerGrid)	{
		ScoreManager.InitializeScore();
		GameController.instance.packsInUse.Clear();
		// verificar o pack a se carregar
		_gameItens.Clear ();
		// In mixed mode, each pack whose toggle is on is loaded from Resources at the path
		// name/name. Then _qttItens categories are drawn from randomly chosen packs.
		if (_packToLoad == "allPacks") {
			List<string> _packsToLoad = new List<string>();
            List<Packs> packsOrder = HomeScreen.Instance._packs;
            for (int i = 0; i < packsOrder.Count; i++) {
                if (packsOrder[i]._myToggle.isOn)
                {
                    _packsToLoad.Add(packsOrder[i].gameObject.name);
                    GameController.instance.packsInUse.Add(packsOrder[i]);
                }
            }

			foreach (string pack in _packsToLoad) {
				GameObject g = Resources.Load<GameObject>(pack + "/" + pack);
				_packs.Add(g);
			}
			for (int i = 0; i < _qttItens; i++) {
				PackBundle pb = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
				AssetCategory assCategory = pb._assets [Random.Range(0, pb._assets.Count)];
                // A category whose first localized name ends with an asterisk is drawn again, so
                // such categories are never picked in mixed mode.
                while (assCategory.localized_name[0][assCategory.localized_name[0].Length - 1].ToString() == "*"){
                    assCategory = pb._assets[Random.Range(0, pb._assets.Count)];
                }
                // Duplicates are rejected only when _qttItens is smaller than the current pack's
                // asset count; otherwise repeats are allowed. Each retry also draws a new pack.
                if (_qttItens < pb._assets.Count){
					while (_gameItens.Contains (assCategory) || assCategory.localized_name[0].EndsWith("*")) {
						pb = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
						assCategory = pb._assets [Random.Range(0, pb._assets.Count)];
					}
				}
				_gameItens.Add (assCategory);
			}
		}else{
			// A single pack adds all of its categories, including starred ones.
			GameObject pack = Resources.Load<GameObject>(_packToLoad + "/" + _packToLoad);
			_packs.Add (pack);
			foreach (AssetCategory ass in _packs[0].GetComponent<PackBundle> ()._assets) {
				_gameItens.Add(ass);
			}

            List<Packs> packsOrder = HomeScreen.Instance._packs;
            for (int i = 0; i < packsOrder.Count; i++) {
                if(packsOrder[i].gameObject.name == _packToLoad)
                {
                    GameController.instance.packsInUse.Add(packsOrder[i]);
                }
            }
		}
		
		// Object scale is inversely proportional to the column count: 3 columns give a scale of 1
		// and 6 columns give 0.5.
		float scaleSize = 3f/Columns;
		_doodleObjs.Clear();
		if (_objsContainer == null) {
			_objsContainer = new GameObject("Doodles Container");
		}
		
		// The row height is the vertical gap between the first cells of the last two rows of
		// gridBlocks. This needs at least two full rows of blocks.
		distBlocks =  Mathf.Abs(gridBlocks [gridBlocks.Count - Columns].transform.position.y - gridBlocks [gridBlocks.Count - Columns*2].transform.position.y);
		yield return new WaitForEndOfFrame();
		// The grid fills column by column. Within a column, i counts rows up from the bottom, and
		// each object starts one row height higher above the top of the screen.
		for (int j = 0; j < Columns; j++) {
			for (int i = 0; i < Lines; i++) {
				GameObject _obj = Instantiate (ObjGenerator);
				_obj.transform.SetParent (_objsContainer.transform);
				_obj.transform.localScale = new Vector3 (scaleSize, scaleSize, scaleSize);
				_obj.transform.GetChild (0).localScale = new Vector3 (0.6f, 0.6f, 0.6f);
				DoodleObject dObj = _obj.GetComponent<DoodleObject>();
				dObj._myController = this;
				dObj._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];
                dObj.indexColum = j;
                _obj.layer = LayerMask.NameToLayer("ObjToClick");

                Transform child = containerGrid.GetChild (0).GetChild (j);
				_obj.transform.position = new Vector3 (child.position.x,Camera.main.ScreenToWorldPoint (new Vector3(0, Screen.height, 0)).y + distBlocks*i,child.position.z);
				// The target index counts rows back from the end of gridBlocks. With 4 columns and
				// 16 blocks, i = 0 and j = 1 give 16 - 0 - 4 + 1 = 13, and i = 1 gives 9.
				dObj.target = gridBlocks [gridBlocks.Count - i*Columns - Columns + j].transform.position;
				
				//if this is not the first element on the grid...
				if (i != 0) {
					// The previous list entry is the object just below in the same column, because
					// columns are filled bottom-up without interruption. The lower object gets
					// topRef and this one gets dowRef.
					_doodleObjs[_doodleObjs.Count-1].topRef = dObj;
					dObj.dowRef = _doodleObjs[_doodleObjs.Count-1];
				}
				
				//finish the initialize of doodleObject
				dObj.onInitObj();
				_doodleObjs.Add(dObj);
				yield return new WaitForEndOfFrame();
			}
		}
		// The hint timer and the double flag are reset only after the whole grid has been spawned.
		currTimeToHint = Time.time + timeToHint;
		isShowingHint = false;
		hasDoubles = false;
        if (showingTutorial){
            onFindTutorialStuff();
        }else{
            onFindStuff();
        }
		onFinishSetup ();
	}

    /// <summary>
    /// During the tutorial the target is a fixed grid index: 4 for English and 27 for Game. Any
    /// other type leaves sortedObj unchanged. Only one find is required.
    /// </summary>
    void onFindTutorialStuff()
    {
        if(_myType == GameType.English)
        {
            sortedObj = _doodleObjs[4];
        } 
        if(_myType == GameType.Game)
        {
            sortedObj = _doodleObjs[27];
        }
        totalToFind = 1;
        _qttToFind = totalToFind;
        _objToFind.text = GetObjToFind;
        if (GameController.CAN_USE_TTS)
        {
            EasyTTSUtil.StopSpeech();
            EasyTTSUtil.SpeechAdd(GetObjWord, 1f, 0.4f, 1f);
        }
    }

    /// <summary>
    /// Sorts the final score into a range label for the timed analytics event; for example, a score
    /// of 150 reports "101 a 200". Counters of 10 or more are reported as "10+".
    /// </summary>
    public override void onEndGame() {
        base.onEndGame();
        string pScore = "0";
        if (ScoreManager.currScore == 0) {
            pScore = "0";
        } else if (ScoreManager.currScore <= 100) {
            pScore = "1 a 100";
        } else if (ScoreManager.currScore <= 200) {
            pScore = "101 a 200";
        } else if (ScoreManager.currScore <= 500) {
            pScore = "201 a 500";
        } else if (ScoreManager.currScore <= 1000) {
            pScore = "501 a 1000";
        } else if (ScoreManager.currScore <= 2000) {
            pScore = "1001 a 2000";
        } else if (ScoreManager.currScore <= 3000) {
            pScore = "2001 a 3000";
        } else if (ScoreManager.currScore <= 10000) {
            pScore = "3001 a 10000";
        } else {
            pScore = "10000+";
        }
        string pPackname = HomePacks.instance.getPackOrderById(_packName).name;
        AnalyticsController.stopTimedEvent("PlayGame_Single", new AParameter[] {
                                            new AParameter("EndGame","Normal"),
                                            new AParameter("Points_Range",pScore),
                                            new AParameter("Tipo",_myType.ToString()),
                                            new AParameter("Pacote",pPackname),
                                            new AParameter("Idioma_Aparelho",LanguageManager.GetWord(GameController.currDeviceLanguage, "txt_language_names")),
                                            new AParameter("Idioma_Jogado",LanguageManager.GetWord(GameController.instance.Global.gameLanguage, "txt_language_names")),
                                            new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString())
                                         });

        AnalyticsController.sendEvent("PlayGame_Single_Hints", 
                                        new AParameter[] {
                                            new AParameter("Localizar",totalClicksHint < 10? totalClicksHint.ToString() : "10+"),
                                            new AParameter("Add_Tempo",totalAddTimes < 10? totalAddTimes.ToString() : "10+"),
                                            new AParameter("Bomba",totalBombs < 10? totalBombs.ToString() : "10+"),
                                            new AParameter("Double",totalDouble < 10? totalDouble.ToString() : "10+")
                                        });

        // Clearing the timer listeners here keeps onEndGame from firing again for this round.
        gameTimeController.onEndTimer.RemoveAllListeners();
    }

	/// <summary>
	/// The animation is set before its object is activated one frame later. The coroutine then
	/// waits a fixed 3.5 seconds before it clears the board, hides the game and shows the end
	/// screen.
	/// </summary>
	protected override IEnumerator timeoutEndGame (float p_timeToEnd = 2f)	{
        spineEndAnimation.AnimationState.SetAnimation(0, "entrada", false);
        yield return new WaitForEndOfFrame();
        spineEndAnimation.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.5f);
        onRemoveAll();
		gameObject.SetActive (false);
		_endGameScreen.onShow (_myType);
		// The onReplay listeners are replaced rather than added to, so one onRestartGame handler
		// remains no matter how many rounds are played.
		_endGameScreen.onReplay.RemoveAllListeners ();
		_endGameScreen.onReplay.AddListener (onRestartGame);
		GameController.instance._currentActive = _endGameScreen.gameObject;
	}
	
	/// <summary>
	/// The object is reactivated before onInit because onInit starts a coroutine, and a coroutine
	/// can't start on an inactive object.
	/// </summary>
	public void onRestartGame()	{
		GameController.instance._currentActive = gameObject;
		gameObject.SetActive (true);
		onInit (_packName);
		_endGameScreen.gameObject.SetActive (false);
	}

    /// <summary>
    /// Marks the game as over and stops the repeating word invoke. It then reports an end of type
    /// Reset, clears the board, resets the active coin buttons under btnhintPos and starts again
    /// through onInit.
    /// </summary>
    public override void onResetMatch() {
        base.onResetMatch();
        GAME_OVER = true;
        IS_PLAYING = false;
        CancelInvoke("repeatWordRoutine");
        string pPackname = HomePacks.instance.getPackOrderById(_packName).name;
        AnalyticsController.stopTimedEvent("PlayGame_Single", new AParameter[] {
                                            new AParameter("EndGame", "Reset"),
                                            new AParameter("Tipo", _myType.ToString()),
                                            new AParameter("Pacote", pPackname),
                                            new AParameter("Idioma_Aparelho",LanguageManager.GetWord(GameController.currDeviceLanguage, "txt_language_names")),
                                            new AParameter("Idioma_Jogado",LanguageManager.GetWord(GameController.instance.Global.gameLanguage, "txt_language_names")),
                                            new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString())
                                         });
        onRemoveAll();
        GameObject btnhints = GameObject.Find("btnhintPos");
        if (btnhints != null)
        {
            GameCoinsBtns[] allCoinsBtns = btnhints.transform.GetComponentsInChildren<GameCoinsBtns>();
            foreach (GameCoinsBtns item in allCoinsBtns)
            {
                // Buttons that are inactive are skipped and keep their current cost and cooldown.
                if (item.gameObject.activeSelf)
                {
                    item.OnReset();
                }
            }
        }
        onInit(_packName);
    }

    protected override void onRemoveAll()
    {
        base.onRemoveAll();
        gameTimeController.onEndTimer.RemoveAllListeners();
    }

    /// <summary>
    /// After setup, the cooldowns of the hint and double buttons are cleared and their overlays
    /// re-checked, through the overrides below.
    /// </summary>
    protected override void onFinishSetup() {
        base.onFinishSetup();
        onHideHints();
        ResetDoubles();
    }

    /// <summary>
    /// Like the other coin-button handlers, this one ignores clicks while the game is paused or
    /// over, then counts the use for the end-of-game report.
    /// </summary>
    public void OnClickCreateDouble() {
        if (GAME_PAUSED || GAME_OVER)
            return;
        SoundManager.PlaySound("FS_Usar Dinheiro");
        totalDouble++;
        CreateDoubles();
    }

    public void onClickMultiKill() {
        if (GAME_PAUSED || GAME_OVER)
            return;
        SoundManager.PlaySound("FS_Usar Dinheiro");
        totalBombs++;
        onStartMultiKillMode();
    }

    protected override void ResetDoubles() {
        base.ResetDoubles();
        _btnDouble.onResetDelay();
    }

    protected override void onHideHints()
    {
        base.onHideHints();
        _btnHint.onResetDelay();
    }

    protected override void onGiveHint()
    {
        base.onGiveHint();
        SoundManager.PlaySound("FS_Dica_1");
    }

    public void OnClickHint() {
        if (GAME_PAUSED || GAME_OVER)
            return;
        SoundManager.PlaySound("FS_Usar Dinheiro");
        totalClicksHint++;
        onGiveHint();
    }

    public void OnClickWord() {
        if (GameController.CAN_USE_TTS && !GAME_PAUSED) {
            EasyTTSUtil.StopSpeech();
            EasyTTSUtil.SpeechAdd(GetObjWord, 1f, 0.4f, 1f);
        }
    }

    /// <summary>
    /// isFirstError is set only here and in onAddPoints, so it is true at the start and again after
    /// every correct find.
    /// </summary>
    bool isFirstError = true;
    /// <summary>
    /// Sound sequence: the first correct find for a target picks one of three base sounds, since
    /// the integer Random.Range(1, 4) returns 1 to 3. Later finds play _var1, then _var2 from that
    /// point on, because the counter is capped at 2.
    /// </summary>
    protected override void onAddPoints()
    {
        isFirstError = true;
        base.onAddPoints();
        SoundManager.PlaySound("FS_Pontos_Contagem_Durante_Jogo_Loop");
        if (currCorrectSound == 0) {
            correctSoundRand = Random.Range(1, 4);
            SoundManager.PlaySound("FS_Acerto_" + correctSoundRand.ToString());
        } else {
            if (currCorrectSound >= 2)
                currCorrectSound = 2;
            SoundManager.PlaySound("FS_Acerto_" + correctSoundRand.ToString() + "_var" + currCorrectSound.ToString());
        }
        currCorrectSound++;
		_feedbackScore.onShow();
		// A correct find while the tutorial is visible starts the real timer and closes the
		// tutorial.
		if (tutorial.gameObject.activeSelf)
		{
			gameTimeController.StartTimer (GameTime);
			showingTutorial = false;
            tutorial.gameObject.SetActive(false);
		}
		// A quarter of timerBonus is passed to setNewTime, so a bonus of 2 gives 0.5.
		if (timerBonus > 0f)
		{
			gameTimeController.setNewTime (0.5f*(timerBonus / 2f));
		}
	}
	
	/// <summary>
	/// Extra time passes 10 to setNewTime and stops the timer alert sound.
	/// </summary>
	public void onAddTime()	{
        if (GAME_PAUSED || GAME_OVER)
            return;
        SoundManager.PlaySound("FS_Usar Dinheiro");
        SoundManager.StopSound("FS_Cronometro_Alerta");
        gameTimeController.setNewTime (10f);
        totalAddTimes++;
    }

    /// <summary>
    /// The first error after a correct find, or the first since this object was created, carries no
    /// penalty. Later errors run the base penalty and pass -0.5 to setNewTime.
    /// </summary>
    protected override void onRemovePoints()
    {
        if (isFirstError)
        {
            isFirstError = false;
            return;
        }
        base.onRemovePoints();
        gameTimeController.setNewTime(-0.5f);
    }

    /// <summary>
    /// The sound counter restarts with each new target, so the next correct find picks a new base
    /// sound.
    /// </summary>
    protected override void onFindStuff()
    {
        base.onFindStuff();
        currCorrectSound = 0;
    }
}
