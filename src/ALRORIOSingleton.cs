using UnityEngine;

/// <summary>
/// Base of the scene managers: gives the scene's one T, found on first use and cached until that
/// object is destroyed (a destroyed object compares equal to null, so it is looked up again).
/// </summary>
public class ALRORIOSingleton<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T _instance;

    //short name, same object as Instance
    public static T I
    {
        get
        {
            return Instance;
        }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();  //find the scene's T and cache it
            }
            return _instance;
        }
    }

}//end ALRORIOSingleton
