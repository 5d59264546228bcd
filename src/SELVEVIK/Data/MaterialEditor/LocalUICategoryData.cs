/*
 * Identifies a material editor category by type and name, holds its UI material list, and answers
 * whether it is the workspace or editable. Equality and hash use only type and name, so two
 * instances with the same pair match as dictionary keys even with different material lists.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data.MaterialEditor
{
    /// <summary>
    /// UI helper to track category for specific materials.
    /// </summary>
    public class LocalUICategoryData : IEquatable<LocalUICategoryData>
    {
        public CATEGORY_TYPE categoryType;
        public string name;
        public List<LocalUIMaterialData> materials = new List<LocalUIMaterialData>();

        public Action OnMaterialListChanged;

        public LocalUICategoryData(string name, CATEGORY_TYPE type)
        {
            this.name = name;
            categoryType = type;
        }

        public bool IsWorkspace()
        {
            // Aliases share values, so TearOff and DEFAULT also pass.
            return categoryType == CATEGORY_TYPE.WORKSPACE;
        }

        public bool IsEditable()
        {
            // Only LIBRARY, and its alias SHARED, fails this check.
            return categoryType == CATEGORY_TYPE.LOCAL || categoryType == CATEGORY_TYPE.WORKSPACE;
        }

        public bool Equals(LocalUICategoryData other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Names compare case-sensitively, so "Wood" and "wood" are different categories.
            return categoryType == other.categoryType && name.Equals(other.name);
        }

        public override bool Equals(object obj) => Equals(obj as LocalUICategoryData);

        public override int GetHashCode() => HashCode.Combine((int)categoryType, name);

        /// <summary>
        /// Because aliases share numeric values, ToString on such a value may return any of its
        /// names, so compare or store the values, not the strings.
        /// </summary>
        public enum CATEGORY_TYPE
        {
            LOCAL,
            WORKSPACE,
            LIBRARY,
            /// <summary>
            /// The names the material editor's viewers and controllers give the same three sets:
            /// the user's own editable materials, the workspace's and the read-only library's.
            /// </summary>
            Local = LOCAL,
            Base = LOCAL,
            Custom = LOCAL,
            SHARED_TO_PARENT = LOCAL,
            TearOff = WORKSPACE,
            DEFAULT = WORKSPACE,
            SHARED = LIBRARY
        }
    }
}
