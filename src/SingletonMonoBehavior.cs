using UnityEngine;

/// <summary>
/// Base of the managers that stand once. The first instance to wake is the one Instance returns (while
/// it stands active) and
/// the only one that runs OnAwake and ClearOnDestroy; a later one is left unregistered. The
/// lifecycle interfaces of the deriving class add the rest: ISingletonLifeCycle destroys the later
/// one, IApplicationExistenceLifeCycle keeps the instance across scene loads, and
/// IOptionalExistenceLifeCycle lets Instance be null when no instance stands, where the others get
/// one made on first use.
/// </summary>
public abstract class SingletonMonoBehavior<T> : MonoBehaviour where T : SingletonMonoBehavior<T>
{
    private static T instance;

    /// <summary>
    /// Whether an instance stands, without making one.
    /// </summary>
    public static bool HasInstance => Find() != null;

    /// <summary>
    /// The registered instance, else the first one in the scene; with none, a new GameObject holding
    /// T, unless T is of optional existence.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (Find() == null && !typeof(IOptionalExistenceLifeCycle).IsAssignableFrom(typeof(T)))
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// A class that declares its own Awake never registers here, so the scene is searched for it;
    /// a registered instance whose object no longer stands active (a hidden copy, as the twin
    /// cache's template) gives way to one that does.
    /// </summary>
    private static T Find()
    {
        if (instance == null || !instance.gameObject.activeInHierarchy)
        {
            instance = FindObjectOfType<T>() ?? instance;
        }
        return instance;
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            if (this is ISingletonLifeCycle)
            {
                Destroy(gameObject);
            }
            return;
        }

        instance = (T)this;
        if (this is IApplicationExistenceLifeCycle)
        {
            DontDestroyOnLoad(gameObject);
        }
        OnAwake();
    }

    /// <summary>
    /// Runs once, on the registered instance, when it wakes.
    /// </summary>
    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            ClearOnDestroy();
            instance = null;
        }
    }

    /// <summary>
    /// Undoes what OnAwake hooked up, when the registered instance is destroyed.
    /// </summary>
    protected virtual void ClearOnDestroy()
    {
    }
}
