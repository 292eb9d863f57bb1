/*
 * Singleton leaderboard panel with world and friends tabs, plus the ScoreList model whose rows it
 * shows. A tab click, or an onEnable call with true, sets tabState and reloads the list. Each load
 * clears the rows, shows InProgressPopup, fetches a JSON string from NetClient, parses it with
 * Score.JsonResult2Scores and appends one row per Score. A failed load hides the progress popup
 * and this panel, then passes the error message to NetworkFailureHandlers.
 */
using System;
using UnityEngine;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;
using FennoBex;
using System.Collections.Generic;
    
public class HighscoreScreen : UIPanelElement{
    private static HighscoreScreen _instance;
    
    private ButtonElement worldButton = new ButtonElement();
    private ButtonElement friendsButton = new ButtonElement();
    private StateControl<Leaderboard> tabState = new StateControl<Leaderboard>();
    
    private ButtonElement backButton = new ButtonElement();
    
    private ScoreList scoreList = new ScoreList();
    
    private HighscoreScreen() {
        
        
        Observable.attachSubMap(this, worldButton,"worldButton");
        worldButton.setLeftClick(new Procedure(delegate() {
            tabState.currentState = Leaderboard.world;
            LoadWorldScore();
        }));
        
        Observable.attachSubMap(this, friendsButton, "friendsButton");
        friendsButton.setLeftClick(new Procedure(delegate() {
            tabState.currentState = Leaderboard.friends;
            LoadSocialScore();
        }));
        Observable.attachSubMap(this, tabState, "tabState");
        tabState.currentState = Leaderboard.world;
        
        // Attached without a name, unlike the other sub-elements.
        Observable.attachSubMap(this, scoreList);
        
        //for testing
        for(int i = 0; i < 20; i++) {
            // Twenty rows, ranks 0 to 19, each with name player and score 300; they stay until the
            // first load clears the list.
            scoreList.AddScore(i, "player", 300);
        }
        
        Observable.attachSubMap(this, backButton, "backButton");
        backButton.setLeftClick(new Procedure(delegate() {
            hidePanel();
        }));
        
        
        setPhysicalBackCallback(new Procedure(
            delegate() {
                hidePanel();
            }
        ));
        
        // Only a true argument resets the tab to world and reloads.
        onEnable = (bool b) =>{
            if(b) {
                tabState.currentState = Leaderboard.world;
                LoadWorldScore();
            }
        };
    }
    
    public static HighscoreScreen instance {
        get { return _instance ?? (_instance = new HighscoreScreen());}
    }
    
    private void LoadWorldScore() {
        // Rows are cleared before the request, so the list stays empty while it is pending.
        scoreList.ClearList();
        InProgressPopup.instance.showPanel();
        // The requested range is fixed at 0 to 19 here.
        Future<string> result = NetClient.instance.GetHighscorePageFromTo(0,19);
        result.onSuccess(new Procedure<string>(delegate(string jsonString) {
            Debug.Log(jsonString);
            List<Score> scores = Score.JsonResult2Scores(jsonString, Leaderboard.world);
            foreach(Score s in scores) {
                scoreList.AddScore(s.rank, s.name, s.score, s.avatarURL);
            }
            // The progress popup is hidden only after every row has been added.
            InProgressPopup.instance.hidePanel();
        }));
        result.onFailure(new Procedure<Exception>(delegate(Exception ex) {
            Debug.Log(ex.Message);
            InProgressPopup.instance.hidePanel();
            // On failure this screen closes as well as the progress popup.
            hidePanel();
            NetworkFailureHandlers.SortJsonErrors(ex.Message);
        }));
    }
    
    private void LoadSocialScore() {
        scoreList.ClearList();
        InProgressPopup.instance.showPanel();
        // Same flow as LoadWorldScore, with the friends request and Leaderboard.friends passed to
        // the parser.
        Future<string> result = NetClient.instance.GetSocialHighscore();
        result.onSuccess(new Procedure<string>(delegate(string jsonString) {
            Debug.Log(jsonString);
            List<Score> scores = Score.JsonResult2Scores(jsonString, Leaderboard.friends);
            foreach(Score s in scores) {
                scoreList.AddScore(s.rank, s.name, s.score, s.avatarURL);
            }
            InProgressPopup.instance.hidePanel();
        }));
        result.onFailure(new Procedure<Exception>(delegate(Exception ex) {
            Debug.Log(ex.Message);
            InProgressPopup.instance.hidePanel();
            hidePanel();
            NetworkFailureHandlers.SortJsonErrors(ex.Message);
        }));
    }
}

/// <summary>
/// Model for the list: rows added to the MutableSeq show through the UISequence it is bound to.
/// </summary>
public class ScoreList : MutableMap<string, object> {
    UISequence<ScoreRow> highscoreList = new UISequence<ScoreRow>();
    
    MutableSeq<ScoreRow> scoreList = new MutableSeq<ScoreRow>();
    
    public ScoreList() {
        Observable.attachSubMap(this, highscoreList, "highscoreList");
        
        highscoreList.setSequence(scoreList);
    }
    
    /// <summary>
    /// avatarUrl defaults to null; the placeholder rows pass none.
    /// </summary>
    public void AddScore(int place, string name, int score, string avatarUrl = null) {
        scoreList.add(new ScoreRow(place, name, score, avatarUrl));
    }
    
    public void ClearList() {
        scoreList.clear();
    }
}
