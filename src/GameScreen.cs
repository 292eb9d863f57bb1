/*
 * Singleton in-game HUD panel, created on first use of instance, that gameplay code updates
 * through public setters. Most setters write a value into the panel's own keyed map under a text
 * key, while the two sliders and the combo sprites are set directly. Each time onEnable fires, the
 * best score is requested from NetClient. On success it is shown and also copied into the game
 * manager. The option button and the physical back action both call PauseGame.
 */
using UnityEngine;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;
using FennoBex;
using BelteRel.Utilities;

public class GameScreen : UIPanelElement {
	private static GameScreen _instance;
	
	private ButtonElement optionButton = new ButtonElement();
	
	private SpriteElement comboSprite = new SpriteElement();
	private SpriteElement xSprite = new SpriteElement();
	
	private SliderElement coinProgressSlider = new SliderElement();
	private const string levelText = "levelText";
	private const string lineText = "lineText";
	private const string coinText = "coinText";
	private const string scoreText = "scoreText";
	private const string highscoreNameText = "highscoreNameText";
	private const string highscoreText = "highscoreText";
	private SliderElement levelBarSlider = new SliderElement();
	
	private GameScreen() {
		
		Observable.attachSubMap(this, optionButton, "optionButton");
		optionButton.setLeftClick(PauseGame);
		
		//attach display
		Observable.attachSubMap(this,coinProgressSlider, "coinProgressSlider");
		// The coin slider runs from 0 to GameStandard.pointsPerCoin until SetPointsPerCoin
		// replaces the upper bound.
		coinProgressSlider.setMinMax(0,GameStandard.pointsPerCoin);
		coinProgressSlider.setSliderValue(0);
		Observable.attachSubMap(this,levelBarSlider, "levelBarSlider");
		levelBarSlider.setSliderValue(0);
		
		Observable.attachSubMap(this, comboSprite, "comboSprite");
		Observable.attachSubMap(this, xSprite, "xSprite");
		
		TurnOffCombo();
		
		// The bool argument is ignored, so the highscore request goes out on every onEnable call.
		onEnable = (bool b )  =>{
			LoadHighestScore();
		};
		
		setPhysicalBackCallback(PauseGame);
	}
	public static GameScreen instance {
		get { return _instance ?? (_instance = new GameScreen());}
	}
	
	private void PauseGame() {
		GameMain.instance.manager.PauseUnPause();
		GameOptionScreen.instance.showPanel();
	}
	
	/// <summary>
	/// Only success is handled; on failure the highscore labels and the manager's values keep what
	/// they had.
	/// </summary>
	private void LoadHighestScore() {
		Future<Score> future = NetClient.instance.GetHighestScore();
		future.onSuccess( new Procedure<Score>(delegate(Score score) {
			this[highscoreNameText] = score.name;
			this[highscoreText] = score.score;
			
			GameMain.instance.manager.highscore = score.score;
			GameMain.instance.manager.highscoreName = score.name;
			
		}));
	}
	
	public void SetToken(int bal) {
		this[coinText] = bal;
	}
	public void UpdateScore(int score) {
		this[scoreText] = score.ToString();
	}
	public void SetCoinProgress(int pointsNeeded) {
		coinProgressSlider.setSliderValue(pointsNeeded);
	}
	public void UpdateLevel(int level) {
		this[levelText] = level.ToString();
	}
	public void UpdateLineReq(int progress, int total) {
		string lt = progress + " / " + total;
		this[lineText] = lt;
		
		// Example: progress 3 and total 10 show "3 / 10" and set the bar to 0.3; total 0 gives
		// Infinity, or NaN when progress is also 0.
		levelBarSlider.setSliderValue((float)progress/total);
	}
	public void SetCombo(int combo) {
		if(combo <= 0) {
			TurnOffCombo();
		} else {
			
			// Only sprites combo_1 to combo_9 are looked up, so a combo of 12 shows combo_9.
			if(combo > 9) combo = 9;
			
			Sprite comboSp = MySpriteAtlasHolder.instance.UIAtlas.GetSprite("combo_"+combo);
			
			comboSprite.setSprite(comboSp);
			TurnOnCombo();
		}
	}
	private void TurnOffCombo() {
		comboSprite.enabled = false;
		xSprite.enabled = false;
	}
	private void TurnOnCombo() {
		comboSprite.enabled = true;
		xSprite.enabled = true;
	}
	
	public void SetPointsPerCoin(int points) {
		coinProgressSlider.setMinMax(0, points);
	}
}
