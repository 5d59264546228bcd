/*
 * Raises the global scriptable event "On Immersive Room Heart Beat" with the user carried by this
 * sync message once the message's data is received.
 */
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;

public struct ImmersiveRoomHeartBeat : ISyncData
{
    private const string heartBeatVariableAddress = "On Immersive Room Heart Beat";
    
    public AppUserShort user;
    
    public ImmersiveRoomHeartBeat(AppUser user)
    {
        this.user = user;
    }
    
    public void OnDataReceived()
    {
        var variableEvent = GlobalScriptableData.GetScriptableEventInvoker<AppUserShort>(heartBeatVariableAddress);
        
        // Do hands the looked-up invoker to Invoke, which raises it with the stored user.
        variableEvent.Do(Invoke);
    }
    
    private void Invoke(ScriptableEventInvoker<AppUserShort> invoker)
    {
        invoker.Invoke(user);
    }
}
