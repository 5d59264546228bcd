/*
 * Fills a Unity part with one LOD for each polygonal representation it converts from a source
 * part. Without LOD import, only the representation chosen by the configured mesh quality is used.
 * With LOD import, every poly representation is converted in iteration order. Each LOD wraps the
 * result of converting a representation's shape list.
 */
namespace evdarex
{
    using UnityEngine;

    internal class UnityModelWG_PartConverter
    {
        public static void Convert(ModelData_Part theSource, Unity_Part theTarget, Unity_ObjectFactoryContext theContext)
        {
            if (!theContext.Parameters().ImportLODs())
            {
                // Mesh quality maps to a representation mask. If the part has no poly
                // representation for that mask, the target gets no LOD.
                ModelData_RepresentationMask aRepresentationMask = Unity_ObjectFactoryHelper.ConvertToRepresentationMask(theContext.Parameters().MeshQuality());
                ModelData_PolyRepresentation aPolyRepresentation = theSource.PolyRepresentation(aRepresentationMask);
                if (aPolyRepresentation != null)
                {
                    AddLOD(aPolyRepresentation, theTarget, theContext);
                }
                return;
            }

            // Import max possible LODs ...
            ModelData_Part.RepresentationIterator aRepresentationIterator = new ModelData_Part.RepresentationIterator(theSource);
            while (aRepresentationIterator.HasNext())
            {
                ModelData_Representation aRepresentation = aRepresentationIterator.Next();
                // Representations whose type id is not the poly representation type are skipped.
                if (aRepresentation.TypeId() == ModelData_PolyRepresentation.GetTypeId())
                {
                    ModelData_PolyRepresentation aPolyRepresentation = ModelData_PolyRepresentation.Cast(aRepresentation);
                    AddLOD(aPolyRepresentation, theTarget, theContext);
                }
            }
        }

        private static void AddLOD(ModelData_PolyRepresentation theSource, Unity_Part theTarget, Unity_ObjectFactoryContext theContext)
        {
            ModelData_PolyShapeList aShapeList = theSource.Get();
            // A representation without a shape list adds no LOD to the target.
            if (aShapeList == null)
                return;

            Unity_PartLOD aPartLOD = new Unity_PartLOD(UnityModelWG_PolyRepresentationConverter.Convert(aShapeList, theContext));
            theTarget.LODs.Add(aPartLOD);
        }
    }
} // namespace evdarex
