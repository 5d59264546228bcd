/*
 * Holds the application's icon slots as serialized IconPrefab fields, which are assigned in the
 * Inspector, and resolves them by an AppIcons.Type value. Get is one switch that ties each enum
 * member other than None to exactly one field and returns that field's current reference.
 * GetSprite calls Get and then reads the slot's Image, so every icon lookup goes through that
 * single switch. The fields are split into two blocks around the methods, but both blocks are
 * serialized the same way. The only state is the set of slot references that Unity fills when the
 * asset loads.
 */
using System;
using UnityEngine;

/// <summary>
/// Catalogue of icon slots filled in the Inspector. Each field maps to one Type member through Get,
/// so adding an icon means adding the field, the enum member and the case together.
/// </summary>
[Serializable]
public class AppIcons {
    /// <summary>
    /// Unity serializes each public field of this class under its field name. Renaming a field
    /// makes existing assets lose the IconPrefab assigned to it, while reordering fields only
    /// changes the order in which the Inspector shows them.
    /// </summary>
    public IconPrefab logo;
    public IconPrefab knowledgeBaseSelected;
    public IconPrefab knowledgeBaseUnselected;
    public IconPrefab camcorderSelected;
    public IconPrefab camcorderUnselected;
    /// <summary>
    /// This slot is reached through Type.CamcorderOff, which has the value 70 in the enum. It is
    /// not reached through a member placed next to CamcorderSelected and CamcorderUnselected.
    /// </summary>
    public IconPrefab camcorderOff;
    public IconPrefab virtualRoomUnselected;
    public IconPrefab virtualRoomSelected;
    public IconPrefab project;
    public IconPrefab folder;
    public IconPrefab procedure;
    public IconPrefab media;
    public IconPrefab help;
    public IconPrefab notification;
    public IconPrefab search;
    public IconPrefab history;
    public IconPrefab phone;
    public IconPrefab createMeeting;
    public IconPrefab favoriteSelected;
    public IconPrefab favoriteUnselected;
    public IconPrefab ratingSelected;
    public IconPrefab ratingUnselected;
    public IconPrefab chevronDown;
    public IconPrefab leave;
    public IconPrefab add;
    public IconPrefab escape;
    public IconPrefab join;
    public IconPrefab sitePrep;
    public IconPrefab more;
    public IconPrefab calendar;
    /// <summary>
    /// HandCursor, CheckMark, InputFieldCursor and Model3D are spelled exactly like their enum
    /// members. Get returns these by their bare names, so the field and the member must both keep
    /// this spelling for the case to compile.
    /// </summary>
    public IconPrefab HandCursor;
    public IconPrefab CheckMark;
    public IconPrefab play;
    public IconPrefab pause;
    public IconPrefab trash;
    public IconPrefab loading;
    public IconPrefab user;
    public IconPrefab unread;
    public IconPrefab dot;
    public IconPrefab password;
    public IconPrefab InputFieldCursor;
    public IconPrefab supportSelected;
    public IconPrefab supportUnselected;
    public IconPrefab chat;
    public IconPrefab multipleUsers;
    public IconPrefab microphone;
    /// <summary>
    /// This slot is reached through Type.MicrophoneOff, whose value is 69. Microphone is 45, so the
    /// two members are not adjacent even though the two fields are.
    /// </summary>
    public IconPrefab microphoneOff;
    public IconPrefab shareScreen;
    public IconPrefab settings;
    public IconPrefab minimizeCall;
    public IconPrefab eye;
    public IconPrefab attachFile;
    public IconPrefab beacon;
    public IconPrefab draw;
    public IconPrefab pin;
    public IconPrefab send;
    public IconPrefab share;
    public IconPrefab undo;
    public IconPrefab eyeOff;
    public IconPrefab Model3D;
    public IconPrefab read;
    public IconPrefab maximizeFullscreen;
    public IconPrefab grid;
    public IconPrefab duplicate;
    public IconPrefab cursor;
    public IconPrefab move;
    public IconPrefab rotate;
    public IconPrefab exportToExcel;
    public IconPrefab caption;
    public IconPrefab closeCaption;
    public IconPrefab info;
    public IconPrefab refresh;
    public IconPrefab xray;
    public IconPrefab slicer;
    public IconPrefab subsystems;
    public IconPrefab partsCatalog;
    public IconPrefab hotSpots;
    public IconPrefab pinFilled;
    public IconPrefab ungroup;
    public IconPrefab operations;
    public IconPrefab image;
    public IconPrefab video;
    public IconPrefab pdf;
    public IconPrefab sound;
    public IconPrefab soundOff;
    public IconPrefab nextStep;
    public IconPrefab dragPanel;
    public IconPrefab bluetooth;
    public IconPrefab save;
    public IconPrefab frame;
    public IconPrefab xr;
    public IconPrefab attach;
    public IconPrefab detach;
    public IconPrefab download;
    public IconPrefab measure;
    public IconPrefab bug;
    public IconPrefab immersiveRoom; 
    public IconPrefab lowSignal;
    public IconPrefab noSignal;
    public IconPrefab design;
    public IconPrefab select;
    public IconPrefab stopShareScreen;
    public IconPrefab admission;
    public IconPrefab environment;
    public IconPrefab clock;
    public IconPrefab owner;
    public IconPrefab blur;
    public IconPrefab workspace;
    public IconPrefab camera;
    public IconPrefab palette;
    public IconPrefab book;
    public IconPrefab platformAndroid;
    public IconPrefab platformWindows;
    public IconPrefab platformMac;
    public IconPrefab platformHololens;
    public IconPrefab platformIos;
    public IconPrefab noiseSuppress;
    public IconPrefab bookmark;
    public IconPrefab bookmarkOutline;
    public IconPrefab warning;
    public IconPrefab bookmarkFavorite;
    public IconPrefab toolbox;
    public IconPrefab splitScreen;
    public IconPrefab arrow;
    public IconPrefab home;
    public IconPrefab lockClosed;
    public IconPrefab modelVisibility;
    public IconPrefab playCircle;
    public IconPrefab extract;
    public IconPrefab flashlightOn;
    public IconPrefab flashlightOff;
    public IconPrefab activator;
    /// <summary>
    /// This ends the first block. Its fields correspond one to one with the enum values 1 through
    /// 133, from Logo up to ArrowPointer.
    /// </summary>
    public IconPrefab arrowPointer;
    
