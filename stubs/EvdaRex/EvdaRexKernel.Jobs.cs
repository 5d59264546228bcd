// Stand-in for the CAD kernel behind the evdarex wrappers: what its entry points do for the jobs the
// wrappers serve (strings, progress, logging, settings, licence, model files, model structure, mesh
// data, properties, measuring, meshing, simplifying, mesh export). It reads and writes no CAD or mesh
// file: the native kernel would; a read or a write reports failure through the logger.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace evdarex
{
    internal static partial class EvdaRexKernel
    {
        #region Object life

        /// <summary>
        /// What the kernel does when it builds an object of a type: puts constructor arguments where
        /// the type keeps them.
        /// </summary>
        private static void OnNew(EvdaRexNativeObject theObject)
        {
            switch (theObject.Type)
            {
                case "Base_ProgressStatus":
                    theObject["Value"] = 0f;
                    break;
                case "Base_ProgressStatus.Observer":
                    theObject["Thread"] = Thread.CurrentThread.ManagedThreadId;
                    break;
                case "Base_LoggerAppender.Sentry":
                    EvdaRexNativeObject aLogger = theObject["Logger"] as EvdaRexNativeObject;
                    EvdaRexNativeObject anAppender = theObject["Appender"] as EvdaRexNativeObject;
                    if (aLogger != null && anAppender != null)
                    {
                        lock (aLogger)
                        {
                            aLogger.List("Appender").Add(anAppender);
                        }
                    }
                    break;
                case "Base_LoggerFileAppender":
                    theObject["IsValid"] = OpenLogFile(theObject["FileName"] as string);
                    break;
                case "ModelData_Part":
                    int aLod = 1;
                    foreach (string aKey in new[] { "Rep", "LOD", "FineLOD", "MediumLOD", "CoarseLOD" })
                    {
                        EvdaRexNativeObject aRep = theObject[aKey] as EvdaRexNativeObject;
                        theObject.Values.Remove(aKey);
                        if (aRep != null)
                        {
                            if (aKey.EndsWith("LOD"))
                            {
                                aRep["#lod"] = aKey == "LOD" ? 1 : aLod;
                                aLod <<= 1;
                            }
                            theObject.List("Representation").Add(aRep);
                        }
                    }
                    break;
                case "ModelData_Instance":
                    theObject["Reference"] = theObject["Element"];
                    theObject["Transformation"] = theObject["Trsf"];
                    theObject.Values.Remove("Element");
                    theObject.Values.Remove("Trsf");
                    break;
                case "ModelData_FileTexture":
                case "ModelData_PixMapTexture":
                    // A texture made without parameters has the default ones.
                    if (theObject["Parameters"] == null)
                    {
                        theObject["Parameters"] = Make("ModelData_TextureParameters");
                    }
                    break;
                case "Base_Uuid":
                    EvdaRexNativeObject aData = theObject["Value"] as EvdaRexNativeObject;
                    theObject.Values.Remove("Value");
                    if (aData != null)
                    {
                        theObject.List("Value").AddRange(aData.List("Value"));
                    }
                    break;
                case "ModelData_Axis3Placement":
                    theObject["Location"] = theObject["Location"] ?? new double[] { 0, 0, 0 };
                    theObject["Axis"] = theObject["Axis"] ?? new double[] { 0, 0, 1 };
                    theObject["XDirection"] = theObject["XDirection"] ?? new double[] { 1, 0, 0 };
                    break;
                case "ModelData_Appearance":
                    if (theObject["Material"] is EvdaRexNativeObject && IsA((EvdaRexNativeObject)theObject["Material"], "ModelData_Material"))
                    {
                        theObject["Material"] = Make("ModelData_MaterialObject", "Value", theObject["Material"]);
                    }
                    break;
                case "ModelData_DrawingLayer":
                    theObject["IsVisible"] = true;
                    break;
                case "ModelData_BRepRepresentation":
                    if (theObject["Shape"] != null)
                    {
                        theObject.List("Shape").Add(theObject["Shape"]);
                        theObject.Values.Remove("Shape");
                    }
                    break;
                case "ModelData_PolyRepresentation":
                    if (theObject["Node"] != null)
                    {
                        theObject.List("Shape").Add(theObject["Node"]);
                        theObject.Values.Remove("Node");
                    }
                    break;
            }
        }

        /// <summary>
        /// What the kernel does when the owner of an object deletes it: a sentry detaches its
        /// appender, a progress scope completes its share of the parent.
        /// </summary>
        private static void OnDelete(EvdaRexNativeObject theObject)
        {
            switch (theObject.Type)
            {
                case "Base_LoggerAppender.Sentry":
                    EvdaRexNativeObject aLogger = theObject["Logger"] as EvdaRexNativeObject;
                    if (aLogger != null)
                    {
                        lock (aLogger)
                        {
                            aLogger.List("Appender").Remove(theObject["Appender"]);
                        }
                    }
                    break;
                case "Base_ProgressScope":
                    SetScopeValue(theObject, To<float>(theObject["Max"]));
                    break;
            }
        }

        internal static EvdaRexNativeObject Str(string theText)
        {
            return Make("Base_UTF16String", "Data", theText ?? string.Empty);
        }

        internal static string Text(HandleRef theHandle)
        {
            return Text(Obj(theHandle));
        }

        internal static string Text(object theString)
        {
            EvdaRexNativeObject anObject = theString as EvdaRexNativeObject;
            return anObject != null ? anObject["Data"] as string ?? string.Empty : theString as string ?? string.Empty;
        }

        internal static uint Hash(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return 0;
            }
            string aData = anObject["Data"] as string;
            return aData != null ? (uint)TypeId(aData) : (uint)RuntimeHelpers.GetHashCode(anObject);
        }

        internal static bool ColorLess(HandleRef theFirst, HandleRef theSecond)
        {
            EvdaRexNativeObject aFirst = Obj(theFirst);
            EvdaRexNativeObject aSecond = Obj(theSecond);
            foreach (string aKey in new[] { "R", "G", "B", "A" })
            {
                float a = To<float>(aFirst?[aKey]);
                float b = To<float>(aSecond?[aKey]);
                if (a != b)
                {
                    return a < b;
                }
            }
            return false;
        }

        /// <summary>
        /// Representation selectors are equal when they are of one kind and select by the same name,
        /// mask or type.
        /// </summary>
        internal static bool SelectorEqual(HandleRef theFirst, HandleRef theSecond)
        {
            EvdaRexNativeObject aFirst = Obj(theFirst);
            EvdaRexNativeObject aSecond = Obj(theSecond);
            return aFirst != null && aSecond != null && aFirst.Type == aSecond.Type
                && Text(aFirst["Name"]) == Text(aSecond["Name"]) && Equals(aFirst["Mask"], aSecond["Mask"]) && Equals(aFirst["Type"], aSecond["Type"]);
        }

        #endregion

        #region Progress

        /// <summary>
        /// Observers hear a change of value when it reaches their threshold, and only on a thread
        /// they may be notified from.
        /// </summary>
        internal static void Register(HandleRef theStatus, HandleRef theObserver, float theThreshold)
        {
            EvdaRexNativeObject aStatus = Obj(theStatus);
            EvdaRexNativeObject anObserver = Obj(theObserver);
            if (aStatus == null || anObserver == null)
            {
                SetPending(new ArgumentNullException("theObserver"));
                return;
            }
            anObserver["Threshold"] = theThreshold;
            anObserver["Last"] = To<float>(aStatus["Value"]);
            lock (aStatus)
            {
                aStatus.List("Observer").Add(anObserver);
            }
        }

        internal static void Unregister(HandleRef theStatus, HandleRef theObserver)
        {
            EvdaRexNativeObject aStatus = Obj(theStatus);
            if (aStatus != null)
            {
                lock (aStatus)
                {
                    aStatus.List("Observer").Remove(Obj(theObserver));
                }
            }
        }

        internal static void ObserversToThisThread(HandleRef theStatus)
        {
            foreach (EvdaRexNativeObject anObserver in Observers(Obj(theStatus)))
            {
                anObserver["Thread"] = Thread.CurrentThread.ManagedThreadId;
            }
        }

        internal static bool CanNotify(EvdaRexNativeObject theObserver)
        {
            int aThread = To<int>(theObserver?["Thread"]);
            return aThread == -1 || aThread == Thread.CurrentThread.ManagedThreadId;
        }

        private static List<EvdaRexNativeObject> Observers(EvdaRexNativeObject theStatus)
        {
            if (theStatus == null)
            {
                return new List<EvdaRexNativeObject>();
            }
            lock (theStatus)
            {
                return theStatus.List("Observer").OfType<EvdaRexNativeObject>().ToList();
            }
        }

        internal static void SetProgress(EvdaRexNativeObject theStatus, float theValue)
        {
            float aValue = Math.Max(0f, Math.Min(100f, theValue));
            if (theStatus == null || To<float>(theStatus["Value"]) == aValue)
            {
                return;
            }
            theStatus["Value"] = aValue;
            foreach (EvdaRexNativeObject anObserver in Observers(theStatus))
            {
                float aLast = To<float>(anObserver["Last"]);
                if (!CanNotify(anObserver) || Math.Abs(aValue - aLast) < To<float>(anObserver["Threshold"]) && aValue < 100f)
                {
                    continue;
                }
                anObserver["Last"] = aValue;
                EvdaRexDirectorSlot aSlot = FindSlot(anObserver, new[] { "ChangedValue" }, typeof(Base_ProgressStatus));
                if (aSlot != null)
                {
                    Invoke(aSlot, theStatus);
                }
            }
        }

        internal static void Cancel(HandleRef theStatus)
        {
            EvdaRexNativeObject aStatus = Obj(theStatus);
            if (aStatus == null || To<bool>(aStatus["Canceled"]))
            {
                return;
            }
            aStatus["Canceled"] = true;
            foreach (EvdaRexNativeObject anObserver in Observers(aStatus).Where(CanNotify))
            {
                EvdaRexDirectorSlot aSlot = FindSlot(anObserver, new[] { "Canceled" }, typeof(Base_ProgressStatus));
                if (aSlot != null)
                {
                    Invoke(aSlot, aStatus);
                }
            }
        }

        /// <summary>
        /// Canceled by Cancel, or by the cancellation checker the caller set, which is asked each time.
        /// </summary>
        internal static bool WasCanceled(HandleRef theStatus)
        {
            return WasCanceled(Obj(theStatus));
        }

        private static bool WasCanceled(EvdaRexNativeObject aStatus)
        {
            if (aStatus == null)
            {
                return false;
            }
            if (To<bool>(aStatus["Canceled"]))
            {
                return true;
            }
            EvdaRexDirectorSlot aSlot = FindSlot(aStatus["Checker"] as EvdaRexNativeObject, new[] { "Apply" }, null);
            object anAnswer = aSlot != null ? Invoke(aSlot) : null;
            return anAnswer is bool && (bool)anAnswer;
        }

        /// <summary>
        /// A scope takes a share of its parent (a status or a scope): scale parent units, the rest of
        /// the parent when no scale is given. It runs over its own range and gives its parent the
        /// whole share when it is deleted.
        /// </summary>
        internal static IntPtr NewScope(HandleRef theParent, float theScale)
        {
            EvdaRexNativeObject aParent = Obj(theParent);
            float aMax = aParent != null && aParent.Type == "Base_ProgressScope" ? To<float>(aParent["Max"]) : 100f;
            float aValue = To<float>(aParent?["Value"]);
            float aScale = float.IsNaN(theScale) ? aMax - aValue : theScale;
            return New("Base_ProgressScope", "Parent", aParent, "Scale", aScale, "Start", aValue, "Min", 0f, "Max", 100f, "Value", 0f);
        }

        internal static void SetScopeRange(HandleRef theScope, float theMin, float theMax)
        {
            EvdaRexNativeObject aScope = Obj(theScope);
            if (aScope == null)
            {
                return;
            }
            aScope["Min"] = theMin;
            aScope["Max"] = theMax;
            aScope["Value"] = theMin;
        }

        internal static void SetScopeValue(EvdaRexNativeObject theScope, float theValue)
        {
            float aMin = To<float>(theScope["Min"]);
            float aMax = To<float>(theScope["Max"]);
            theScope["Value"] = theValue;
            float aFraction = aMax > aMin ? (theValue - aMin) / (aMax - aMin) : 1f;
            float aParentValue = To<float>(theScope["Start"]) + aFraction * To<float>(theScope["Scale"]);
            EvdaRexNativeObject aParent = theScope["Parent"] as EvdaRexNativeObject;
            if (aParent == null)
            {
                return;
            }
            if (aParent.Type == "Base_ProgressScope")
            {
                SetScopeValue(aParent, aParentValue);
            }
            else
            {
                SetProgress(aParent, aParentValue);
            }
        }

        internal static IntPtr ScopeOwner(HandleRef theScope)
        {
            EvdaRexNativeObject anObject = Obj(theScope);
            while (anObject != null && anObject.Type == "Base_ProgressScope")
            {
                anObject = anObject["Parent"] as EvdaRexNativeObject;
            }
            return Ref(anObject);
        }

        #endregion

        #region Logging

        internal static readonly EvdaRexNativeObject TheLogger = new EvdaRexNativeObject("Base_Logger");

        /// <summary>
        /// A message of the kernel goes to each appender attached to its logger: to the override of
        /// Append when the appender has one, else into the appender's file.
        /// </summary>
        internal static void Log(string theMessage)
        {
            List<EvdaRexNativeObject> anAppenders;
            lock (TheLogger)
            {
                anAppenders = TheLogger.List("Appender").OfType<EvdaRexNativeObject>().ToList();
            }
            foreach (EvdaRexNativeObject anAppender in anAppenders)
            {
                Append(anAppender, theMessage);
            }
        }

        private static void Append(EvdaRexNativeObject theAppender, string theMessage)
        {
            EvdaRexDirectorSlot aSlot = FindSlot(theAppender, new[] { "Append" }, typeof(string));
            if (aSlot != null)
            {
                Invoke(aSlot, theMessage);
            }
            else
            {
                WriteToFile(theAppender, theMessage);
            }
        }

        internal static void AppendMessage(HandleRef theAppender, string theMessage)
        {
            EvdaRexNativeObject anAppender = Obj(theAppender);
            if (anAppender != null)
            {
                Append(anAppender, theMessage);
            }
        }

        internal static void WriteToFile(HandleRef theAppender, string theMessage)
        {
            WriteToFile(Obj(theAppender), theMessage);
        }

        private static void WriteToFile(EvdaRexNativeObject theAppender, string theMessage)
        {
            string aPath = theAppender?["FileName"] as string;
            if (aPath != null && To<bool>(theAppender["IsValid"]))
            {
                lock (theAppender)
                {
                    File.AppendAllText(aPath, theMessage + Environment.NewLine);
                }
            }
        }

        private static bool OpenLogFile(string thePath)
        {
            try
            {
                File.AppendAllText(thePath, string.Empty);
                return true;
            }
            catch (Exception anException) when (anException is IOException || anException is UnauthorizedAccessException || anException is ArgumentException || anException is NotSupportedException)
            {
                return false;
            }
        }

        #endregion

        #region Settings and licence

        internal static readonly EvdaRexNativeObject TheSettings = new EvdaRexNativeObject("Base_Settings");

        internal static T Setting<T>(HandleRef theSettings, int theId, T theDefault)
        {
            EvdaRexNativeObject aSettings = Obj(theSettings);
            object aValue = aSettings?["Id" + theId];
            return aValue != null ? To<T>(aValue) : theDefault;
        }

        internal static IntPtr SettingString(HandleRef theSettings, int theId, HandleRef theDefault)
        {
            EvdaRexNativeObject aSettings = Obj(theSettings);
            object aValue = aSettings?["Id" + theId];
            return Out(aValue ?? Obj(theDefault) ?? Str(string.Empty), true);
        }

        private static string theLicenceError;

        /// <summary>
        /// The licence stays in force: the kernel stand-in activates no key and grants no product.
        /// </summary>
        internal static bool ActivateLicence(string theKey)
        {
            theLicenceError = string.IsNullOrEmpty(theKey) ? "No licence key was given." : "The licence key was refused.";
            Log(theLicenceError);
            return false;
        }

        internal static bool AcquireLicence(string theProduct)
        {
            theLicenceError = "No licence grants " + theProduct + ".";
            Log(theLicenceError);
            return false;
        }

        internal static string LicenceErrorText(HandleRef theError)
        {
            return Get<string>(theError, "Details") ?? theLicenceError ?? "No licence is active.";
        }

        #endregion

        #region Model files

        /// <summary>
        /// A read of a CAD file: the native kernel's readers would read it; the stand-in has none, so
        /// the read fails and says why.
        /// </summary>
        internal static bool ReadNothing(HandleRef theFileName, HandleRef theStatus)
        {
            string aPath = Text(theFileName);
            Log(File.Exists(aPath) ? "Cannot read '" + aPath + "': the kernel stand-in has no file readers." : "Cannot open '" + aPath + "': no such file.");
            return false;
        }

        internal static bool WriteNothing(HandleRef theFileName, HandleRef theStatus)
        {
            Log("Cannot write '" + Text(theFileName) + "': the kernel stand-in has no file writers.");
            return false;
        }

        internal static bool ReaderRead(HandleRef theReader, HandleRef theFileName)
        {
            EvdaRexNativeObject aReader = Obj(theReader);
            bool aRead = ReadNothing(theFileName, default(HandleRef));
            if (aReader != null)
            {
                EvdaRexNativeObject aStatistics = (EvdaRexNativeObject)(aReader["Statistics"] ?? (aReader["Statistics"] = Make("Base_ReaderStatistics")));
                aStatistics.List("Error").Add(Make("Base_ImportError", "FileName", Text(theFileName)));
            }
            return aRead;
        }

        internal static void MergeModel(HandleRef theModel, HandleRef theSource)
        {
            EvdaRexNativeObject aSource = Obj(theSource);
            if (aSource != null)
            {
                Add(theModel, "Root", aSource.List("Root").ToArray());
            }
        }

        internal static EvdaRexNativeObject CopyModel(EvdaRexNativeObject theModel)
        {
            EvdaRexNativeObject aCopy = Make("ModelData_Model", "Name", theModel?["Name"]);
            if (theModel != null)
            {
                aCopy.List("Root").AddRange(theModel.List("Root"));
            }
            return aCopy;
        }

        internal static void AssignUuids(HandleRef theModel)
        {
            EvdaRexNativeObject aModel = Obj(theModel);
            if (aModel != null)
            {
                Walk(aModel.List("Root"), null, (e, m) =>
                {
                    if (e["Uuid"] == null)
                    {
                        e["Uuid"] = Guid.NewGuid().ToByteArray();
                    }
                });
            }
        }

        internal static void AddProperties(HandleRef theHolder, HandleRef theTable)
        {
            EvdaRexNativeObject aHolder = Obj(theHolder);
            EvdaRexNativeObject aTable = Obj(theTable);
            if (aHolder == null || aTable == null)
            {
                return;
            }
            EvdaRexNativeObject anExisting = aHolder["Properties"] as EvdaRexNativeObject;
            if (anExisting == null)
            {
                aHolder["Properties"] = aTable;
            }
            else
            {
                PropertyMerge(anExisting, aTable);
            }
        }

        /// <summary>
        /// Walks a scene graph: each element with the transformation from the root to it.
        /// </summary>
        internal static void Walk(IEnumerable<object> theElements, double[] theMatrix, Action<EvdaRexNativeObject, double[]> theAction)
        {
            foreach (EvdaRexNativeObject anElement in theElements.OfType<EvdaRexNativeObject>().ToList())
            {
                theAction(anElement, theMatrix);
                if (IsA(anElement, "ModelData_Instance"))
                {
                    double[] aMatrix = Multiply(theMatrix, MatrixOf(anElement["Transformation"] as EvdaRexNativeObject));
                    Walk(ElementsOf(anElement), aMatrix, theAction);
                }
                else if (IsA(anElement, "ModelData_Assembly"))
                {
                    Walk(anElement.List("Instance"), theMatrix, theAction);
                }
            }
        }

        #endregion

        #region Parts and representations

        internal static IntPtr FindIn(HandleRef theHandle, string theKey, string theType)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return IntPtr.Zero;
            }
            lock (anObject)
            {
                return Ref(anObject.List(theKey).OfType<EvdaRexNativeObject>().FirstOrDefault(r => IsA(r, theType)));
            }
        }

        /// <summary>
        /// The level of detail of a polygonal representation: the one it was given, else its place
        /// among the part's polygonal representations (fine, medium, coarse).
        /// </summary>
        private static int LodOf(EvdaRexNativeObject thePart, EvdaRexNativeObject theRepresentation)
        {
            if (!IsA(theRepresentation, "ModelData_PolyRepresentation"))
            {
                return 0;
            }
            if (theRepresentation["#lod"] != null)
            {
                return To<int>(theRepresentation["#lod"]);
            }
            int anIndex = thePart.List("Representation").OfType<EvdaRexNativeObject>().Where(r => IsA(r, "ModelData_PolyRepresentation")).ToList().IndexOf(theRepresentation);
            return 1 << Math.Min(Math.Max(anIndex, 0), 2);
        }

        internal static IntPtr PolyOf(HandleRef thePart, int theMask)
        {
            EvdaRexNativeObject aPart = Obj(thePart);
            if (aPart == null)
            {
                return IntPtr.Zero;
            }
            List<EvdaRexNativeObject> aPolys = aPart.List("Representation").OfType<EvdaRexNativeObject>().Where(r => IsA(r, "ModelData_PolyRepresentation")).ToList();
            return Ref(aPolys.OrderBy(r => LodOf(aPart, r)).FirstOrDefault(r => (LodOf(aPart, r) & theMask) != 0));
        }

        internal static void AcceptRepresentations(HandleRef thePart, HandleRef theVisitor, int theMask)
        {
            EvdaRexNativeObject aPart = Obj(thePart);
            EvdaRexNativeObject aVisitor = Obj(theVisitor);
            if (aPart == null || aVisitor == null)
            {
                return;
            }
            foreach (EvdaRexNativeObject aRep in aPart.List("Representation").OfType<EvdaRexNativeObject>().ToList())
            {
                if ((LodOf(aPart, aRep) & theMask) != 0)
                {
                    Visit(aVisitor, aRep);
                }
            }
        }

        internal static IntPtr ListObj(HandleRef theHandle, string theKey, string theType)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aList = Make(theType);
            if (anObject != null)
            {
                lock (anObject)
                {
                    aList.List("Item").AddRange(anObject.List(theKey));
                }
            }
            return Ref(aList);
        }

        internal static void ClearList(HandleRef theHandle, string theKey)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject != null)
            {
                lock (anObject)
                {
                    ListOf(anObject, theKey).Clear();
                }
            }
        }

        internal static IntPtr ShapeById(HandleRef theRepresentation, int theId)
        {
            return ItemObj(theRepresentation, "Shape", theId - 1, true);
        }

        internal static int ShapeIdOf(HandleRef theRepresentation, HandleRef theShape)
        {
            EvdaRexNativeObject aRep = Obj(theRepresentation);
            EvdaRexNativeObject aShape = Obj(theShape);
            return aRep == null || aShape == null ? 0 : aRep.List("Shape").IndexOf(aShape) + 1;
        }

        #endregion

        #region Mesh data

        /// <summary>
        /// Adds items (points, normals, colours, UV points) with their face indices: no indices means
        /// the items in order, no counts means triangles (or one polyline); a face of more than three
        /// corners is split into a fan of triangles.
        /// </summary>
        internal static void PolyAdd(HandleRef theSet, string theKey, HandleRef theItems, HandleRef theIndices, HandleRef theCounts, bool thePolyline = false)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            EvdaRexNativeObject anItems = Obj(theItems);
            if (aSet == null || anItems == null)
            {
                return;
            }
            List<object> aNew = ListOf(anItems, "*").Select(Keep).ToList();
            List<int> anIndices = Obj(theIndices) != null ? ListOf(Obj(theIndices), "*").Select(To<int>).ToList() : Enumerable.Range(0, aNew.Count).ToList();
            List<int> aCounts = Obj(theCounts) != null ? ListOf(Obj(theCounts), "*").Select(To<int>).ToList() : null;
            lock (aSet)
            {
                List<object> aList = aSet.List(theKey);
                int aBase = aList.Count;
                aList.AddRange(aNew);
                List<object> aFaces = aSet.List(theKey + "#");
                int aPos = 0;
                IEnumerable<int> aSizes = aCounts ?? (thePolyline ? new[] { anIndices.Count } : Enumerable.Repeat(3, anIndices.Count / 3));
                foreach (int aSize in aSizes)
                {
                    int[] aCorners = anIndices.Skip(aPos).Take(aSize).Select(i => i + aBase).ToArray();
                    aPos += aSize;
                    if (thePolyline || aCorners.Length <= 3)
                    {
                        aFaces.Add(aCorners);
                        continue;
                    }
                    for (int i = 1; i + 1 < aCorners.Length; i++)
                    {
                        aFaces.Add(new[] { aCorners[0], aCorners[i], aCorners[i + 1] });
                    }
                }
            }
        }

        internal static void PolyAddLine(HandleRef theSet, HandleRef theVertices, uint theSize)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            EvdaRexNativeObject aPoint = Obj(theVertices);
            if (aSet == null || aPoint == null || theSize == 0)
            {
                return;
            }
            lock (aSet)
            {
                aSet.List("V").Add(Keep(aPoint));
                aSet.List("V#").Add(new[] { aSet.List("V").Count - 1 });
            }
        }

        internal static void PolyAddLines(HandleRef theSet, HandleRef theOther)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            EvdaRexNativeObject anOther = Obj(theOther);
            if (aSet == null || anOther == null)
            {
                return;
            }
            lock (aSet)
            {
                int aBase = aSet.List("V").Count;
                aSet.List("V").AddRange(anOther.List("V").Select(Keep).ToList());
                aSet.List("V#").AddRange(anOther.List("V#").Cast<int[]>().Select(f => (object)f.Select(i => i + aBase).ToArray()).ToList());
            }
        }

        internal static List<int[]> Faces(HandleRef theSet, string theKey)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            if (aSet == null)
            {
                return new List<int[]>();
            }
            lock (aSet)
            {
                return aSet.List(theKey + "#").Cast<int[]>().ToList();
            }
        }

        internal static int FaceIndex(HandleRef theSet, string theKey, int theFace, int theSlot)
        {
            int[] aFace = Faces(theSet, theKey).ElementAtOrDefault(theFace);
            return aFace != null && theSlot >= 0 && theSlot < aFace.Length ? aFace[theSlot] : -1;
        }

        internal static IntPtr FaceItem(HandleRef theSet, string theKey, int theFace, int theSlot)
        {
            return ItemObj(theSet, theKey, FaceIndex(theSet, theKey, theFace, theSlot), true);
        }

        internal static IntPtr FaceNormal(HandleRef theSet, int theFace)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            int[] aFace = Faces(theSet, "V").ElementAtOrDefault(theFace);
            double[] aNormal = { 0, 0, 0 };
            if (aSet != null && aFace != null && aFace.Length == 3)
            {
                double[][] p = aFace.Select(i => Coordinates(aSet.List("V")[i] as EvdaRexNativeObject)).ToArray();
                double[] u = { p[1][0] - p[0][0], p[1][1] - p[0][1], p[1][2] - p[0][2] };
                double[] v = { p[2][0] - p[0][0], p[2][1] - p[0][1], p[2][2] - p[0][2] };
                aNormal = new[] { u[1] * v[2] - u[2] * v[1], u[2] * v[0] - u[0] * v[2], u[0] * v[1] - u[1] * v[0] };
                double aLength = Math.Sqrt(aNormal.Sum(c => c * c));
                aNormal = aLength > 0 ? aNormal.Select(c => c / aLength).ToArray() : aNormal;
            }
            return New("ModelData_Vectorf", "X", (float)aNormal[0], "Y", (float)aNormal[1], "Z", (float)aNormal[2]);
        }

        /// <summary>
        /// Merges vertices with equal coordinates and points the faces at the kept ones.
        /// </summary>
        internal static void MergeVertices(HandleRef theSet)
        {
            EvdaRexNativeObject aSet = Obj(theSet);
            if (aSet == null)
            {
                return;
            }
            lock (aSet)
            {
                List<object> aPoints = aSet.List("V");
                Dictionary<string, int> aKept = new Dictionary<string, int>();
                List<object> aMerged = new List<object>();
                int[] aMap = new int[aPoints.Count];
                for (int i = 0; i < aPoints.Count; i++)
                {
                    string aKey = string.Join(";", Coordinates(aPoints[i] as EvdaRexNativeObject));
                    int anIndex;
                    if (!aKept.TryGetValue(aKey, out anIndex))
                    {
                        anIndex = aMerged.Count;
                        aKept[aKey] = anIndex;
                        aMerged.Add(aPoints[i]);
                    }
                    aMap[i] = anIndex;
                }
                List<object> aFaces = aSet.List("V#");
                for (int i = 0; i < aFaces.Count; i++)
                {
                    aFaces[i] = ((int[])aFaces[i]).Select(v => aMap[v]).ToArray();
                }
                aPoints.Clear();
                aPoints.AddRange(aMerged);
            }
        }

        internal static double[] Coordinates(EvdaRexNativeObject thePoint)
        {
            return new[] { To<double>(thePoint?["X"]), To<double>(thePoint?["Y"]), To<double>(thePoint?["Z"]) };
        }

        #endregion

        #region Properties

        private static object[] PropertyEntry(EvdaRexNativeObject theTable, string theName)
        {
            lock (theTable)
            {
                return theTable.List("Property").Cast<object[]>().FirstOrDefault(p => (string)p[0] == theName);
            }
        }

        internal static void PropertyAdd(HandleRef theTable, HandleRef theName, object theValue)
        {
            EvdaRexNativeObject aTable = Obj(theTable);
            if (aTable == null)
            {
                return;
            }
            object aValue = Stored(theValue);
            object[] anEntry = PropertyEntry(aTable, Text(theName));
            lock (aTable)
            {
                if (anEntry != null)
                {
                    anEntry[1] = aValue;
                }
                else
                {
                    aTable.List("Property").Add(new[] { Text(theName), aValue });
                }
            }
        }

        internal static void PropertyMerge(HandleRef theTable, HandleRef theOther)
        {
            EvdaRexNativeObject aTable = Obj(theTable);
            EvdaRexNativeObject anOther = Obj(theOther);
            if (aTable != null && anOther != null)
            {
                PropertyMerge(aTable, anOther);
            }
        }

        private static void PropertyMerge(EvdaRexNativeObject theTable, EvdaRexNativeObject theOther)
        {
            List<object[]> anEntries;
            lock (theOther)
            {
                anEntries = theOther.List("Property").Cast<object[]>().ToList();
            }
            foreach (object[] anEntry in anEntries)
            {
                object[] anExisting = PropertyEntry(theTable, (string)anEntry[0]);
                lock (theTable)
                {
                    if (anExisting != null)
                    {
                        anExisting[1] = Keep(anEntry[1]);
                    }
                    else
                    {
                        theTable.List("Property").Add(new[] { anEntry[0], Keep(anEntry[1]) });
                    }
                }
            }
        }

        internal static object PropertyLookup(HandleRef theTable, HandleRef theName)
        {
            EvdaRexNativeObject aTable = Obj(theTable);
            return aTable == null ? null : PropertyEntry(aTable, Text(theName))?[1];
        }

        internal static bool PropertyFind<T>(HandleRef theTable, HandleRef theName, ref T theValue)
        {
            object aValue = PropertyLookup(theTable, theName);
            if (aValue == null || aValue is EvdaRexNativeObject)
            {
                return false;
            }
            theValue = To<T>(aValue);
            return true;
        }

        /// <summary>
        /// Finds an object property (a string, a point, a box, a time) and copies it into the object
        /// the caller handed in.
        /// </summary>
        internal static bool PropertyFindInto(HandleRef theTable, HandleRef theName, HandleRef theValue)
        {
            EvdaRexNativeObject aFound = PropertyLookup(theTable, theName) as EvdaRexNativeObject;
            EvdaRexNativeObject aTarget = Obj(theValue);
            if (aFound == null || aTarget == null || !IsA(aFound, aTarget.Type))
            {
                return false;
            }
            EvdaRexNativeObject aCopy = aFound.Clone();
            lock (aTarget)
            {
                aTarget.Values.Clear();
                foreach (KeyValuePair<string, object> aPair in aCopy.Values)
                {
                    aTarget.Values[aPair.Key] = aPair.Value;
                }
            }
            return true;
        }

        internal static bool PropertyRemove(HandleRef theTable, HandleRef theName)
        {
            EvdaRexNativeObject aTable = Obj(theTable);
            object[] anEntry = aTable == null ? null : PropertyEntry(aTable, Text(theName));
            if (anEntry == null)
            {
                return false;
            }
            lock (aTable)
            {
                return aTable.List("Property").Remove(anEntry);
            }
        }

        /// <summary>
        /// Each property goes to the visitor's Apply for its value type, with its name.
        /// </summary>
        internal static void PropertyAccept(HandleRef theTable, HandleRef theVisitor)
        {
            EvdaRexNativeObject aTable = Obj(theTable);
            EvdaRexNativeObject aVisitor = Obj(theVisitor);
            if (aTable == null || aVisitor == null)
            {
                return;
            }
            List<object[]> anEntries;
            lock (aTable)
            {
                anEntries = aTable.List("Property").Cast<object[]>().ToList();
            }
            foreach (object[] anEntry in anEntries)
            {
                EvdaRexNativeObject anObject = anEntry[1] as EvdaRexNativeObject;
                Type aType = anObject != null ? ClrType(anObject.Type) : anEntry[1].GetType();
                EvdaRexDirectorSlot aSlot = FindSlot(aVisitor, new[] { "Apply" }, aType, 1);
                if (aSlot != null)
                {
                    Invoke(aSlot, Str((string)anEntry[0]), anEntry[1]);
                }
            }
        }

        private static IEnumerable<EvdaRexNativeObject> Tables(HandleRef theLibrary)
        {
            EvdaRexNativeObject aLibrary = Obj(theLibrary);
            return aLibrary == null ? new EvdaRexNativeObject[0] : aLibrary.List("Table").OfType<EvdaRexNativeObject>().ToList();
        }

        internal static bool LibraryFind<T>(HandleRef theLibrary, HandleRef theName, ref T theValue)
        {
            foreach (EvdaRexNativeObject aTable in Tables(theLibrary))
            {
                object[] anEntry = PropertyEntry(aTable, Text(theName));
                if (anEntry != null && !(anEntry[1] is EvdaRexNativeObject))
                {
                    theValue = To<T>(anEntry[1]);
                    return true;
                }
            }
            return false;
        }

        internal static bool LibraryFindInto(HandleRef theLibrary, HandleRef theName, HandleRef theValue)
        {
            foreach (EvdaRexNativeObject aTable in Tables(theLibrary))
            {
                IntPtr aHandle = Ref(aTable);
                bool aFound = PropertyFindInto(new HandleRef(null, aHandle), theName, theValue);
                theTable.TryRemove(aHandle, out _);
                if (aFound)
                {
                    return true;
                }
            }
            return false;
        }

        internal static IntPtr LibraryTable(HandleRef theLibrary, HandleRef theName)
        {
            return Ref(Tables(theLibrary).FirstOrDefault(t => Text(t["Name"]) == Text(theName)));
        }

        #endregion

        #region Measuring

        private static readonly double[] theIdentity = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };

        /// <summary>
        /// The product of two 3x4 transformations (row-major rotation and translation); null is the
        /// identity.
        /// </summary>
        internal static double[] Multiply(double[] theFirst, double[] theSecond)
        {
            double[] a = theFirst ?? theIdentity;
            double[] b = theSecond ?? theIdentity;
            double[] r = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    r[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + (j == 3 ? a[i * 4 + 3] : 0);
                }
            }
            return r;
        }

        internal static double[] Apply(double[] theMatrix, double[] thePoint)
        {
            double[] m = theMatrix ?? theIdentity;
            return new[]
            {
                m[0] * thePoint[0] + m[1] * thePoint[1] + m[2] * thePoint[2] + m[3],
                m[4] * thePoint[0] + m[5] * thePoint[1] + m[6] * thePoint[2] + m[7],
                m[8] * thePoint[0] + m[9] * thePoint[1] + m[10] * thePoint[2] + m[11]
            };
        }

        private static IEnumerable<double[]> PointsOf(EvdaRexNativeObject theRepresentation, double[] theMatrix)
        {
            if (!IsA(theRepresentation, "ModelData_PolyRepresentation"))
            {
                return new double[0][];
            }
            return theRepresentation.List("Shape").OfType<EvdaRexNativeObject>()
                .SelectMany(s => s.List("V").OfType<EvdaRexNativeObject>())
                .Select(p => Apply(theMatrix, Coordinates(p))).ToList();
        }

        /// <summary>
        /// The box around the polygonal geometry of a model, an element or a representation, each
        /// part measured on its finest polygonal representation and placed by its instances.
        /// </summary>
        internal static void Bounds(HandleRef theSubject, HandleRef theTransformation, HandleRef theBox)
        {
            EvdaRexNativeObject aSubject = Obj(theSubject);
            EvdaRexNativeObject aBox = Obj(theBox);
            if (aSubject == null || aBox == null)
            {
                return;
            }
            double[] aMatrix = MatrixOf(Obj(theTransformation));
            List<double[]> aPoints = new List<double[]>();
            if (IsA(aSubject, "ModelData_Representation"))
            {
                aPoints.AddRange(PointsOf(aSubject, aMatrix));
            }
            else
            {
                IEnumerable<object> aRoots = IsA(aSubject, "ModelData_Model") ? aSubject.List("Root") : new object[] { aSubject };
                Walk(aRoots, aMatrix, (e, m) =>
                {
                    if (IsA(e, "ModelData_Part"))
                    {
                        EvdaRexNativeObject aPoly = e.List("Representation").OfType<EvdaRexNativeObject>()
                            .Where(r => IsA(r, "ModelData_PolyRepresentation")).OrderBy(r => LodOf(e, r)).FirstOrDefault();
                        aPoints.AddRange(PointsOf(aPoly, m));
                    }
                });
            }
            lock (aBox)
            {
                aBox.Values.Clear();
                if (aPoints.Count == 0)
                {
                    return;
                }
                string[] aNames = { "X", "Y", "Z" };
                for (int i = 0; i < 3; i++)
                {
                    aBox["Min" + aNames[i]] = aPoints.Min(p => p[i]);
                    aBox["Max" + aNames[i]] = aPoints.Max(p => p[i]);
                }
            }
        }

        internal static void BoundsMin(HandleRef theSubject, HandleRef theTransformation, HandleRef theBox, HandleRef theOutTransformation)
        {
            Bounds(theSubject, theTransformation, theBox);
            EvdaRexNativeObject anOut = Obj(theOutTransformation);
            if (anOut != null)
            {
                anOut.Values.Remove("R");
                anOut.Values.Remove("T");
                anOut.Values.Remove("S");
            }
        }

        #endregion

        #region Meshing

        /// <summary>
        /// Gives each part of a model or an element that has a B-rep and no polygonal representation
        /// (or each, when addition is enforced) a polygonal representation made by the mesher, and
        /// reports the progress per part. The stand-in has no triangulator: the new representation
        /// holds no triangles, where the native mesher would have put them.
        /// </summary>
        internal static void MeshElements(HandleRef theMesher, HandleRef theSubject, bool theEnforce = false)
        {
            EvdaRexNativeObject aSubject = Obj(theSubject);
            if (aSubject == null)
            {
                return;
            }
            List<EvdaRexNativeObject> aParts = new List<EvdaRexNativeObject>();
            IEnumerable<object> aRoots = IsA(aSubject, "ModelData_Model") ? aSubject.List("Root") : new object[] { aSubject };
            Walk(aRoots, null, (e, m) =>
            {
                if (IsA(e, "ModelData_Part") && !aParts.Contains(e))
                {
                    aParts.Add(e);
                }
            });
            EvdaRexNativeObject aStatus = Obj(theMesher)?["ProgressStatus"] as EvdaRexNativeObject;
            float aStart = To<float>(aStatus?["Value"]);
            for (int i = 0; i < aParts.Count; i++)
            {
                if (aStatus != null && WasCanceled(aStatus))
                {
                    return;
                }
                EvdaRexNativeObject aBRep = aParts[i].List("Representation").OfType<EvdaRexNativeObject>().FirstOrDefault(r => IsA(r, "ModelData_BRepRepresentation"));
                bool aHasPoly = aParts[i].List("Representation").OfType<EvdaRexNativeObject>().Any(r => IsA(r, "ModelData_PolyRepresentation"));
                if (aBRep != null && (!aHasPoly || theEnforce))
                {
                    lock (aParts[i])
                    {
                        aParts[i].List("Representation").Add(MeshBRep(theMesher, aBRep));
                    }
                }
                SetProgress(aStatus, aStart + (i + 1) * (100f - aStart) / aParts.Count);
            }
        }

        internal static EvdaRexNativeObject MeshBRep(HandleRef theMesher, EvdaRexNativeObject theBRep)
        {
            EvdaRexNativeObject aParameters = Obj(theMesher)?["Parameters"] as EvdaRexNativeObject ?? Make("ModelAlgo_BRepMesherParameters");
            int aGranularity = To<int>(aParameters["Granularity"]);
            return Make("ModelData_PolyRepresentation", "Ref", theBRep, "Parameters", aParameters, "#lod", aGranularity == 0 ? 4 : aGranularity == 1 ? 2 : 1);
        }

        #endregion

        #region Simplifying

        internal static IntPtr ToolPerform(HandleRef theTool, HandleRef theSource)
        {
            return Ref(PerformTool(Obj(theTool), Obj(theSource)));
        }

        /// <summary>
        /// A tool's Perform: the override when the caller wrote one, else the kernel's own tool, which
        /// the stand-in runs as a copy of the model (it changes no B-rep).
        /// </summary>
        private static EvdaRexNativeObject PerformTool(EvdaRexNativeObject theTool, EvdaRexNativeObject theSource)
        {
            EvdaRexDirectorSlot aSlot = FindSlot(theTool, new[] { "Perform" }, typeof(ModelData_Model));
            if (aSlot == null)
            {
                return CopyModel(theSource);
            }
            object aResult = Invoke(aSlot, theSource);
            return aResult is IntPtr ? Obj((IntPtr)aResult) ?? CopyModel(theSource) : CopyModel(theSource);
        }

        internal static IntPtr SimplifierPerform(HandleRef theSimplifier, HandleRef theSource)
        {
            EvdaRexNativeObject aModel = Obj(theSource);
            foreach (EvdaRexNativeObject aTool in Obj(theSimplifier)?.List("Tool").OfType<EvdaRexNativeObject>().ToList() ?? new List<EvdaRexNativeObject>())
            {
                aModel = PerformTool(aTool, aModel);
            }
            return Ref(CopyModel(aModel));
        }

        #endregion

        #region Mesh export

        internal static void SetBCName(HandleRef theMesh, int theIndex, HandleRef theName)
        {
            Set(theMesh, "BCName" + theIndex, Text(theName));
        }

        /// <summary>
        /// A mesh writer: the OpenFOAM writer first asks its boundary condition provider to describe
        /// each boundary condition (1 to the mesh's number of them), as the native writer does; then
        /// the write fails, the stand-in having no mesh writers.
        /// </summary>
        internal static bool WriteMesh(HandleRef theWriter, HandleRef theMesh, HandleRef theFileName)
        {
            EvdaRexNativeObject aWriter = Obj(theWriter);
            EvdaRexNativeObject aMesh = Obj(theMesh);
            EvdaRexNativeObject aProvider = aWriter?["BCProvider"] as EvdaRexNativeObject;
            if (aProvider != null && aMesh != null)
            {
                uint aCount = To<uint>(aMesh["NumberOfBCs"]);
                for (int i = 1; i <= aCount; i++)
                {
                    EvdaRexDirectorSlot aSlot = FindSlot(aProvider, new[] { "BCDescription" }, null);
                    EvdaRexNativeObject aDescription = Make("ModelData_StringPairList");
                    if (aSlot != null && Invoke(aSlot, i, aDescription) is bool && aDescription.List("Item").Count > 0)
                    {
                        aMesh["BCDescription" + i] = aDescription;
                    }
                }
            }
            Log("Cannot write '" + Text(theFileName) + "': the kernel stand-in has no mesh writers.");
            return false;
        }

        #endregion

        #region Lists with iterators

        internal static IntPtr Position(HandleRef theList, int thePosition)
        {
            return Ref(Make("#position", "Pos", thePosition));
        }

        internal static int Position(IntPtr theIterator)
        {
            return To<int>(Obj(theIterator)?["Pos"]);
        }

        internal static void InsertAt(HandleRef theList, int thePosition, HandleRef theItem)
        {
            EvdaRexNativeObject aList = Obj(theList);
            object anItem = Stored(theItem);
            if (aList == null || anItem == null)
            {
                return;
            }
            lock (aList)
            {
                List<object> anItems = aList.List("Item");
                anItems.Insert(thePosition < 0 || thePosition > anItems.Count ? anItems.Count : thePosition, anItem);
            }
        }

        internal static void RemoveAt(HandleRef theList, int thePosition)
        {
            EvdaRexNativeObject aList = Obj(theList);
            if (aList == null)
            {
                return;
            }
            lock (aList)
            {
                List<object> anItems = aList.List("Item");
                int anIndex = thePosition < 0 ? anItems.Count - 1 : thePosition;
                if (anIndex >= 0 && anIndex < anItems.Count)
                {
                    anItems.RemoveAt(anIndex);
                }
            }
        }

        #endregion

        #region Transformations

        /// <summary>
        /// The 3x4 matrix of a transformation: its rotation part times its scale factor, and its
        /// translation part; the identity when nothing was set.
        /// </summary>
        internal static double[] MatrixOf(EvdaRexNativeObject theTransformation)
        {
            if (theTransformation == null)
            {
                return null;
            }
            double[] aRotation = theTransformation["R"] as double[] ?? new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            double[] aTranslation = theTransformation["T"] as double[] ?? new double[3];
            double aScale = theTransformation["S"] is double[] ? ((double[])theTransformation["S"])[0] : 1;
            double[] aMatrix = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    aMatrix[i * 4 + j] = aScale * aRotation[i * 3 + j];
                }
                aMatrix[i * 4 + 3] = aTranslation[i];
            }
            return aMatrix;
        }

        internal static double[] Matrix(HandleRef theTransformation)
        {
            return MatrixOf(Obj(theTransformation)) ?? (double[])theIdentity.Clone();
        }

        internal static void SetPlacement(HandleRef theTransformation, string thePart, double[] theValues)
        {
            Set(theTransformation, thePart, theValues);
        }

        /// <summary>
        /// The matrix of a frame: its X, Y and main directions as columns, its location as the
        /// translation.
        /// </summary>
        private static double[] FrameOf(EvdaRexNativeObject thePlacement)
        {
            double[] aLocation = thePlacement?["Location"] as double[] ?? new double[3];
            double[] aZ = thePlacement?["Axis"] as double[] ?? new double[] { 0, 0, 1 };
            double[] aX = thePlacement?["XDirection"] as double[] ?? new double[] { 1, 0, 0 };
            double[] aY = { aZ[1] * aX[2] - aZ[2] * aX[1], aZ[2] * aX[0] - aZ[0] * aX[2], aZ[0] * aX[1] - aZ[1] * aX[0] };
            return new[] { aX[0], aY[0], aZ[0], aLocation[0], aX[1], aY[1], aZ[1], aLocation[1], aX[2], aY[2], aZ[2], aLocation[2] };
        }

        /// <summary>
        /// Sets the transformation that takes the first frame onto the second: the second frame times
        /// the inverse of the first (whose rotation is orthonormal, so its inverse is its transpose).
        /// </summary>
        internal static void SetFrames(HandleRef theTransformation, HandleRef theFrom, HandleRef theTo)
        {
            double[] f = FrameOf(Obj(theFrom));
            double[] anInverse = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    anInverse[i * 4 + j] = f[j * 4 + i];
                }
                anInverse[i * 4 + 3] = -(f[3] * f[i] + f[7] * f[4 + i] + f[11] * f[8 + i]);
            }
            double[] m = Multiply(FrameOf(Obj(theTo)), anInverse);
            Set(theTransformation, "R", new[] { m[0], m[1], m[2], m[4], m[5], m[6], m[8], m[9], m[10] });
            Set(theTransformation, "T", new[] { m[3], m[7], m[11] });
        }

        #endregion

        #region Assemblies, content equality, PMI outlines

        /// <summary>
        /// Adds to an assembly an instance of an element, placed by a transformation and named when
        /// they are given.
        /// </summary>
        internal static void AddInstance(HandleRef theAssembly, HandleRef theElement, HandleRef theTransformation, HandleRef theName)
        {
            EvdaRexNativeObject anAssembly = Obj(theAssembly);
            if (anAssembly == null || Obj(theElement) == null)
            {
                SetPending(new ArgumentNullException("theElement"));
                return;
            }
            EvdaRexNativeObject anInstance = Make("ModelData_Instance", "Element", theElement, "Trsf", theTransformation, "Name", theName);
            lock (anAssembly)
            {
                anAssembly.List("Instance").Add(anInstance);
            }
        }

        /// <summary>
        /// Equality by content: the same values, the objects among them equal by content in turn,
        /// leaving out the given key.
        /// </summary>
        internal static bool SameContent(HandleRef theFirst, HandleRef theSecond, string theIgnored)
        {
            return SameContent(Obj(theFirst), Obj(theSecond), theIgnored);
        }

        private static bool SameContent(object theFirst, object theSecond, string theIgnored)
        {
            EvdaRexNativeObject a = theFirst as EvdaRexNativeObject;
            EvdaRexNativeObject b = theSecond as EvdaRexNativeObject;
            if (a == null || b == null)
            {
                return theFirst is Array && theSecond is Array
                    ? ((Array)theFirst).Cast<object>().SequenceEqual(((Array)theSecond).Cast<object>())
                    : Equals(theFirst, theSecond);
            }
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            List<string> aKeys = a.Values.Keys.Union(b.Values.Keys).Where(k => k != theIgnored).ToList();
            return a.Type == b.Type && aKeys.All(k => SameContent(a[k], b[k], theIgnored))
                && a.Lists.Keys.Union(b.Lists.Keys).All(k => ListOf(a, k).Count == ListOf(b, k).Count && ListOf(a, k).Zip(ListOf(b, k), (x, y) => SameContent(x, y, theIgnored)).All(x => x));
        }

        internal static int ContentHash(HandleRef theObject, string theIgnored)
        {
            return ContentHash(Obj(theObject), theIgnored);
        }

        private static int ContentHash(object theValue, string theIgnored)
        {
            EvdaRexNativeObject anObject = theValue as EvdaRexNativeObject;
            if (anObject == null)
            {
                return theValue is Array ? ((Array)theValue).Cast<object>().Aggregate(17, (h, x) => h * 31 + (x?.GetHashCode() ?? 0)) : theValue?.GetHashCode() ?? 0;
            }
            int aHash = TypeId(anObject.Type);
            foreach (string aKey in anObject.Values.Keys.Where(k => k != theIgnored).OrderBy(k => k, StringComparer.Ordinal))
            {
                aHash = aHash * 31 + TypeId(aKey) + ContentHash(anObject[aKey], theIgnored);
            }
            return aHash;
        }

        /// <summary>
        /// The polylines of a PMI outline: a polyline outline gives its own line set; the kernel
        /// would tessellate curve outlines onto the plane, which the stand-in cannot, so those give
        /// an empty set.
        /// </summary>
        internal static IntPtr OutlineToLines(HandleRef theOutline, HandleRef thePlane)
        {
            EvdaRexNativeObject aLines = Obj(theOutline)?["LineSet"] as EvdaRexNativeObject;
            return Ref(aLines != null && IsA(aLines, "ModelData_PolyLineSet") ? aLines : Make("ModelData_PolyLineSet"));
        }

        #endregion

        #region Geometry the native kernel evaluates

        /// <summary>
        /// A geometric computation the native kernel does on curves and surfaces (lengths, features,
        /// recognition, conversion): the stand-in evaluates no curve or surface, says so through the
        /// logger and gives the empty result.
        /// </summary>
        internal static T NotComputed<T>(string theWhat, T theResult)
        {
            Log("The kernel stand-in does not compute the " + theWhat + ".");
            return theResult;
        }

        internal static IntPtr EdgeCurve(HandleRef theEdge, ref double theFirst, ref double theLast)
        {
            EvdaRexNativeObject anEdge = Obj(theEdge);
            if (anEdge == null || anEdge["Curve"] == null)
            {
                return IntPtr.Zero;
            }
            theFirst = To<double>(anEdge["FirstParameter"]);
            theLast = To<double>(anEdge["LastParameter"]);
            return Ref((EvdaRexNativeObject)anEdge["Curve"]);
        }

        #endregion

        #region Two-dimensional boxes

        private static readonly string[] theAxes = { "X", "Y" };

        internal static IntPtr Box2d(IntPtr theBox, HandleRef theCorner1, HandleRef theCorner2)
        {
            HandleRef aBox = new HandleRef(null, theBox);
            Box2dAdd(aBox, theCorner1);
            Box2dAdd(aBox, theCorner2);
            return theBox;
        }

        internal static void Box2dAdd(HandleRef theBox, HandleRef thePoint)
        {
            EvdaRexNativeObject aBox = Obj(theBox);
            EvdaRexNativeObject aPoint = Obj(thePoint);
            if (aBox == null || aPoint == null)
            {
                return;
            }
            foreach (string anAxis in theAxes)
            {
                double aValue = To<double>(aPoint[anAxis]);
                aBox[anAxis + "Min"] = aBox[anAxis + "Min"] == null ? aValue : Math.Min(To<double>(aBox[anAxis + "Min"]), aValue);
                aBox[anAxis + "Max"] = aBox[anAxis + "Max"] == null ? aValue : Math.Max(To<double>(aBox[anAxis + "Max"]), aValue);
            }
        }

        private static double[] Box2dValues(EvdaRexNativeObject theBox, string theCorner)
        {
            return theAxes.Select(a => theCorner == "Center"
                ? (To<double>(theBox?[a + "Min"]) + To<double>(theBox?[a + "Max"])) / 2
                : To<double>(theBox?[a + theCorner])).ToArray();
        }

        internal static IntPtr Box2dCorner(HandleRef theBox, string theCorner)
        {
            double[] aValues = Box2dValues(Obj(theBox), theCorner);
            return New("ModelData_Point2d", "X", aValues[0], "Y", aValues[1]);
        }

        internal static HandleRef Box2dCornerRef(HandleRef theBox, string theCorner)
        {
            return Obj(theBox)?["XMin"] == null ? default(HandleRef) : new HandleRef(null, Box2dCorner(theBox, theCorner));
        }

        internal static void Box2dRange(HandleRef theBox, int theAxis, double theMin, double theMax)
        {
            Set(theBox, theAxes[theAxis] + "Min", theMin);
            Set(theBox, theAxes[theAxis] + "Max", theMax);
        }

        internal static double Box2dSize(HandleRef theBox, int theAxis)
        {
            return Get<double>(theBox, theAxes[theAxis] + "Max") - Get<double>(theBox, theAxes[theAxis] + "Min");
        }

        internal static IntPtr Box2dEnlarge(HandleRef theBox, double theX, double theY)
        {
            EvdaRexNativeObject aBox = Obj(theBox);
            if (aBox != null && aBox["XMin"] != null)
            {
                double[] aMargins = { theX, theY };
                for (int i = 0; i < 2; i++)
                {
                    aBox[theAxes[i] + "Min"] = To<double>(aBox[theAxes[i] + "Min"]) - aMargins[i];
                    aBox[theAxes[i] + "Max"] = To<double>(aBox[theAxes[i] + "Max"]) + aMargins[i];
                }
            }
            return theBox.Handle;
        }

        internal static IntPtr Box2dMultiply(HandleRef theBox, double theFactor)
        {
            EvdaRexNativeObject aBox = Obj(theBox);
            foreach (string aKey in aBox?.Values.Keys.ToList() ?? new List<string>())
            {
                aBox[aKey] = To<double>(aBox[aKey]) * theFactor;
            }
            if (theFactor < 0 && aBox != null)
            {
                foreach (string anAxis in theAxes.Where(a => aBox[a + "Min"] != null))
                {
                    object aMin = aBox[anAxis + "Min"];
                    aBox[anAxis + "Min"] = aBox[anAxis + "Max"];
                    aBox[anAxis + "Max"] = aMin;
                }
            }
            return theBox.Handle;
        }

        /// <summary>
        /// A 2D transformation holds nothing the callers can set, so it is the identity.
        /// </summary>
        internal static IntPtr Box2dTransform(HandleRef theBox, HandleRef theTransformation)
        {
            return theBox.Handle;
        }

        internal static bool Box2dIsIn(HandleRef theBox, HandleRef thePoint)
        {
            EvdaRexNativeObject aBox = Obj(theBox);
            EvdaRexNativeObject aPoint = Obj(thePoint);
            return aBox?["XMin"] != null && aPoint != null && theAxes.All(a => To<double>(aPoint[a]) >= To<double>(aBox[a + "Min"]) && To<double>(aPoint[a]) <= To<double>(aBox[a + "Max"]));
        }

        internal static bool Box2dIntersects(HandleRef theBox, HandleRef theOther)
        {
            EvdaRexNativeObject aBox = Obj(theBox);
            EvdaRexNativeObject anOther = Obj(theOther);
            return aBox?["XMin"] != null && anOther?["XMin"] != null
                && theAxes.All(a => To<double>(aBox[a + "Min"]) <= To<double>(anOther[a + "Max"]) && To<double>(anOther[a + "Min"]) <= To<double>(aBox[a + "Max"]));
        }

        #endregion
    }
}
