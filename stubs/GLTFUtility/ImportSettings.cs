// Stand-in for GLTFUtility (Siccity.GLTFUtility.ImportSettings): the glTF import settings a model
// import setting holds. The project reads none of its members, and imports no glTF through it.
// Not the real library.
using System;

namespace Siccity.GLTFUtility
{
    [Serializable]
    public class ImportSettings
    {
    }
}