    /// <summary>
    /// Unity stores enum fields as their integer value, so inserting or reordering members here
    /// changes which icon saved assets and prefabs point to. Add new members only at the end. The
    /// order here does not follow the field order above (MicrophoneOff and CamcorderOff sit later),
    /// so don't line the two lists up by position.
    /// </summary>
    public enum Type {
        /// <summary>
        /// None has no case in Get and falls to the default, so it yields null.
        /// </summary>
        None,
        /// <summary>
        /// None takes the value 0, so Logo is 1, and each later member here is its position after
        /// None. For example, Microphone is 45, CloseCaption is 68 and ArrowPointer is 133.
        /// </summary>
        Logo,
        KnowledgeBaseSelected,
        KnowledgeBaseUnselected,
        CamcorderSelected,
        CamcorderUnselected,
        VirtualRoomUnselected,
        VirtualRoomSelected,
        Project,
        Folder,
        Procedure,
        Media,
        Help,
        Notification,
        Search,
        History,
        Phone,
        CreateMeeting,
        FavoriteSelected,
        FavoriteUnselected,
        RatingSelected,
        RatingUnselected,
        ChevronDown,
        Leave,
        Add,
        Escape,
        Join,
        SitePrep,
        More,
        Calendar,
        HandCursor,
        CheckMark,
        Play,
        Pause,
        Trash,
        Loading,
        User,
        Unread,
        Dot,
        Password,
        InputFieldCursor,
        SupportSelected,
        SupportUnselected,
        Chat,
        MultipleUsers,
        Microphone,
        ShareScreen,
        Settings,
        MinimizeCall,
        Eye,
        AttachFile,
        Beacon,
        Draw,
        Pin,
        Send,
        Share,
        Undo,
        EyeOff,
        Model3D,
        Read,
        MaximizeFullscreen,
        Grid,
        Duplicate,
        Cursor,
        Move,
        Rotate,
        ExportToExcel,
        Caption,
        CloseCaption,
        /// <summary>
        /// MicrophoneOff is 69 and CamcorderOff is 70. If one member were inserted anywhere above
        /// this point, CamcorderOff would become 71. An asset that stored 70 would then resolve to
        /// MicrophoneOff and show the wrong icon without any error.
        /// </summary>
        MicrophoneOff,
        CamcorderOff,
        Info,
        Refresh,
        Xray,
        Slicer,
        Subsystems,
        PartsCatalog,
        HotSpots,
        PinFilled,
        Ungroup,
        Operations,
        Image,
        Video,
        Pdf,
        Sound,
        SoundOff,
        NextStep,
        DragPanel,
        Bluetooth,
        Save,
        Frame,
        Xr,
        Attach,
        Detach,
        Download,
        Measure,
        Bug,
        ImmersiveRoom,
        LowSignal,
        NoSignal,
        Design,
        Select,
        StopShareScreen,
        Admission,
        Environment,
        Clock,
        Owner,
        Blur,
        Workspace,
        Camera,
        Palette,
        Book,
        PlatformAndroid,
        PlatformWindows,
        PlatformMac,
        PlatformHololens,
        PlatformIos,
        NoiseSuppress,
        Bookmark,
        BookmarkOutline,
        Warning,
        BookmarkFavorite,
        Toolbox,
        SplitScreen,
        Arrow,
        Home,
        LockClosed,
        ModelVisibility,
        PlayCircle,
        Extract,
        FlashlightOn,
        FlashlightOff,
        Activator,
        ArrowPointer,
        /// <summary>
        /// These two members were appended at the end, which keeps every earlier stored value
        /// unchanged. Their fields are declared at the bottom of the class.
        /// </summary>
        DigitalTwinGrid,
        /// <summary>
        /// DigitalTwinGrid is 134 and VoiceCommands is 135. They follow ArrowPointer directly, so
        /// none of the values from 1 through 133 move.
        /// </summary>
        VoiceCommands,
        /// <summary>
        /// The icons the knowledge base, call, schedule and menu views name, appended after the
        /// two above; their fields follow those two at the bottom of the class.
        /// </summary>
        IconChevronsRight,
        /// <summary>
        /// IconChevronsRight is 136, so this member is 137. The run continues without gaps and ends
        /// with Stop at 164.
        /// </summary>
        RemoveFromFavorites,
        DigitalTwin,
        Guide,
        SOP,
        Documentation,
        WORKORDER_FILLED,
        DESKTOP_CASE,
        SORT_VALUES_NEWST_OLDEST,
        READ_TUTORIAL,
        SWITCH_CAMERA_LATEST,
        /// <summary>
        /// thumbnail and google are lowercase enum members. Each has a field of the same name in
        /// the second block, and Get returns that field by the bare name.
        /// </summary>
        thumbnail,
        restore_site_icon,
        RocketLaunch,
        /// <summary>
        /// The spellings here and in the upper-case members above are used exactly as they stand.
        /// Each one is matched by its own case in Get.
        /// </summary>
        FreeFormProcedurev2,
        UprightDiagram,
        BrokenFile,
        google,
        Unstar,
        RemoteSupport,
        Logout,
        Mail,
        Close,
        KnowledgeBase_BuildingBlock,
        I_KB_ScriptableProcedure,
        Link,
        Explode,
        Unlock,
        Stop,
        /// <summary>
        /// The parts list menu's Hide and Copy name(s) icons and the AR menu's Place AR and Open AR
        /// icons, appended after the ones above.
        /// </summary>
        Hide,
        Copy,
        Ar_stage_place,
        /// <summary>
        /// VisibleOff is 168, the highest value. Any Type value above 168 or below 1 reaches the
        /// default branch of Get.
        /// </summary>
        VisibleOff,
    }

