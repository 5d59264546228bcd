/*
 * Announces that a user joined the immersive room by raising the global "On User Join Immersive
 * Room" scriptable event with the user carried by this sync message.
 */
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;

public struct JoinImmersiveRoomMessage : ISyncData
{
    private const string joinRoomScriptableVariableAddress = "On User Join Immersive Room";
    
    public AppUserShort user;

    public JoinImmersiveRoomMessage(AppUser user)
    {
        this.user = user;
    }
    
    public void OnDataReceived()
    {
        var veriableEvent = GlobalScriptableData.GetScriptableEventInvoker<AppUserShort>(joinRoomScriptableVariableAddress);
        
        // Do hands the looked-up invoker to Invoke, which raises it with the stored user.
        veriableEvent.Do(Invoke);
    }
    
    private void Invoke(ScriptableEventInvoker<AppUserShort> invoker)
    {
        invoker.Invoke(user);
    }
}
