namespace SELVEVIK.NetworkManager
{
    /// <summary>
    /// The operation a node interaction item file is saved for, sent by name with the file in
    /// NetworkManager.SendFileToServerStatic. No caller names a value.
    /// </summary>
    public enum OperationTypeEnum
    {
    }
}
