/*
 * Holds the configured special moves and their colours, raises unlock events, and runs one
 * buffered special move at a time. BufferSpecialMove starts a coroutine that checks the player's
 * rage against minAdrenalineRequired. If the rage is enough, the coroutine waits
 * cooldownBetweenMoves, sends the move's FSM event and spends that rage. While a move is pending,
 * canExecuteBufferedMove is false and further requests are dropped.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
  public class SpecialMovesManager : BaseBehaviour {

    [Serializable]
    public class SpecialMove {
      public SpecialMoveType name;
      public Color color;
    }

    public enum SpecialMoveType {
      Uppercut,
      Torpedo,
      SpinKick,
      Stomp
    }

    [Serializable]
    public class SpecialMoveBufferElement {
      public SpecialMoveType type;
      public string fsmEventName;
    }

    public class SpecialMoveUnlockedEventArgs : EventArgs {
      public SpecialMove move;
    }

    public SpecialMove[] specialMoves;

    public bool specialMovesRequireAdrenaline;
    public float minAdrenalineRequired;

    public bool canPerformAnySpecialMove;

    public bool canBufferAnySpecialMove;
    public float cooldownBetweenMoves;
    public bool canExecuteBufferedMove;

    private Coroutine _bufferedMoveExecutor;

    public static SpecialMovesManager Instance { get; private set; }

    public event EventHandler<SpecialMoveUnlockedEventArgs> SpecialMoveUnlocked;
    public event EventHandler AllSpecialMovesUnlocked;

    private bool _awoken;

    void Awake() {
      // Set before the guard, so every Awake reopens buffering.
      canExecuteBufferedMove = true;
      if (_awoken) return;
      _awoken = true;
      Instance = this;
    }

    /// <summary>
    /// While a move is pending, a new one is dropped, not queued.
    /// </summary>
    public void  BufferSpecialMove(PlayerController sender, SpecialMovesManager.SpecialMoveBufferElement moveToBuffer) {
      if (!canExecuteBufferedMove) return;

      canExecuteBufferedMove = false;

      if (_bufferedMoveExecutor == null) {
        _bufferedMoveExecutor = StartCoroutine(ExecuteBufferedMove(sender, moveToBuffer.fsmEventName));
      }
    }

    System.Collections.IEnumerator ExecuteBufferedMove(PlayerController p, string fsmEvent) {
      // Too little rage exits a frame later, once StartCoroutine has stored the executor, and
      // sets canExecuteBufferedMove back to true, so buffering reopens after this.
      if (p.ComboCtrl.rageLevel < minAdrenalineRequired) {
        yield return null;
        _bufferedMoveExecutor = null;
        canExecuteBufferedMove = true;
        yield break;
      }

      yield return new WaitForSeconds(cooldownBetweenMoves);
      p.actionsFsm.SendEvent(fsmEvent);
      // The cost is always minAdrenalineRequired, and it is spent only after the event is sent.
      p.ComboCtrl.RemoveRagePoints(minAdrenalineRequired);
      _bufferedMoveExecutor = null;
      canExecuteBufferedMove = true;
    }

    public SpecialMove GetMove(SpecialMoveType moveName) {
      // Returns null when the type is not in the list. SingleOrDefault throws if the list holds
      // the type twice.
      return specialMoves.SingleOrDefault(m => m.name == moveName);
    }

    public void InvokeSpecialMoveUnlockedEvent(SpecialMoveType move) {
      if (SpecialMoveUnlocked != null) {
        // When the type isn't configured, the event carries null as its move.
        SpecialMoveUnlocked(this, new SpecialMoveUnlockedEventArgs { move = specialMoves.SingleOrDefault(m => m.name == move) });
      }
    }

    public void InvokeAllSpecialMovesUnlockedEvent() {
      if(AllSpecialMovesUnlocked != null) {
        AllSpecialMovesUnlocked(this, EventArgs.Empty);
      }
    }
  }
}
