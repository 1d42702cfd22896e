/*
 * Holds an Avoidable flag for its player and raises BecameEvadable or BecameNotEvadable only when
 * the flag flips. Setting the same value twice raises nothing. PlayerCtrl finds the
 * PlayerController on this object or a parent on first use and caches it.
 */
using System;
using UnityEngine;

public class EvasionTargetController : MonoBehaviour
{
	PlayerController _playerCtrl;
	public PlayerController PlayerCtrl
	{
		get
		{
			if(_playerCtrl == null)
			{
				_playerCtrl = GetComponentInParent<PlayerController>();
			}
			return _playerCtrl;
		}
	}

	public PlayerController CustomTarget { get; set; }

	public CounterType AvoidableBy { get; set; }

	static readonly string LOG = "[EvasionTargetCtrl] ";

	[SerializeField]
	private bool debug;

	public event EventHandler BecameEvadable;
	public event EventHandler BecameNotEvadable;

	bool _avoidable;
	public bool Avoidable
	{
		get
		{
			return _avoidable;
		}
		set
		{
			bool preValue = _avoidable;
			bool newValue = _avoidable = value;
			if(!preValue && newValue == true)
			{
				if(debug)
				{
					Debug.Log(LOG + "Became avoidable.");
				}
				if(BecameEvadable != null)
				{
					BecameEvadable(this, EventArgs.Empty);
				}
			}
			else if(preValue && newValue == false)
			{
				if(debug)
				{
					Debug.Log(LOG + "Became not avoidable.");
				}
				if(BecameNotEvadable != null)
				{
					BecameNotEvadable(this, EventArgs.Empty);
				}
			}
		}
	}

	private void Start()
	{
		// Writes the field directly, so a true set before Start is cleared without raising
		// BecameNotEvadable.
		_avoidable = false;
	}
}
