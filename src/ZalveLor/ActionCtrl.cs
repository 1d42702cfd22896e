/*
 * Records the name of the action a player is performing. When startAction or endAction is called,
 * it raises ActionStart or ActionEnd with that name so other components can react.
 */
using System;
using UnityEngine;


namespace ZalveLor {
public class ActionEventArgs : System.EventArgs {
  public string actionName;
}

public class ActionCtrl : MonoBehaviour {

  private PlayerController playerCtrl;

  public bool debug;

  private string currActionName;

  void Awake() {
    // Looked up in the parents during Awake. It is only read for its name in the debug log lines.
    this.playerCtrl = this.GetComponentInParent<PlayerController>();
  }

  public event EventHandler<ActionEventArgs> ActionStart;
  public event EventHandler<ActionEventArgs> ActionEnd;

  public void startAction(string actionName) {

    if(debug)
      Debug.LogFormat("[ActionCtrl] - {0} - Starting action {1}.", this.playerCtrl.name, actionName);

    this.currActionName = actionName;

    // generate event
    if(ActionStart != null)
      ActionStart(this, new ActionEventArgs() { actionName = actionName });
  }

  public void endAction(string actionName) {

    if(debug) 
      Debug.LogFormat("[ActionCtrl] - {0} - Ending action {1}.", this.playerCtrl.name, actionName);

    // Cleared whatever name is passed, so ending any action forgets the current one.
    this.currActionName = null;

    // generate event
    if(ActionEnd != null)
      ActionEnd(this, new ActionEventArgs() { actionName = actionName });
  } 

}

}
