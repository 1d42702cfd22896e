using ZalveLor;
using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. The shared instance is looked up in the scene the first time
/// it is read while unset or destroyed; subclasses may also assign it.
/// </summary>
public class Singleton<T> : BaseBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected static T mInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public static T Instance
    {
        get { return mInstance; }
    }
}