    /// <summary>
    /// Maps a Type to its slot. This returns null for None or an out-of-range cast. It also returns
    /// null for a slot Unity serialized as null. Callers must handle null.
    /// </summary>
    public IconPrefab Get (Type type) {
        // Each case returns the field's reference directly, with no table or cache in between. If
        // a member is added to Type without a case here, the compiler does not complain and Get
        // returns null for it through the default branch. The enum member, the field and the case
        // therefore have to be added together.
        switch (type) {
            // The case labels name the enum member with the full AppIcons.Type qualifier, while
            // each return names the field. When a member and a field share a name, such as
            // HandCursor or Model3D, this keeps the label and the returned value apart.
            case AppIcons.Type.Logo: return logo;
            case AppIcons.Type.KnowledgeBaseSelected: return knowledgeBaseSelected;
            case AppIcons.Type.KnowledgeBaseUnselected: return knowledgeBaseUnselected;
            case AppIcons.Type.CamcorderSelected: return camcorderSelected;
            case AppIcons.Type.CamcorderUnselected: return camcorderUnselected;
            case AppIcons.Type.VirtualRoomUnselected: return virtualRoomUnselected;
            case AppIcons.Type.VirtualRoomSelected: return virtualRoomSelected;
            case AppIcons.Type.Project: return project;
            case AppIcons.Type.Folder: return folder;
            case AppIcons.Type.Procedure: return procedure;
            case AppIcons.Type.Media: return media;
            case AppIcons.Type.Help: return help;
            case AppIcons.Type.Notification: return notification;
            case AppIcons.Type.Search: return search;
            case AppIcons.Type.History: return history;
            case AppIcons.Type.Phone: return phone;
            case AppIcons.Type.CreateMeeting: return createMeeting;
            case AppIcons.Type.FavoriteSelected: return favoriteSelected;
            case AppIcons.Type.FavoriteUnselected: return favoriteUnselected;
            case AppIcons.Type.RatingSelected: return ratingSelected;
            case AppIcons.Type.RatingUnselected: return ratingUnselected;
            case AppIcons.Type.ChevronDown: return chevronDown;
            case AppIcons.Type.Leave: return leave;
            case AppIcons.Type.Add: return add;
            case AppIcons.Type.Escape: return escape;
            case AppIcons.Type.Join: return join;
            case AppIcons.Type.SitePrep: return sitePrep;
            case AppIcons.Type.More: return more;
            case AppIcons.Type.Calendar: return calendar;
            case AppIcons.Type.HandCursor: return HandCursor;
            case AppIcons.Type.CheckMark: return CheckMark;
            case AppIcons.Type.Play: return play;
            case AppIcons.Type.Pause: return pause;
            case AppIcons.Type.Trash: return trash;
            case AppIcons.Type.Loading: return loading;
            case AppIcons.Type.User: return user;
            case AppIcons.Type.Unread: return unread;
            case AppIcons.Type.Dot: return dot;
            case AppIcons.Type.Password: return password;
            case AppIcons.Type.InputFieldCursor: return InputFieldCursor;
            case AppIcons.Type.SupportSelected: return supportSelected;
            case AppIcons.Type.SupportUnselected: return supportUnselected;
            case AppIcons.Type.Chat: return chat;
            case AppIcons.Type.MultipleUsers: return multipleUsers;
            case AppIcons.Type.Microphone: return microphone;
            case AppIcons.Type.ShareScreen: return shareScreen;
            case AppIcons.Type.Settings: return settings;
            case AppIcons.Type.MinimizeCall: return minimizeCall;
            case AppIcons.Type.Eye: return eye;
            case AppIcons.Type.AttachFile: return attachFile;
            case AppIcons.Type.Beacon: return beacon;
            case AppIcons.Type.Draw: return draw;
            case AppIcons.Type.Pin: return pin;
            case AppIcons.Type.Send: return send;
            case AppIcons.Type.Share: return share;
            case AppIcons.Type.Undo: return undo;
            case AppIcons.Type.EyeOff: return eyeOff;
            case AppIcons.Type.Model3D: return Model3D;
            case AppIcons.Type.Read: return read;
            case AppIcons.Type.MaximizeFullscreen: return maximizeFullscreen;
            case AppIcons.Type.Grid: return grid;
            case AppIcons.Type.Duplicate: return duplicate;
            case AppIcons.Type.Cursor: return cursor;
            case AppIcons.Type.Move: return move;
            case AppIcons.Type.Rotate: return rotate;
            case AppIcons.Type.ExportToExcel: return exportToExcel;
            case AppIcons.Type.Caption: return caption;
            case AppIcons.Type.CloseCaption: return closeCaption;
            // These two cases follow the enum's order rather than the order of the field
            // declarations. As a result, the fields they return are declared near the top of the
            // class, next to microphone and camcorderSelected.
            case AppIcons.Type.MicrophoneOff: return microphoneOff;
            case AppIcons.Type.CamcorderOff: return camcorderOff;
            case AppIcons.Type.Info: return info;
            case AppIcons.Type.Refresh: return refresh;
            case AppIcons.Type.Xray: return xray;
            case AppIcons.Type.Slicer: return slicer;
            case AppIcons.Type.Subsystems: return subsystems;
            case AppIcons.Type.PartsCatalog: return partsCatalog;
            case AppIcons.Type.HotSpots: return hotSpots;
            case AppIcons.Type.PinFilled: return pinFilled;
            case AppIcons.Type.Ungroup: return ungroup;
            case AppIcons.Type.Operations: return operations;
            case AppIcons.Type.Image: return image;
            case AppIcons.Type.Video: return video;
            case AppIcons.Type.Pdf: return pdf;
            case AppIcons.Type.Sound: return sound;
            case AppIcons.Type.SoundOff: return soundOff;
            case AppIcons.Type.NextStep: return nextStep;
            case AppIcons.Type.DragPanel: return dragPanel;
            case AppIcons.Type.Bluetooth: return bluetooth;
            case AppIcons.Type.Save: return save;
            case AppIcons.Type.Frame: return frame;
            case AppIcons.Type.Xr: return xr;
            case AppIcons.Type.Attach: return attach;
            case AppIcons.Type.Detach: return detach;
            case AppIcons.Type.Download: return download;
            case AppIcons.Type.Measure: return measure;
            case AppIcons.Type.Bug: return bug;
            case AppIcons.Type.ImmersiveRoom: return immersiveRoom;
            case AppIcons.Type.LowSignal: return lowSignal;
            case AppIcons.Type.NoSignal: return noSignal;
            case AppIcons.Type.Design: return design;
            case AppIcons.Type.Select: return select;
            case AppIcons.Type.StopShareScreen: return stopShareScreen;
            case AppIcons.Type.Admission: return admission;
            case AppIcons.Type.Environment: return environment;
            case AppIcons.Type.Clock: return clock;
            case AppIcons.Type.Owner: return owner;
            case AppIcons.Type.Blur: return blur;
            case AppIcons.Type.Workspace: return workspace;
            case AppIcons.Type.Camera: return camera;
            case AppIcons.Type.Palette: return palette;
            case AppIcons.Type.Book: return book;
            case AppIcons.Type.PlatformAndroid: return platformAndroid;
            case AppIcons.Type.PlatformWindows: return platformWindows;
            case AppIcons.Type.PlatformMac: return platformMac;
            case AppIcons.Type.PlatformHololens: return platformHololens;
            case AppIcons.Type.PlatformIos: return platformIos;
            case AppIcons.Type.NoiseSuppress: return noiseSuppress;
            case AppIcons.Type.Bookmark: return bookmark;
            case AppIcons.Type.BookmarkOutline: return bookmarkOutline;
            case AppIcons.Type.Warning: return warning;
            case AppIcons.Type.BookmarkFavorite: return bookmarkFavorite;
            case AppIcons.Type.Toolbox: return toolbox;
            case AppIcons.Type.SplitScreen: return splitScreen;
            case AppIcons.Type.Arrow: return arrow;
            case AppIcons.Type.Home: return home;
            case AppIcons.Type.LockClosed: return lockClosed;
            case AppIcons.Type.ModelVisibility: return modelVisibility;
            case AppIcons.Type.PlayCircle: return playCircle;
            case AppIcons.Type.Extract: return extract;
            case AppIcons.Type.FlashlightOn: return flashlightOn;
            case AppIcons.Type.FlashlightOff: return flashlightOff;
            case AppIcons.Type.Activator: return activator;
            case AppIcons.Type.ArrowPointer: return arrowPointer;
            // From this case on, every case returns a field from the second block, which is
            // declared after GetSprite. That is where a new slot should be looked for.
            case AppIcons.Type.DigitalTwinGrid: return digitalTwinGrid;
            case AppIcons.Type.VoiceCommands: return voiceCommands;
            case AppIcons.Type.IconChevronsRight: return iconChevronsRight;
            case AppIcons.Type.RemoveFromFavorites: return removeFromFavorites;
            case AppIcons.Type.DigitalTwin: return digitalTwin;
            case AppIcons.Type.Guide: return guide;
            case AppIcons.Type.SOP: return sop;
            case AppIcons.Type.Documentation: return documentation;
            // The upper-case members map to camel-case fields. For example, WORKORDER_FILLED
            // returns workorderFilled and SORT_VALUES_NEWST_OLDEST returns sortValuesNewstOldest,
            // so searching for the member name will not find the field.
            case AppIcons.Type.WORKORDER_FILLED: return workorderFilled;
            case AppIcons.Type.DESKTOP_CASE: return desktopCase;
            case AppIcons.Type.SORT_VALUES_NEWST_OLDEST: return sortValuesNewstOldest;
            case AppIcons.Type.READ_TUTORIAL: return readTutorial;
            case AppIcons.Type.SWITCH_CAMERA_LATEST: return switchCameraLatest;
            case AppIcons.Type.thumbnail: return thumbnail;
            case AppIcons.Type.restore_site_icon: return restoreSiteIcon;
            case AppIcons.Type.RocketLaunch: return rocketLaunch;
            case AppIcons.Type.FreeFormProcedurev2: return freeFormProcedurev2;
            case AppIcons.Type.UprightDiagram: return uprightDiagram;
            case AppIcons.Type.BrokenFile: return brokenFile;
            case AppIcons.Type.google: return google;
            case AppIcons.Type.Unstar: return unstar;
            case AppIcons.Type.RemoteSupport: return remoteSupport;
            case AppIcons.Type.Logout: return logout;
            case AppIcons.Type.Mail: return mail;
            case AppIcons.Type.Close: return close;
            case AppIcons.Type.KnowledgeBase_BuildingBlock: return knowledgeBaseBuildingBlock;
            // This member name does not match its field: I_KB_ScriptableProcedure returns
            // kbScriptableProcedure. Likewise, KnowledgeBase_BuildingBlock returns
            // knowledgeBaseBuildingBlock and Ar_stage_place returns arStagePlace.
            case AppIcons.Type.I_KB_ScriptableProcedure: return kbScriptableProcedure;
            case AppIcons.Type.Link: return link;
            case AppIcons.Type.Explode: return explode;
            case AppIcons.Type.Unlock: return unlock;
            case AppIcons.Type.Stop: return stop;
            case AppIcons.Type.Hide: return hide;
            case AppIcons.Type.Copy: return copy;
            case AppIcons.Type.Ar_stage_place: return arStagePlace;
            // VisibleOff is the last mapped member. A new member goes after it in the enum, and
            // its case goes here, before the default branch.
            case AppIcons.Type.VisibleOff: return visibleOff;

            // Covers None and any integer cast to Type that has no case, for example (Type)9999.
            default: return null;
        }
    }

