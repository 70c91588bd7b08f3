using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T _instance;

    // Object to synchronously access object for requested type.
    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

    public static T I
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // if the duplicated received is an object without this singleton, it doesn't matter,
                    // because we are going to destroy this instance of object, we just for it was duplicated                     
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "~" + typeof(T).ToString();
                        DontDestroyOnLoad(singleton);
                    }


                }

                return _instance;
            }
        }
    }

    public virtual void ResetSingleton()
    {

    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }
}
