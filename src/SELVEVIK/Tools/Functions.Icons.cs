using UnityEngine;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// The icon of a knowledge-base item's type, as the chat lists show it. Types without an icon
        /// of their own give None.
        /// </summary>
        public static AppIcons.Type GetTypeIcon(ProcedureTypeEnum type)
        {
            switch (type)
            {
                case ProcedureTypeEnum.REGULAR:
                    return AppIcons.Type.Procedure;
                case ProcedureTypeEnum.MEDIA:
                    return AppIcons.Type.Media;
                case ProcedureTypeEnum.THREE_D:
                case ProcedureTypeEnum.Fusion:
                    return AppIcons.Type.Model3D;
                case ProcedureTypeEnum.SITE_PREP:
                    return AppIcons.Type.SitePrep;
                case ProcedureTypeEnum.VirtualClassRoom:
                    return AppIcons.Type.ImmersiveRoom;
                default:
                    return AppIcons.Type.None;
            }
        }

        /// <summary>
        /// The active theme's sprite for the type's icon; null where the type has none.
        /// </summary>
        public static Sprite GetTypeIconSprite(ProcedureTypeEnum type)
        {
            return UIThemeManager.GetIcon(GetTypeIcon(type));
        }
    }
}
