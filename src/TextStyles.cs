/*
 * Holds one saved TextStyle per named text role and looks one up by a Type value. Get switches on
 * the enum and returns the field of the same name. The field, the enum member and the case must
 * therefore stay in step when a role is added, or Get returns null for the new role.
 */
using System;

[Serializable]
public class TextStyles {
    // Application
    public TextStyle ApplicationTitle1;
    public TextStyle ApplicationTitle2;
    public TextStyle ApplicationTitle3;
    // Content
    public TextStyle ContentTitle1;
    public TextStyle ContentTitle2;
    public TextStyle ContentTitle3;
    public TextStyle ContentTitle4;
    public TextStyle ContentTitle5;
    // Description
    public TextStyle Description1;
    public TextStyle Description2;
    public TextStyle Description3;
    public TextStyle Description4;
    // Named by their views
    public TextStyle Breadcrumbs;
    public TextStyle Accent3;
    public TextStyle SlimBody;

    /// <summary>
    /// Members are numbered from 0 in declaration order, so ContentTitle1 is 3 and SlimBody is 14.
    /// Unity saves enum fields by this number, so new members belong at the end; that keeps saved
    /// choices pointing at the same style.
    /// </summary>
    public enum Type {
        // Application
        ApplicationTitle1,
        ApplicationTitle2,
        ApplicationTitle3,
        // Content
        ContentTitle1,
        ContentTitle2,
        ContentTitle3,
        ContentTitle4,
        ContentTitle5,
        // Description
        Description1,
        Description2,
        Description3,
        Description4,
        // Named by their views (the breadcrumbs, the workspace list)
        Breadcrumbs,
        Accent3,
        SlimBody,
    }

    public TextStyle Get(TextStyles.Type style) {
        switch (style) {
            // Application
            case TextStyles.Type.ApplicationTitle1: return ApplicationTitle1;
            case TextStyles.Type.ApplicationTitle2: return ApplicationTitle2;
            case TextStyles.Type.ApplicationTitle3: return ApplicationTitle3;
            // Content
            case TextStyles.Type.ContentTitle1: return ContentTitle1;
            case TextStyles.Type.ContentTitle2: return ContentTitle2;
            case TextStyles.Type.ContentTitle3: return ContentTitle3;
            case TextStyles.Type.ContentTitle4: return ContentTitle4;
            case TextStyles.Type.ContentTitle5: return ContentTitle5;
            // Description
            case TextStyles.Type.Description1: return Description1;
            case TextStyles.Type.Description2: return Description2;
            case TextStyles.Type.Description3: return Description3;
            case TextStyles.Type.Description4: return Description4;
            // Named by their views
            case TextStyles.Type.Breadcrumbs: return Breadcrumbs;
            case TextStyles.Type.Accent3: return Accent3;
            case TextStyles.Type.SlimBody: return SlimBody;

            // Reached by casts to numbers outside 0 to 14, or by a member that has no case. The
            // result is null, which callers must handle.
            default: return null;
        }
    }
}
