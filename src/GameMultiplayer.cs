/*
 * Runs the two-player, one-device mode of the doodle search game on top of DoodleGame. Player A
 * reuses the inherited target, label, count and score fields, and player B has B-suffixed copies;
 * each player has a timer, score, combo bonus and sound streak. onInit resets both sides behind
 * the lobby, onGameReady starts the grid coroutine and both timers, and onGameStart fills the grid
 * and picks a separate target per player. Taps credit whichever player's category was hit;
 * clearing a target trades time between timers, and either timer ending calls onEndGame, with
 * timeoutEndGame later showing the result screen.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameMultiplayer : DoodleGame {

	public TimeController gameTimeControllerA, gameTimeControllerB;
	public int GameTime;

	public EndGameMulti _endGameScreen;


	public Text _objToFindB, _scoreTextB;
	public SkeletonAnimation spineEndAnimation;

	int _currScoreA, _currScoreB;

	DoodleObject sortedObjA, sortedObjB;
	/// <summary>
	/// Player B's remaining and starting counts for its target; player A uses the inherited
	/// totalToFind and _qttToFind.
	/// </summary>
	int totalToFindB;
	int _qttToFindB;
	public GameObject Lobby;

	//pontuação
	float timerBonusA = 1f;
	/// <summary>
	/// Combo multipliers: each hit adds 0.5, and Update drains them back toward the floor of 1 at
	/// 0.5 per second.
	/// </summary>
	float timerBonusB = 1f;

	public feedbackScore _feedbackScoreA, _feedbackScoreB;


	/// <summary>
	/// Categories of the current targets, kept so onFindStuff can avoid giving both players the
	/// same category.
	/// </summary>
	AssetCategory sortedACat = new AssetCategory(), sortedBCat = new AssetCategory();

	protected Coroutine scoreAddPointsB;

	int currCorrectSoundA = 0, currCorrectSoundB = 0;

	public override void Start(){
		base.Start ();
	}

	protected override void Update() {

		if (DoodleGame.GAME_PAUSED || DoodleGame.GAME_OVER) {
			return;
		}

		// Every touch that begins this frame is tested, so both players can tap at the same time.
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				//if the user touch event phase is TouchPhase.Began

				if (Input.GetTouch(i).phase == TouchPhase.Began){

					Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
					Vector2 touchPos = new Vector2(wp.x, wp.y);

					int layer = LayerMask.NameToLayer("ObjToClick");
					//cast a invisible ray for to know if belong to my object
					Collider2D hit = Physics2D.OverlapPoint(touchPos);
					if (hit != null && hit.gameObject.layer == layer){
						OnClickDoodleObj(hit.gameObject.GetComponent<DoodleObject>());
					}
				}
			}
		}

		// Example: a bonus of 2 falls to 1.5 after one second, and anything at or below 1 snaps to
		// exactly 1.
		if (timerBonusA > 1) {
			timerBonusA = timerBonusA - (Time.deltaTime / 2);
		}else{
			timerBonusA = 1;
		}

		if (timerBonusB > 1) {
			timerBonusB = timerBonusB - (Time.deltaTime / 2);
		}else{
			timerBonusB = 1;
		}

	}


	public override void onInit(string packName){
		base.onInit (packName);

		AnalyticsController.sendTimedEvent ("PlayGame_Multiplayer");

		spineEndAnimation.gameObject.SetActive (false);
		Lobby.SetActive(true);
		_currScoreA = _currScoreB = 0;

		// The B label is cleared and its scale restored because changeWordMultiRoutine tweens that
		// scale.
		_objToFindB.text = string.Empty;
		_objToFindB.transform.localScale = Vector3.one;
		_scoreText.text = "0000";
		_scoreTextB.text = "0000";
		gameTimeControllerA.turnOffClock ();
		gameTimeControllerB.turnOffClock ();
	}

	public void onGameReady() {
		StartCoroutine (createGrid ());
		gameTimeControllerA.StartTimer (GameTime);
		// Either timer finishing ends the whole match; onEndGame and onRemoveAll remove these
		// listeners, so a replay does not stack duplicates.
		gameTimeControllerA.onEndTimer.AddListener (onEndGame);
		gameTimeControllerB.StartTimer (GameTime);
		gameTimeControllerB.onEndTimer.AddListener (onEndGame);
		_feedbackScoreA.setAlpha = 0;
		_feedbackScoreB.setAlpha = 0;

	}

	public override void onEndGame(){
		base.onEndGame ();

		string currScore = "0";
		string currScoreB = "0";

		// Scores are bucketed for analytics; for example, 150 reports "101 a 200" and 10001
		// reports "10000+".
		if (_currScoreA == 0) {
			currScore = "0";
		}else if (_currScoreA <= 100) {
			currScore = "1 a 100";
		}else if (_currScoreA <= 200) {
			currScore = "101 a 200";
		}else if (_currScoreA <= 500) {
			currScore = "201 a 500";
		}else if (_currScoreA <= 1000) {
			currScore = "501 a 1000";
		}else if (_currScoreA <= 2000) {
			currScore = "1001 a 2000";
		}else if (_currScoreA <= 3000) {
			currScore = "2001 a 3000";
		}else if (_currScoreA <= 10000) {
			currScore = "3001 a 10000";
		}else{
			currScore = "10000+";
		}

		if (_currScoreB == 0) {
			currScoreB = "0";
		}else if (_currScoreB <= 100) {
			currScoreB = "1 a 100";
		}else if (_currScoreB <= 200) {
			currScoreB = "101 a 200";
		}else if (_currScoreB <= 500) {
			currScoreB = "201 a 500";
		}else if (_currScoreB <= 1000) {
			currScoreB = "501 a 1000";
		}else if (_currScoreB <= 2000) {
			currScoreB = "1001 a 2000";
		}else if (_currScoreB <= 3000) {
			currScoreB = "2001 a 3000";
		}else if (_currScoreB <= 10000) {
			currScoreB = "3001 a 10000";
		}else{
			currScoreB = "10000+";
		}

		string currPack = HomePacks.instance.getPackOrderById (this._packName).name;

		AnalyticsController.stopTimedEvent ("PlayGame_Multiplayer", new AParameter("EndGame", "Normal"), new AParameter("pontos_Range A", currScore), new AParameter("pontos_Range B", currScoreB), new AParameter("Pacote", currPack), new AParameter ("Idioma_Aparelho", LanguageManager.GetWord (GameController.currDeviceLanguage, "txt_language_names")), new AParameter ("Idioma_Jogado", LanguageManager.GetWord (GameController.instance.Global.gameLanguage, "txt_language_names")), new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString()));

		// Removing both listeners keeps the other timer's end from calling onEndGame a second
		// time.
		gameTimeControllerA.onEndTimer.RemoveAllListeners ();
		gameTimeControllerB.onEndTimer.RemoveAllListeners ();

	}

	protected override IEnumerator timeoutEndGame (float p_timeToEnd=2f){

		// The animation is queued before its object is shown a frame later; the 3.5-second wait
		// lets it play before the result screen.
		spineEndAnimation.AnimationState.SetAnimation (0, "entrada", false);

		yield return new WaitForEndOfFrame ();

		spineEndAnimation.gameObject.SetActive (true);

		yield return  new WaitForSeconds (3.5f);

		onRemoveAll ();
		this.gameObject.SetActive(false);

		_endGameScreen.onInit(_currScoreA, _currScoreB);
		// Listeners are cleared first, so repeated games register onRestartGame only once.
		_endGameScreen.onReplay.RemoveAllListeners();
		_endGameScreen.onReplay.AddListener(onRestartGame);
	
		// Set directly rather than through onAddScreen, so a later GameController.onAddScreen call
		// hides the result screen.
		GameController.instance._currentActive = _endGameScreen.gameObject;
	}

	void onRestartGame(){
		GameController.instance._currentActive = this.gameObject;
		this.gameObject.SetActive(true);
		onInit (_packName);
		_endGameScreen.gameObject.SetActive(false);
	}

	protected override void onRemoveAll(){
		base.onRemoveAll ();

		gameTimeControllerA.onEndTimer.RemoveAllListeners ();
		gameTimeControllerB.onEndTimer.RemoveAllListeners ();
	}

	/// <summary>
	/// The timer reference decides which player cleared a target. That player's timer gets the
	/// target count and the opponent's loses half of it, rounded down by integer division. Example:
	/// a 5-item target passes 5 to the finisher's setNewTime and -2 to the opponent's.
	/// </summary>
	protected override void onFindAll(ref TimeController parm){
		base.onFindAll ();

		int scoreQuantity = 0;

		if (parm == gameTimeControllerA) {
			scoreQuantity = _qttToFind;
			gameTimeControllerB.setNewTime (-(_qttToFind/2));
		} else {
			scoreQuantity = _qttToFindB;
			gameTimeControllerA.setNewTime (-(_qttToFindB/2));
		}

		parm.setNewTime (scoreQuantity);
	}


	//=============
	protected override IEnumerator onGameStart(string _packToLoad, Transform containerGrid) {
		GameController.instance.packsInUse.Clear();
		_gameItens.Clear();
		// "allPacks" draws from every pack toggled on in the home screen; any other name loads
		// only that pack, from Resources at name/name, and uses all of its assets.
		if (_packToLoad == "allPacks") {
	//	modo normal

			List<string> _packActives = new List<string> ();
			foreach (Packs p in HomeScreen.Instance._packs) {
				if (p._myToggle.isOn) {
					_packActives.Add (p.gameObject.name);
					GameController.instance.packsInUse.Add(p);
				}
			}

			foreach (string p in _packActives) {
				GameObject t = Resources.Load<GameObject> (p + "/" + p);
				_packs.Add (t);
			}

			for(int i = 0; i < _qttItens; i++){

				PackBundle _bundle = _packs [Random.Range (0, _packs.Count)].GetComponent<PackBundle> ();
				AssetCategory _asset = _bundle._assets [Random.Range (0, _bundle._assets.Count)];

				// Assets whose first localized name ends with * are redrawn, from the same bundle
				// here.
				while (_asset.localized_name[0][_asset.localized_name[0].Length-1].ToString() == "*"){
					_asset = _bundle._assets [Random.Range (0, _bundle._assets.Count)];
				}

				// Duplicates are avoided only when the drawn bundle has more assets than items
				// needed; otherwise repeats are allowed.
				if (_qttItens < (_bundle._assets.Count)) {
					while (_gameItens.Contains (_asset) || _asset.localized_name[0].EndsWith("*")) {
						_bundle = _packs [Random.Range (0, _packs.Count)].GetComponent<PackBundle> ();
						_asset = _bundle._assets [Random.Range (0, _bundle._assets.Count)];
					}
				}
				_gameItens.Add (_asset);
			}
		} else {
	//		modo solo

			GameObject t = Resources.Load<GameObject> (_packToLoad + "/" + _packToLoad);
			_packs.Add (t);

			foreach (AssetCategory a in _packs [0].GetComponent<PackBundle> ()._assets) {
				_gameItens.Add (a);
			}
			foreach (Packs p in HomeScreen.Instance._packs) {

				if (p.gameObject.name == _packToLoad) {
					GameController.instance.packsInUse.Add(p);
				}
				
			}
		}


		float scaleSize = 3f / Columns;

		_doodleObjs.Clear();

		if (_objsContainer == null) {
			_objsContainer = new GameObject ("Doodles Container");
		}


		// Row spacing comes from the last grid block and the block one row above it.
		distBlocks = Mathf.Abs(gridBlocks[gridBlocks.Count - Columns].transform.position.y - gridBlocks[gridBlocks.Count - Columns*2].transform.position.y );

		yield return new WaitForEndOfFrame();
		for(int i = 0; i < Columns; i++){
			for(int k = 0; k < Lines; k++){
				GameObject tempItem = Instantiate (ObjGenerator);
				tempItem.transform.SetParent(_objsContainer.transform);
				tempItem.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
				tempItem.transform.GetChild (0).localScale = new Vector3 (0.6f, 0.6f, 0.6f);
				// Random.Range on ints excludes the maximum, so the rotation is 0, 90, 180, 270 or
				// 360 degrees.
				tempItem.transform.GetChild (0).eulerAngles = new Vector3 (0, 0, 90 * Random.Range (0, 5));
				DoodleObject script = tempItem.GetComponent<DoodleObject>();
				script._myController = this;
				script._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];
				script.indexColum = i;

				tempItem.layer = LayerMask.NameToLayer ("ObjToClick");

				Transform p = containerGrid.GetChild (0).GetChild (i);
				// Doodles spawn above the screen top, k row spacings higher, and target block
				// Count-(k+1)*Columns+i; with 20 blocks and 4 columns, column 1 targets 17 for k 0
				// and 13 for k 1.
				tempItem.transform.position = new Vector3(p.position.x, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y + (distBlocks* k), p.position.z);
				//this is the positon reference
				script.target = gridBlocks [gridBlocks.Count - ((k * Columns) + Columns) + i].transform.position;
				// The inner loop fills one column at a time, so the previous entry is the doodle
				// below in the same column; the two are linked both ways.
				if (k != 0) {
					_doodleObjs[_doodleObjs.Count - 1].topRef = script;
					script.dowRef = _doodleObjs[_doodleObjs.Count - 1];
				}

				script.onInitObj ();

				_doodleObjs.Add(script);
				yield return new WaitForEndOfFrame();
			}
		}

		onFindStuff (ref sortedObjA);
		onFindStuff (ref sortedObjB);
		onFinishSetup();
		yield break;
	}

	/// <summary>
	/// Picks a random grid doodle as a new target. Comparing the argument to sortedObjA chooses the
	/// player, so the first call, made while both targets are null, serves A. Each side redraws up
	/// to 10 times to avoid the other's category and then keeps the last draw. The count is every
	/// doodle sharing the first localized name, capped by a positive _limitTofind; for example, 7
	/// matches with a limit of 5 gives 5.
	/// </summary>
	protected override void onFindStuff(ref DoodleObject parm){

		DoodleObject newObj = _doodleObjs [Random.Range (0, _doodleObjs.Count)];

		if (parm == sortedObjA) {
			sortedACat = newObj._myCategory;

			int safety = 0;

			// B's category has no names before B's first pick, so the check is skipped then.
			if (sortedBCat.localized_name != null) {
				while (sortedACat.localized_name [0] == sortedBCat.localized_name [0] ) {
				
					newObj = _doodleObjs [Random.Range (0, _doodleObjs.Count)];
					sortedACat = newObj._myCategory;

					safety++;
					if (safety >= 10) {
						Debug.LogWarning ("problema no while");
						break;
					}
				}
			}
		} else {
			
			sortedBCat = newObj._myCategory;
			int safety = 0;
			while (sortedBCat.localized_name [0] == sortedACat.localized_name [0]) {

				newObj = _doodleObjs [Random.Range (0, _doodleObjs.Count)];
				sortedBCat = newObj._myCategory;

				safety++;
				if (safety >= 10) {
					Debug.LogWarning ("problema no while");
					break;
				}
			}
		}




		int count = 0;
		for (int i = 0; (i < _doodleObjs.Count); i++) {
			if (newObj._myCategory.localized_name [0] == _doodleObjs [i]._myCategory.localized_name [0]) {
				count++;
			}
		}
		if (_limitTofind > 0 && count > _limitTofind) {
			count = _limitTofind;
		}

		// Writes the pick back to sortedObjA or sortedObjB through the ref parameter.
		parm = newObj;

		Text textReference = null;
		string s = string.Empty;

		if (parm == sortedObjA) {
			totalToFind = count;
			_qttToFind = totalToFind;
			// The label is the count, an x, and the upper-cased name in the game language; the
			// streak sound restarts for the new target.
			s = totalToFind.ToString () + "x " + parm._myCategory.localized_name [GameController.instance.Global.gameLanguage].ToUpper ();
			textReference = _objToFind;
			currCorrectSoundA = 0;
		} else {
			totalToFindB = count;
			_qttToFindB = totalToFindB;
			s = totalToFindB.ToString () + "x " + parm._myCategory.localized_name [GameController.instance.Global.gameLanguage].ToUpper ();
			textReference = _objToFindB;
			currCorrectSoundB = 0;
		}
		StartCoroutine (changeWordMultiRoutine (textReference, s));

		return;
	}

	/// <summary>
	/// Shrinks the label to nothing over 0.25 seconds, swaps the text while it is hidden, then
	/// grows it back.
	/// </summary>
	IEnumerator changeWordMultiRoutine(Text obj, string s){

		GameObject temp = obj.gameObject;
		NightTweenParams param = new NightTweenParams().Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.transformLocalScale, Vector3.zero);
		NightTween.Create (temp, 0.25f, param);
		yield return new WaitForSeconds (0.25f);

		obj.text = s;

		param = new NightTweenParams().Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.transformLocalScale, Vector3.one);
		NightTween.Create (temp, 0.25f, param);

		yield break;

	}

	public override void OnClickDoodleObj(DoodleObject obj) {

		// Matching uses the first localized name; if both targets share a category after the
		// 10-draw limit, player A gets the hit.
		if (sortedObjA._myCategory.localized_name [0] == obj._myCategory.localized_name [0]) {

			totalToFind -= 1;
			_objToFind.text = totalToFind.ToString () + "x " + sortedObjA._myCategory.localized_name [GameController.instance.Global.gameLanguage].ToUpper ();

			onAddPoints (true);
			_doodleObjs.Remove (obj);
			obj.setNeighborsToNewStatus ();
			obj.onTalkToRef (obj, true);
			obj.AnimateGoodClickFeedback ();
		} else if (sortedObjB._myCategory.localized_name [0] == obj._myCategory.localized_name [0]) {
			totalToFindB -= 1;
			_objToFindB.text = totalToFindB.ToString () + "x " + sortedObjB._myCategory.localized_name [GameController.instance.Global.gameLanguage].ToUpper ();

			onAddPoints (false);
			_doodleObjs.Remove (obj);
			obj.setNeighborsToNewStatus ();
			obj.onTalkToRef (obj, true);
			obj.AnimateGoodClickFeedback ();
		}else{
			obj.AnimateBadClickFeedback ();
			// A miss plays one of three error sounds, because Range(1,4) gives 1 to 3.
			SoundManager.PlaySound ("FS_Erro_"+Random.Range(1,4).ToString(), true, 1f);
		}

		// Both counts are checked after every tap, so a player whose count reaches zero gets time
		// and a fresh target.
		if (totalToFind <= 0) {
			onFindAll (ref gameTimeControllerA );
			onFindStuff (ref sortedObjA);
		}

		if (totalToFindB <= 0) {
			onFindAll (ref gameTimeControllerB );
			onFindStuff (ref sortedObjB);
		}
	}

	/// <summary>
	/// Spawns a replacement in the same column, one row spacing above the given doodle, with a
	/// random category from _gameItens; it is not linked to neighbors here.
	/// </summary>
	public override DoodleObject OnAddNewObj(DoodleObject obj) {

		float scaleSize = 3f / Columns;

		if (_objsContainer == null) {
			_objsContainer = new GameObject ("Doodles Container");
		}

		GameObject tempItem = Instantiate (ObjGenerator);
		tempItem.layer = LayerMask.NameToLayer ("ObjToClick");
		tempItem.transform.SetParent (_objsContainer.transform);
		tempItem.transform.localScale = new Vector3 (scaleSize, scaleSize, scaleSize);
		tempItem.transform.GetChild (0).localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		tempItem.transform.GetChild (0).eulerAngles = new Vector3 (0, 0, 90 * Random.Range (0, 5));
		DoodleObject script = tempItem.GetComponent<DoodleObject> ();
		script._myController = this;
		script._myCategory = _gameItens [Random.Range (0, _gameItens.Count)];
		script.indexColum = obj.indexColum;

		float yPos = obj.transform.position.y + distBlocks;

		Transform p = obj.transform;
		tempItem.transform.position = new Vector3 (p.position.x, yPos, p.position.z);

		_doodleObjs.Add(script);

		script.onInitObj ();

		return script;


	}

	protected override void onAddPoints(bool isPlayer1){
		SoundManager.PlaySound ("FS_Pontos_Contagem_Durante_Jogo_Loop", true, 1f, -1, null);

		if (isPlayer1) {

			// Stopping the running count-up keeps two animations from writing the same text; the
			// new one starts from the score before this hit.
			if (scoreAddPoints != null) {
				StopCoroutine (scoreAddPoints);
			}


			// Example: if points is 100 and the bonus has decayed to 1.3, this hit scores 130 and
			// raises the bonus to 1.8.
			int modifiedPoints = Mathf.RoundToInt (points * timerBonusA);

			scoreAddPoints = StartCoroutine (ScoreManager.onAddNumericScore (_currScoreA, modifiedPoints, _scoreText, 1f));

			_currScoreA += modifiedPoints;
			timerBonusA += 0.5f;

			_feedbackScoreA.onShow ();

			//sounds
			if(currCorrectSoundA == 0){
				SoundManager.PlaySound ("FS_Acerto_1", true, 1f);
			}else{

				// The first hit on a target plays the base sound, the second plays var1, and every
				// later one plays var2.
				if (currCorrectSoundA >= 2) {
					currCorrectSoundA = 2;
				}
			
				SoundManager.PlaySound ("FS_Acerto_1_var"+currCorrectSoundA.ToString(), true, 1f);
			}
			currCorrectSoundA++;
		} else {

			if (scoreAddPointsB != null) {
				StopCoroutine (scoreAddPointsB);
			}


			int modifiedPoints = Mathf.RoundToInt (points * timerBonusB);

			scoreAddPointsB = StartCoroutine (ScoreManager.onAddNumericScore (_currScoreB, modifiedPoints, _scoreTextB, 1f));
			_currScoreB += modifiedPoints;
			timerBonusB += 0.5f;

			_feedbackScoreB.onShow ();

			//sounds
			if(currCorrectSoundB == 0){
				SoundManager.PlaySound ("FS_Acerto_2", true, 1f);
			}else{
				if (currCorrectSoundB >= 2) {
					currCorrectSoundB = 2;
				}
				SoundManager.PlaySound ("FS_Acerto_2_var"+currCorrectSoundB.ToString(), true, 1f);
			}
			currCorrectSoundB++;
		}
	}

	public override void onLeave(){
		string currPack;
		currPack = HomePacks.instance.getPackOrderById (this._packName).name;

		// Leaving reports the game type instead of score ranges.
		AnalyticsController.stopTimedEvent ("PlayGame_Multiplayer", new AParameter("EndGame", "Leave"), new AParameter("Tipo", _myType.ToString()), new AParameter("Pacote", currPack), new AParameter ("Idioma_Aparelho", LanguageManager.GetWord (GameController.currDeviceLanguage, "txt_language_names")), new AParameter ("Idioma_Jogado", LanguageManager.GetWord (GameController.instance.Global.gameLanguage, "txt_language_names")), new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString()));
	}

	public override void onResumeGame(){
		DoodleGame.GAME_PAUSED = false;
	}
}
