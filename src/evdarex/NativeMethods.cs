/*
 * Declares six enums of texture-related options; none assigns explicit values, so each member's
 * integer value is its zero-based position.
 */
namespace evdarex
{
    public enum ModelData_TextureType
    {
        /// <summary>
        /// Unknown is 0, so a field of this type that is never assigned reads as Unknown.
        /// </summary>
        ModelData_TT_Unknown,
        ModelData_TT_DiffuseMap,
        ModelData_TT_SpecularMap,
        ModelData_TT_EmissiveMap,
        ModelData_TT_BumpMap,
        ModelData_TT_NormalMap,
        ModelData_TT_DisplacementMap,
        ModelData_TT_SphereEnvironmentMap,
    }

    public enum ModelData_TextureBlendMode
    {
        ModelData_TBM_Decal,
        ModelData_TBM_Modulate,
        ModelData_TBM_Replace,
    }

    public enum ModelData_TextureMagnificationFilter
    {
        ModelData_TMagF_Nearest,
        ModelData_TMagF_Linear,
    }

    public enum ModelData_TextureMappingMode
    {
        ModelData_TMM_UVMapping,
        ModelData_TMM_SphereMapping,
    }

    public enum ModelData_TextureMinificationFilter
    {
        /// <summary>
        /// Nearest is 0 and LinearMipMapLinear is 5, so Linear is 3; inserting or reordering
        /// members shifts every later value.
        /// </summary>
        ModelData_TMinF_Nearest,
        ModelData_TMinF_NearestMipMapNearest,
        ModelData_TMinF_NearestMipMapLinear,
        ModelData_TMinF_Linear,
        ModelData_TMinF_LinearMipMapNearest,
        ModelData_TMinF_LinearMipMapLinear,
    }

    public enum ModelData_TextureWrapMode
    {
        /// <summary>
        /// ClampToEdge is 0, so it is what an unassigned wrap mode holds.
        /// </summary>
        ModelData_TWM_ClampToEdge,
        ModelData_TWM_Repeat,
        ModelData_TWM_MirroredRepeat,
    }
}