    /// <summary>
    /// Null-safe shortcut to the sprite. This yields null when the type has no icon or the slot's
    /// Image was never assigned.
    /// </summary>
    public Sprite GetSprite (Type type) {
        // Get is called once and its result is kept in a local. This way the null check and the
        // Image read below both use the same reference.
        IconPrefab icon = Get(type);
        // Image is read only when Get returned a slot. For None, for an out-of-range value or for
        // an empty slot, the method returns null instead of dereferencing null.
        return icon != null ? icon.Image : null;
    }

    /// <summary>
    /// Declared after Get but still serialized and shown in the Inspector like the other slots.
    /// Only declaration order in the Inspector differs.
    /// </summary>
    public IconPrefab digitalTwinGrid;
    /// <summary>
    /// This field and the ones below are returned only by the cases from DigitalTwinGrid onward. As
    /// with the first block, renaming any of them drops the reference already assigned in saved
    /// assets.
    /// </summary>
    public IconPrefab voiceCommands;
    public IconPrefab iconChevronsRight;
    public IconPrefab removeFromFavorites;
    public IconPrefab digitalTwin;
    public IconPrefab guide;
    /// <summary>
    /// This field is lowercase sop, while its enum member is SOP. The case for Type.SOP returns
    /// this field.
    /// </summary>
    public IconPrefab sop;
    public IconPrefab documentation;
    public IconPrefab workorderFilled;
    public IconPrefab desktopCase;
    public IconPrefab sortValuesNewstOldest;
    public IconPrefab readTutorial;
    public IconPrefab switchCameraLatest;
    /// <summary>
    /// This field has the same name as the lowercase enum member thumbnail. In the Get case for it,
    /// the qualified label refers to the member and the bare return refers to this field.
    /// </summary>
    public IconPrefab thumbnail;
    public IconPrefab restoreSiteIcon;
    public IconPrefab rocketLaunch;
    public IconPrefab freeFormProcedurev2;
    public IconPrefab uprightDiagram;
    public IconPrefab brokenFile;
    /// <summary>
    /// As with thumbnail, the enum member and the field share the lowercase name google. The Get
    /// case returns this field.
    /// </summary>
    public IconPrefab google;
    public IconPrefab unstar;
    public IconPrefab remoteSupport;
    public IconPrefab logout;
    public IconPrefab mail;
    public IconPrefab close;
    public IconPrefab knowledgeBaseBuildingBlock;
    /// <summary>
    /// This is the slot behind Type.I_KB_ScriptableProcedure, whose value is 160. Its field name
    /// drops the member's I_ prefix and the underscores.
    /// </summary>
    public IconPrefab kbScriptableProcedure;
    public IconPrefab link;
    public IconPrefab explode;
    public IconPrefab unlock;
    public IconPrefab stop;
    public IconPrefab hide;
    public IconPrefab copy;
    public IconPrefab arStagePlace;
    /// <summary>
    /// This is the last slot, and it pairs with VisibleOff (168). A new icon needs a field here, an
    /// enum member after VisibleOff and a case before the default branch of Get. Otherwise the
    /// lookup returns null.
    /// </summary>
    public IconPrefab visibleOff;
}
