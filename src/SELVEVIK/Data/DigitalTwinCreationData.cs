/*
 * Describes a digital twin to create: its identifier and path, and each model to import by name
 * and path.
 */
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    public class DigitalTwinCreationData
    {
        public string DigitalTwinIdentifier;
        public string DigitalTwinPath;

        public IEnumerable<ModelToImportData> ModelsToImport;
    }

    public class ModelToImportData
    {
        public string ModelName;
        public string ModelPath;
    }
}
