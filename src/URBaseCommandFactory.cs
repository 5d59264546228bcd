/*
 * Gives each factory type one shared asset instance that builds and runs commands from a config.
 * Instance is resolved lazily, as the first asset of type T in the "UR Commands Factories"
 * resources folder or a new in-memory one when there is none; any asset that enables afterwards
 * takes its place.
 */
using UnityEngine;

public abstract class URBaseCommandFactory<T, Command, Config> : ScriptableObject
    where T : URBaseCommandFactory<T, Command, Config>
    where Command : URBaseCommand
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                FindOrCreateInstance();
            }

            return instance;
        }
    }

    private static void FindOrCreateInstance()
    {
        T[] availableResources = Resources.LoadAll<T>("UR Commands Factories");

        if (availableResources.Length > 0)
        {
            HandleExistingInstance(availableResources);
            return;
        }

        CreateNewInstance();
    }

    private void OnEnable()
    {
        instance = (T)this;
    }

    private static void CreateNewInstance()
    {
        instance = ScriptableObject.CreateInstance<T>();
    }

    private static void HandleExistingInstance(T[] availableResources)
    {
        instance = availableResources[0];
    }

    protected abstract Command CreateCommand(Config config);

    public void Execute(Config config)
    {
        // The built command validates and registers itself in Execute, so nothing is returned.
        CreateCommand(config).Execute();
    }
}
