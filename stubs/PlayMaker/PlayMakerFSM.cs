// Stand-in for PlayMakerFSM (PlayMaker, global namespace): the MonoBehaviour that runs an Fsm with the Unity lifecycle.
// Start starts the Fsm; Update/FixedUpdate/OnGUI and the collision/trigger messages reach the active state's actions (the fixed,
// GUI, collision and trigger ones only when an action set the matching Fsm.Handle* flag). Disabling exits the active state;
// enabling again restarts at the start state. A copy made by Instantiate gets its own copy of the Fsm (in Awake).
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm;
    [System.NonSerialized] private bool fsmStarted;

    public PlayMakerFSM()
    {
        fsm = new Fsm { Owner = this };
    }

    public Fsm Fsm
    {
        get { return fsm; }
    }

    public string FsmName
    {
        get { return fsm.Name; }
        set { fsm.Name = value; }
    }

    public FsmVariables FsmVariables
    {
        get { return fsm.Variables; }
    }

    public FsmState[] FsmStates
    {
        get { return fsm.States; }
    }

    public FsmTransition[] FsmGlobalTransitions
    {
        get { return fsm.GlobalTransitions; }
    }

    public string ActiveStateName
    {
        get { return fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        fsm.Event(eventName);
    }

    public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
    {
        foreach (var candidate in go.GetComponents<PlayMakerFSM>())
            if (candidate.FsmName == fsmName)
                return candidate;
        return null;
    }

    /// <summary>Replaces the Fsm with a copy of the template's (keeping this FSM's name), started at once if this one had started.</summary>
    public void SetFsmTemplate(FsmTemplate template)
    {
        var name = fsm.Name;
        fsm.Stop();
        fsm = template.fsm.Copy(this);
        fsm.Name = name;
        if (fsmStarted && isActiveAndEnabled)
            fsm.Start();
    }

    private void Awake()
    {
        // Instantiate copies the reference to the original's Fsm; the copy needs its own.
        if (fsm.Owner != this)
            fsm = fsm.Copy(this);
    }

    private void Start()
    {
        fsmStarted = true;
        fsm.Start();
    }

    private void OnEnable()
    {
        if (fsmStarted)
            fsm.Start();
    }

    private void OnDisable()
    {
        fsm.Stop();
    }

    private void Update()
    {
        fsm.Update();
    }

    private void FixedUpdate()
    {
        if (fsm.HandleFixedUpdate)
            fsm.RunActions(a => a.OnFixedUpdate());
    }

    private void OnGUI()
    {
        if (fsm.HandleOnGUI)
            fsm.RunActions(a => a.OnGUI());
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (fsm.HandleCollisionEnter)
            fsm.RunActions(a => a.DoCollisionEnter(collision));
    }

    private void OnCollisionStay(Collision collision)
    {
        if (fsm.HandleCollisionStay)
            fsm.RunActions(a => a.DoCollisionStay(collision));
    }

    private void OnCollisionExit(Collision collision)
    {
        if (fsm.HandleCollisionExit)
            fsm.RunActions(a => a.DoCollisionExit(collision));
    }

    private void OnTriggerEnter(Collider other)
    {
        if (fsm.HandleTriggerEnter)
            fsm.RunActions(a => a.DoTriggerEnter(other));
    }

    private void OnTriggerStay(Collider other)
    {
        if (fsm.HandleTriggerStay)
            fsm.RunActions(a => a.DoTriggerStay(other));
    }

    private void OnTriggerExit(Collider other)
    {
        if (fsm.HandleTriggerExit)
            fsm.RunActions(a => a.DoTriggerExit(other));
    }
}
