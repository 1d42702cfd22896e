/*
 * Adds gate score over time while a key is held at the gate. The Gate's KeyFound event starts a
 * scoring coroutine for the key's owner, and KeyLost stops it. Handlers are attached in OnEnable
 * and detached in OnDisable, and they rely on Awake having already fetched the gate.
 */
using ZalveLor.Gate;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ZalveLor.Gate.Gate))]
public class GateScoreController : MonoBehaviour
{
    private ZalveLor.Gate.Gate _gate;
    /// <summary>
    /// Holds the handle of the coroutine started by the most recent KeyFound; KeyLost stops that
    /// one.
    /// </summary>
    private Coroutine _scoreUpdater;

    public float updateTime;

    public int scoreIncrement;

    private void Awake()
    {
        _gate = this.GetComponent<ZalveLor.Gate.Gate>();
    }

    private void OnEnable()
    {
        _gate.KeyFound += OnKeyFound;
        _gate.KeyLost += OnKeyLost;

    }

    private void OnDisable()
    {
        _gate.KeyFound -= OnKeyFound;
        _gate.KeyLost -= OnKeyLost;
    }

    private void OnKeyFound(object sender, GateKeyEventArgs gateKeyEventArgs)
    {
        PlayerController pController = gateKeyEventArgs.ownerPlayer;

        _scoreUpdater = StartCoroutine(UpdateScore(pController));
    }

    private void OnKeyLost(object sender, GateKeyEventArgs gateKeyEventArgs)
    {
        StopCoroutine(_scoreUpdater);
    }

    /// <summary>
    /// Loops until stopped. It adds scoreIncrement at once and then after every updateTime seconds,
    /// and the owner's GameObject name picks which score record is raised. Example: updateTime 0.5
    /// and scoreIncrement 10 give 10 at once, then 20 per second.
    /// </summary>
    IEnumerator UpdateScore(PlayerController pc)
    {
        while (true)
        {
            switch (pc.name)
            {
                case "Rhino":
                    ZalveLor.SuperScoreGgiaManager.Instance.RhinoScoreGgia.GateScore += scoreIncrement;
                    break;

                case "MetalRhino":
                    ZalveLor.SuperScoreGgiaManager.Instance.MetalRhinoScoreGgia.GateScore += scoreIncrement;
                    break;

                default:
                    // Any other name only logs a message and adds nothing.
                    Debug.Log("Diocan anche qui non è ne rhino ne metalrhino");
                    break;
            }

            // WaitForSeconds follows scaled time, so a timeScale of 0 also pauses scoring.
            yield return new WaitForSeconds(updateTime);
        }
    }
}
