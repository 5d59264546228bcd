/*
 * Announces that a user left the immersive room by raising the global "On User Leave Immersive
 * Room" scriptable event with the user carried in this message.
 */
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;

public struct LeaveImmersiveRoomMessage : ISyncData
{
    private const string onUserLeaveImmersiveRoomEventAddress = "On User Leave Immersive Room";
    
    public AppUserShort user;

    public LeaveImmersiveRoomMessage(AppUser user)
    {
        this.user = user;
    }
    
    public void OnDataReceived()
    {
        var variableEvent = GlobalScriptableData.GetScriptableEventInvoker<AppUserShort>(onUserLeaveImmersiveRoomEventAddress);
        
        // Do hands the looked-up invoker to Invoke, which passes the stored user to the event's
        // listeners.
        variableEvent.Do(Invoke);
    }

    private void Invoke(ScriptableEventInvoker<AppUserShort> invoker)
    {
        invoker.Invoke(user);
    }
}
