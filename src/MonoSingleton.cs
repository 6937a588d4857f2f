using UnityEngine;

/// <summary>
/// One live instance per type: Instance returns it, or makes a new GameObject holding T.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        init();
    }

    protected virtual void init()
    {
    }

    protected virtual void OnApplicationQuit()
    {
    }
}
