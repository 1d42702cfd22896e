/*
 * Tracks whether a wall is touching the front and the back of its object, and reports each change
 * as an event. Each of the four Found/Lost methods sets one side's flag, stores the wall type and
 * instance it was given, and raises OnWallFound or OnWallLost with a Side value naming that side.
 * Refresh, from IRefreshable, clears only the flags, so the last stored type and instance stay
 * readable.
 */
using System;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using ZalveLor.Sensors;
using UnityEngine;

public class WallCheckController : MonoBehaviour, IRefreshable
{
	private bool _collidingFrontOrBack;

	private string LOG
	{
		get { return String.Format("[WallCheckController] - {0} - {1} -", (_playerCtrl != null) ? _playerCtrl.name : null, name); }
	}

    public event EventHandler<WallEventArgs> OnWallFound;
    public event EventHandler<WallEventArgs> OnWallLost;

    public bool CollidingFront { get; private set; }
    public WallType FrontWallType { get; private set; }
    public GameObject FrontWallInstance { get; private set; }

    public bool CollidingBack { get; private set; }
    public WallType BackWallType { get; private set; }
    public GameObject BackWallInstance { get; private set; }

    public PlayerController PlayerCtrl
    {
        get
        {
            // Caches the PlayerController found on this object or a parent; Unity's bool test
            // treats a destroyed controller as missing, so it is looked up again.
            return _playerCtrl ? _playerCtrl : _playerCtrl = GetComponentInParent<PlayerController>();
        }
    }

    private PlayerController _playerCtrl;

	public void Refresh()
	{
		_collidingFrontOrBack = false;
		CollidingFront = false;
		CollidingBack = false;
	}

	public void OnFrontWallFound(WallType type, GameObject instance)
	{
		CollidingFront = true;
		FrontWallType = type;
		FrontWallInstance = instance;
        
		if (OnWallFound != null)
			OnWallFound(this, new WallEventArgs {side = Side.Front, type = type, instance = instance});
	}

	public void OnFrontWallLost(WallType type, GameObject instance)
	{
		// A lost wall keeps its type and instance stored, so these name the wall just lost rather
		// than being cleared.
		CollidingFront = false;
		FrontWallType = type;
		FrontWallInstance = instance;
        
		if (OnWallLost != null)
			OnWallLost(this, new WallEventArgs {side = Side.Front, type = type, instance = instance});
	}

	public void OnBackWallFound(WallType type, GameObject instance)
	{
		CollidingBack = true;
		BackWallType = type;
		BackWallInstance = instance;
        
		if (OnWallFound != null)
			OnWallFound(this, new WallEventArgs {side = Side.Back, type = type, instance = instance});
	}

	public void OnBackWallLost(WallType type, GameObject instance)
	{
		CollidingBack = false;
		BackWallType = type;
		BackWallInstance = instance;
        
		if (OnWallLost != null)
			OnWallLost(this, new WallEventArgs {side = Side.Back, type = type, instance = instance});
	}

	public class WallEventArgs : EventArgs
	{
		public Side side;
		public WallType type;
		public GameObject instance;
	}
}
