/*
 * Turns the player's WallCheckController state into FSM events. On entry it gets the controller
 * through the target's parent PlayerController. Unless skipInitialCheck is set, it runs a one-off
 * check that sends eventIfWall or eventIfNotWall and finishes. It then subscribes to OnWallFound,
 * and OnExit removes that handler. With pollWallCheck set, OnUpdate also re-tests the controller
 * each frame. Every match requires the wall to be on the configured side (FrontOrBack accepts
 * either) and to have exactly allowedType.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor.Sensors;

public class WallEvent : PlayerStateAction {

    [CheckForComponent(typeof(PlayerController))]
    public FsmOwnerDefault target;
    WallCheckController _wallCheckCtrl;
    GameObject _target;

    public FsmEvent eventIfWall;
    public FsmEvent eventIfNotWall;
    public FsmBool pollWallCheck;
    public WallType allowedType;
    public Side side;
    public FsmBool skipInitialCheck;
    public FsmGameObject saveInstance;

    /// <summary>
    /// Init may leave _wallCheckCtrl null; the action then finishes without subscribing.
    /// </summary>
    public override void OnEnter() {
        Init();
        if (_wallCheckCtrl == null) {
            Finish();
            return;
        }

        if (!skipInitialCheck.Value)
            Check();

        // The handler is attached after the initial check, so the check's own event goes out
        // before any wall notification can arrive.
        _wallCheckCtrl.OnWallFound += OnWallFound;
    }

    public override void OnExit() {
        if (_wallCheckCtrl != null)
            _wallCheckCtrl.OnWallFound -= OnWallFound;
    }

    public override void OnUpdate() {

        // Polling sends only eventIfWall; a frame with no match sends nothing, whereas Check also
        // has eventIfNotWall.
        if (pollWallCheck.Value) {

            var canSend = false;
            switch (side) {
                case Side.Front:
                canSend = _wallCheckCtrl.CollidingFront && _wallCheckCtrl.FrontWallType == allowedType;
                break;
                case Side.Back:
                canSend = _wallCheckCtrl.CollidingBack && _wallCheckCtrl.BackWallType == allowedType;
                break;
                case Side.FrontOrBack:
                canSend = (_wallCheckCtrl.CollidingFront && _wallCheckCtrl.FrontWallType == allowedType) || 
                        (_wallCheckCtrl.CollidingBack && _wallCheckCtrl.BackWallType == allowedType);
                break;
            }

            if (canSend)
                Fsm.Event(eventIfWall);
        }
    }

    /// <summary>
    /// Initialize class references
    /// </summary>
    void Init() {
		_target = Fsm.GetOwnerDefaultTarget(target);
		if (_target == null) {
			Debug.LogError(LogTag + "_target is null AF");
			return;
		}

		// GetComponentInParent also checks the target itself, so the target may be the player or
		// any child of it.
		var pc = _target.GetComponentInParent<PlayerController>();
		if (pc == null) {
			Debug.LogError(LogTag + "pc is null AF");
			return;
		}
		
		_wallCheckCtrl = pc.GetComponentInChildren<WallCheckController>();
	}

    void Check() {
        if (_wallCheckCtrl == null) {
            Debug.LogError(LogTag + "No WallCheckController found on " + _target.name);
            Finish();
            return;
        }

        var isWall = false;
        switch (side) {
            case Side.Front:
                isWall = _wallCheckCtrl.CollidingFront && _wallCheckCtrl.FrontWallType == allowedType;
                break;
            case Side.Back:
                isWall = _wallCheckCtrl.CollidingBack && _wallCheckCtrl.BackWallType == allowedType;
                break;
            case Side.FrontOrBack:
                isWall = (_wallCheckCtrl.CollidingFront && _wallCheckCtrl.FrontWallType == allowedType) ||
                        (_wallCheckCtrl.CollidingBack && _wallCheckCtrl.BackWallType == allowedType);
                break;
        }

        // Example: with side Back and only the front colliding, isWall is false and eventIfNotWall
        // is sent. An unassigned event is skipped, but Finish still runs.
        var ev = isWall ? eventIfWall : eventIfNotWall;
        if (ev != null)
            Fsm.Event(ev);

        Finish();
    }

    void OnWallFound(object sender, WallCheckController.WallEventArgs e) {
        // A notification for the configured side matches on type alone; one for another side
        // matches only when side is FrontOrBack. Each match stores e.instance in saveInstance,
        // when that variable is set, before eventIfWall is sent.
        if (e.side == side) {
            if (e.type == allowedType) {
                if (saveInstance != null)
                   saveInstance.Value = e.instance;

                Fsm.Event(eventIfWall);
            }
        }
        else {
            if (side == Side.FrontOrBack) {
                if (e.type == allowedType) {
                    if (saveInstance != null)
                        saveInstance.Value = e.instance;

                    Fsm.Event(eventIfWall);
                }
            }
        }
    }
}
