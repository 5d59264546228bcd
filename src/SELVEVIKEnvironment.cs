/// <summary>
/// Names three environments, with Prod as the zero and default value.
/// </summary>
[System.Serializable]
public enum SELVEVIKEnvironment
{
    Prod,
    Dev,
    Custom
}
