/*
 * Serializable data for a PDF scene object. It holds the file whose id the view loads and the
 * addressable name this data type reports.
 */
using Teldazo.Data.ImmersiveRoom;
using SELVEVIK.Data;
using Sirenix.OdinInspector;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    [System.Serializable]
    public class PDFSceneObjectData : SceneObjectData<PDFSceneObjectData>
    {
        [LabelText("PDF File")]
        [InlineProperty]
        public FileSchema FileSchema;
        
        protected override string AddressableName => "PDF Scene Object";
        
    }
}
