/*
 * Shows an end-of-round score tally for two sides, rhinos and metal rhinos, once
 * ZalveLor.SceneManager raises SceneLoaded. onSceneLoaded passes the static rhinoScore and
 * metalRhinoScore to showScore. showScore turns counts into points and runs incrementalNumber on
 * each row's two Text fields side by side. Start clears every text and hides the restart button,
 * and the tally ends by showing the button again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalveLor;

public class ScoreManager : MonoBehaviour
{
    [System.Serializable]
    public class PlayerScoreTexts
    {
        public UnityEngine.UI.Text sheepKilled;
        public UnityEngine.UI.Text playerKilled;
        public UnityEngine.UI.Text lifeRemaining;
        public UnityEngine.UI.Text total;
    }

    /// <summary>
    /// onSceneLoaded reads these at the moment SceneLoaded fires, so they must be filled before
    /// that event.
    /// </summary>
    public static Score rhinoScore;
    public static Score metalRhinoScore;

    public RectTransform restartButton;

    public PlayerScoreTexts rhinosTexts;
    public PlayerScoreTexts metalRhinosTexts;

    bool canContinue;

    private void Start()
    {
        enabled = false;

        restartButton.gameObject.SetActive(false);
        resetScores();

        // The events are static, so OnDestroy must remove these handlers or a destroyed manager
        // would keep receiving them.
        SceneManager.SceneLoaded += onSceneLoaded;
        SceneManager.SceneUnload += onSceneUnload;
    }

    private void OnDestroy()
    {
        SceneManager.SceneLoaded -= onSceneLoaded;
        SceneManager.SceneUnload -= onSceneUnload;
    }

    void resetScores()
    {
        rhinosTexts.sheepKilled.text = string.Empty;
        rhinosTexts.playerKilled.text = string.Empty;
        rhinosTexts.lifeRemaining.text = string.Empty;
        rhinosTexts.total.text = string.Empty;

        metalRhinosTexts.sheepKilled.text = string.Empty;
        metalRhinosTexts.playerKilled.text = string.Empty;
        metalRhinosTexts.lifeRemaining.text = string.Empty;
        metalRhinosTexts.total.text = string.Empty;
    }

    IEnumerator showScore(Score rhinoScore, Score metalRhinoScore)
    {

        // Points are a count times a Score constant, e.g. 3 sheep give 3 × SHEEP_KILL_SCORE; each
        // total is the sum of its side's three products.
        int rhinoSheepKilled = rhinoScore.sheepKilled * Score.SHEEP_KILL_SCORE;
        int rhinoPlayerKilled = rhinoScore.playerKilled * Score.PLAYER_KILL_SCORE;
        int rhinoLifeRemaining = rhinoScore.lifeRemaining * Score.LIFE_SCORE_MULTIPLIER;
        int rhinoTotal = rhinoSheepKilled + rhinoPlayerKilled + rhinoLifeRemaining;

        int metalRhinoSheepKilled = metalRhinoScore.sheepKilled * Score.SHEEP_KILL_SCORE;
        int metalRhinoPlayerKilled = metalRhinoScore.playerKilled * Score.PLAYER_KILL_SCORE;
        int metalRhinoLifeRemaining = metalRhinoScore.lifeRemaining * Score.LIFE_SCORE_MULTIPLIER;
        int metalRhinoTotal = metalRhinoSheepKilled + metalRhinoPlayerKilled + metalRhinoLifeRemaining;

        yield return new WaitForSeconds(1f);

        // The rhino count-up is started without waiting and the metal rhino one is awaited; both
        // last 0.8 s, so they finish together. Rows follow with 0.5 s gaps, about 7.2 s in all: 1
        // + 4 × 0.8 + 3 × 0.5 + 1.5.
        StartCoroutine(incrementalNumber(rhinosTexts.sheepKilled, rhinoSheepKilled, .8f));
        yield return StartCoroutine(incrementalNumber(metalRhinosTexts.sheepKilled, metalRhinoSheepKilled, .8f));
        yield return new WaitForSeconds(.5f);
        StartCoroutine(incrementalNumber(rhinosTexts.playerKilled, rhinoPlayerKilled, .8f));
        yield return StartCoroutine(incrementalNumber(metalRhinosTexts.playerKilled, metalRhinoPlayerKilled, .8f));
        yield return new WaitForSeconds(.5f);
        StartCoroutine(incrementalNumber(rhinosTexts.lifeRemaining, rhinoLifeRemaining, .8f));
        yield return StartCoroutine(incrementalNumber(metalRhinosTexts.lifeRemaining, metalRhinoLifeRemaining, .8f));
        yield return new WaitForSeconds(.5f);
        StartCoroutine(incrementalNumber(rhinosTexts.total, rhinoTotal, .8f));
        yield return StartCoroutine(incrementalNumber(metalRhinosTexts.total, metalRhinoTotal, .8f));
        yield return new WaitForSeconds(1.5f);

        canContinue = true;
        restartButton.gameObject.SetActive(true);

    }

    /// <summary>
    /// Counts up linearly from 0 to value over time seconds, e.g. 400 over 0.8 s shows 200 at t =
    /// 0.4.
    /// </summary>
    public IEnumerator incrementalNumber(UnityEngine.UI.Text text, int value, float time) {
        text.text = "0";

        // t advances with scaled Time.deltaTime, so the count stalls while Time.timeScale is 0; a
        // time of 0 or less skips the loop and shows the value at once.
        for (float t = 0; t < time; t += Time.deltaTime) {
            yield return null;

            // The cast truncates, and t here still holds its value from before this frame's step,
            // so the shown number lags one frame.
            int incrementalValue = (int) (value * t / time);
            text.text = incrementalValue.ToString();
        }
        // The loop stops once t reaches time without drawing the full value, so the exact final
        // value is set here.
        text.text = value.ToString();
    }

    private void onSceneLoaded(SceneEventArgs args)
    {
        enabled = true;
        StartCoroutine(showScore(rhinoScore, metalRhinoScore));
    }

    private void onSceneUnload(SceneEventArgs args)
    {
        enabled = false;
    }

}
