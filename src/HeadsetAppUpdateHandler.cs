/*
 * Declares a singleton MonoBehaviour that implements two lifecycle interfaces but adds no members.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class HeadsetAppUpdateHandler : SingletonMonoBehavior<HeadsetAppUpdateHandler>, IOptionalExistenceLifeCycle, ISingletonLifeCycle
{
}
