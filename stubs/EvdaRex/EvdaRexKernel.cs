// Stand-in for the CAD kernel behind the evdarex wrappers (the native library their P/Invoke classes
// call). It is not the kernel: it keeps a table of native objects (handle -> object with a bag of
// values, named lists and director callbacks) so that wrappers can be created, read back what was
// set on them, be walked by visitors and be disposed. It reads and writes no CAD file, and its
// licence calls always refuse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace evdarex
{
    /// <summary>
    /// One native object of the kernel stand-in: its type name (the wrapper's C# name), its values,
    /// its lists and, for director classes, the callbacks the wrapper connected.
    /// </summary>
    internal sealed class EvdaRexNativeObject
    {
        public readonly string Type;
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public readonly Dictionary<string, List<object>> Lists = new Dictionary<string, List<object>>();
        public readonly Dictionary<EvdaRexNativeObject, EvdaRexNativeObject> ValuesFor = new Dictionary<EvdaRexNativeObject, EvdaRexNativeObject>();
        public List<EvdaRexDirectorSlot> Slots;
        public IntPtr Origin;

        public EvdaRexNativeObject(string theType)
        {
            Type = theType;
        }

        public List<object> List(string theKey)
        {
            List<object> aList;
            if (!Lists.TryGetValue(theKey, out aList))
            {
                aList = new List<object>();
                Lists[theKey] = aList;
            }
            return aList;
        }

        public object this[string theKey]
        {
            get
            {
                object aValue;
                return Values.TryGetValue(theKey, out aValue) ? aValue : null;
            }
            set { Values[theKey] = value; }
        }

        /// <summary>
        /// A copy for value types: values and lists are copied, value-type members are copied in turn.
        /// </summary>
        public EvdaRexNativeObject Clone()
        {
            EvdaRexNativeObject aCopy = new EvdaRexNativeObject(Type);
            lock (this)
            {
                foreach (KeyValuePair<string, object> aPair in Values)
                {
                    aCopy.Values[aPair.Key] = EvdaRexKernel.Keep(aPair.Value);
                }
                foreach (KeyValuePair<string, List<object>> aPair in Lists)
                {
                    aCopy.Lists[aPair.Key] = aPair.Value.Select(EvdaRexKernel.Keep).ToList();
                }
            }
            return aCopy;
        }
    }

    /// <summary>
    /// One director callback: the static dispatcher, the handle it takes first, the method it stands
    /// for and that method's parameter types (the wrapper's swigMethodTypesN).
    /// </summary>
    internal sealed class EvdaRexDirectorSlot
    {
        public Delegate Dispatcher;
        public IntPtr Handle;
        public string Method;
        public Type[] Types;
    }

    /// <summary>
    /// The kernel stand-in: the handle table and what the entry points of the six P/Invoke classes do.
    /// </summary>
    internal static partial class EvdaRexKernel
    {
        #region Handle table

        private static readonly ConcurrentDictionary<IntPtr, EvdaRexNativeObject> theTable = new ConcurrentDictionary<IntPtr, EvdaRexNativeObject>();
        private static long theNextHandle = 0x10000;
        private static readonly ConcurrentDictionary<string, Type> theTypes = new ConcurrentDictionary<string, Type>();
        private static readonly Regex theValueTypes = new Regex(@"^(Base_(UTF16)?String|Base_Uuid|ModelData_(Point|Point2d|Vector|Vector2d|Vectorf|Direction|Direction2d|Color|Transformation|Transformation2d|Box|Box2d|Axis1Placement|Axis2Placement|Axis2Placement2d|Axis3Placement|Ratio|StringPair|LineProperties|Material|IntList|PointList|Point2dList|VectorfList|ColorList|ByteList|IndexArray|PropertyTable\.TimeType)|.*Parameters)$");

        /// <summary>
        /// A new handle on an object. Every object handed out gets its own handle, so a wrapper that
        /// owns and deletes its handle never takes the object from another holder.
        /// </summary>
        internal static IntPtr Ref(EvdaRexNativeObject theObject)
        {
            if (theObject == null)
            {
                return IntPtr.Zero;
            }
            IntPtr aHandle = new IntPtr(Interlocked.Add(ref theNextHandle, 16));
            theTable[aHandle] = theObject;
            return aHandle;
        }

        internal static EvdaRexNativeObject Obj(IntPtr theHandle)
        {
            EvdaRexNativeObject anObject;
            return theHandle != IntPtr.Zero && theTable.TryGetValue(theHandle, out anObject) ? anObject : null;
        }

        internal static EvdaRexNativeObject Obj(HandleRef theHandle)
        {
            return Obj(theHandle.Handle);
        }

        internal static bool IsValue(string theType)
        {
            return theType != null && theValueTypes.IsMatch(theType);
        }

        /// <summary>
        /// What a container keeps of an object handed in: a copy of a value, the object itself otherwise.
        /// </summary>
        internal static object Keep(object theValue)
        {
            if (theValue is Array)
            {
                return ((Array)theValue).Clone();
            }
            EvdaRexNativeObject anObject = theValue as EvdaRexNativeObject;
            return anObject != null && IsValue(anObject.Type) ? anObject.Clone() : theValue;
        }

        internal static object Stored(object theValue)
        {
            return theValue is HandleRef ? Keep(Obj((HandleRef)theValue)) : theValue;
        }

        /// <summary>
        /// A handle for a result: a copy of a value when the caller owns it, the object otherwise.
        /// </summary>
        internal static IntPtr Out(object theValue, bool theOwn)
        {
            EvdaRexNativeObject anObject = theValue as EvdaRexNativeObject;
            if (anObject == null)
            {
                return IntPtr.Zero;
            }
            return Ref(theOwn && IsValue(anObject.Type) ? anObject.Clone() : anObject);
        }

        internal static Type ClrType(string theName)
        {
            return theTypes.GetOrAdd(theName, n => typeof(EvdaRexKernel).Assembly.GetType("evdarex." + n.Replace('.', '+')));
        }

        /// <summary>
        /// Whether the wrapper class is a director, one whose overrides the kernel calls back.
        /// </summary>
        internal static bool IsDirector(string theType)
        {
            Type aType = ClrType(theType);
            return aType != null && aType.GetMethod("SwigDirectorConnect", BindingFlags.Instance | BindingFlags.NonPublic) != null;
        }

        internal static bool IsA(EvdaRexNativeObject theObject, string theType)
        {
            if (theObject == null)
            {
                return false;
            }
            Type aBase = ClrType(theType);
            Type aType = ClrType(theObject.Type);
            return aBase != null && aType != null ? aBase.IsAssignableFrom(aType) : theObject.Type == theType;
        }

        internal static T To<T>(object theValue)
        {
            if (theValue == null)
            {
                return default(T);
            }
            if (theValue is T)
            {
                return (T)theValue;
            }
            try
            {
                return (T)Convert.ChangeType(theValue, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Builds an object without a handle, as the kernel does for the results it makes itself.
        /// </summary>
        internal static EvdaRexNativeObject Make(string theType, params object[] theKeyValues)
        {
            EvdaRexNativeObject anObject = new EvdaRexNativeObject(theType);
            for (int i = 0; i + 1 < theKeyValues.Length; i += 2)
            {
                anObject.Values[(string)theKeyValues[i]] = Stored(theKeyValues[i + 1]);
            }
            OnNew(anObject);
            return anObject;
        }

        #endregion

        #region Generic entry points: construction, values, lists

        internal static IntPtr New(string theType, params object[] theKeyValues)
        {
            EvdaRexNativeObject anObject = Make(theType, theKeyValues);
            IntPtr aHandle = Ref(anObject);
            anObject.Origin = aHandle;
            return aHandle;
        }

        /// <summary>
        /// The copy constructor: a value or a director (an observer, a visitor, an appender, whose
        /// callbacks are its own) is copied, a shared object (a model element, a status) is the same
        /// object under a new handle.
        /// </summary>
        internal static IntPtr Copy(HandleRef theOther, string theType)
        {
            EvdaRexNativeObject anOther = Obj(theOther);
            if (anOther == null)
            {
                return New(theType);
            }
            bool aCopied = IsValue(anOther.Type) || anOther.Slots != null || IsDirector(anOther.Type);
            return Ref(aCopied ? anOther.Clone() : anOther);
        }

        internal static void Delete(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject;
            if (theHandle.Handle != IntPtr.Zero && theTable.TryRemove(theHandle.Handle, out anObject) && anObject.Origin == theHandle.Handle)
            {
                OnDelete(anObject);
            }
        }

        internal static T Get<T>(HandleRef theHandle, string theKey)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return default(T);
            }
            lock (anObject)
            {
                return To<T>(anObject[theKey]);
            }
        }

        internal static void Set(HandleRef theHandle, string theKey, object theValue)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject != null)
            {
                object aValue = Stored(theValue);
                lock (anObject)
                {
                    anObject[theKey] = aValue;
                }
            }
        }

        /// <summary>
        /// Reads an object member. A missing one is null when the wrapper checks for it, else a new
        /// default object (kept when it is a part of the holder the caller may change).
        /// </summary>
        internal static IntPtr GetObj(HandleRef theHandle, string theKey, string theType, bool theOwn, bool theOrNull)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return IntPtr.Zero;
            }
            object aValue;
            lock (anObject)
            {
                aValue = anObject[theKey];
                if (aValue == null && !theOrNull)
                {
                    aValue = Make(theType);
                    if (!theOwn || !IsValue(theType))
                    {
                        anObject[theKey] = aValue;
                    }
                }
            }
            return Out(aValue, theOwn);
        }

        /// <summary>
        /// The bag of values an object keeps for one of its parts (a subshape's name, an element's
        /// appearance).
        /// </summary>
        internal static EvdaRexNativeObject For(EvdaRexNativeObject theObject, EvdaRexNativeObject theTarget)
        {
            lock (theObject)
            {
                EvdaRexNativeObject aBag;
                if (!theObject.ValuesFor.TryGetValue(theTarget, out aBag))
                {
                    aBag = new EvdaRexNativeObject("#for");
                    theObject.ValuesFor[theTarget] = aBag;
                }
                return aBag;
            }
        }

        internal static void SetFor(HandleRef theHandle, string theKey, HandleRef theTarget, object theValue)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            if (anObject != null && aTarget != null)
            {
                For(anObject, aTarget)[theKey] = Stored(theValue);
            }
        }

        internal static IntPtr GetObjFor(HandleRef theHandle, string theKey, HandleRef theTarget, string theType, bool theOwn)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            if (anObject == null || aTarget == null)
            {
                return IntPtr.Zero;
            }
            object aValue = For(anObject, aTarget)[theKey];
            return aValue != null ? Out(aValue, theOwn) : Out(Make(theType), theOwn);
        }

        internal static IntPtr AddFor(HandleRef theHandle, string theKey, HandleRef theTarget, HandleRef theItem)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            object anItem = Stored(theItem);
            if (anObject != null && aTarget != null && anItem != null)
            {
                EvdaRexNativeObject aBag = For(anObject, aTarget);
                lock (aBag)
                {
                    aBag.List(theKey).Add(anItem);
                }
            }
            return IntPtr.Zero;
        }

        internal static bool RemoveFor(HandleRef theHandle, string theKey, HandleRef theTarget, HandleRef theItem)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            EvdaRexNativeObject anItem = Obj(theItem);
            if (anObject == null || aTarget == null || anItem == null)
            {
                return false;
            }
            EvdaRexNativeObject aBag = For(anObject, aTarget);
            lock (aBag)
            {
                return aBag.List(theKey).Remove(anItem);
            }
        }

        internal static bool ContainsFor(HandleRef theHandle, string theKey, HandleRef theTarget, HandleRef theItem)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            EvdaRexNativeObject anItem = Obj(theItem);
            return anObject != null && aTarget != null && anItem != null && For(anObject, aTarget).List(theKey).Contains(anItem);
        }

        /// <summary>
        /// The list a name stands for: the name itself or its singular (the lists are named after
        /// what their Add takes, NumberOfXs counts them); "*" is the object's first list.
        /// </summary>
        internal static List<object> ListOf(EvdaRexNativeObject theObject, string theKey)
        {
            if (theKey == "*")
            {
                List<object> aFirst = theObject.Lists.Values.FirstOrDefault();
                return aFirst ?? theObject.List("Item");
            }
            foreach (string aName in KeyVariants(theKey))
            {
                List<object> aList;
                if (theObject.Lists.TryGetValue(aName, out aList))
                {
                    return aList;
                }
            }
            return theObject.List(theKey);
        }

        private static IEnumerable<string> KeyVariants(string theKey)
        {
            yield return theKey;
            if (theKey.EndsWith("ies"))
            {
                yield return theKey.Substring(0, theKey.Length - 3) + "y";
            }
            if (theKey.EndsWith("es"))
            {
                yield return theKey.Substring(0, theKey.Length - 2);
            }
            if (theKey.EndsWith("s"))
            {
                yield return theKey.Substring(0, theKey.Length - 1);
            }
            yield return theKey.Replace("Defenition", "Definition").TrimEnd('s');
        }

        internal static void Add(HandleRef theHandle, string theKey, params object[] theItems)
        {
            AddItems(theHandle, theKey, theItems);
        }

        /// <summary>
        /// Adds and hands back the item added, as the Add methods that return it do.
        /// </summary>
        internal static IntPtr AddRef(HandleRef theHandle, string theKey, params object[] theItems)
        {
            return Out(AddItems(theHandle, theKey, theItems), false);
        }

        private static object AddItems(HandleRef theHandle, string theKey, object[] theItems)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            object aLast = null;
            if (anObject == null)
            {
                return null;
            }
            lock (anObject)
            {
                List<object> aList = ListOf(anObject, theKey);
                foreach (object anItem in theItems)
                {
                    aLast = Stored(anItem);
                    if (aLast != null)
                    {
                        aList.Add(aLast);
                    }
                }
            }
            return aLast;
        }

        internal static bool Remove(HandleRef theHandle, string theKey, HandleRef theItem)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject anItem = Obj(theItem);
            if (anObject == null || anItem == null)
            {
                return false;
            }
            lock (anObject)
            {
                List<object> aList = ListOf(anObject, theKey);
                int anIndex = aList.FindIndex(x => Same(x, anItem));
                if (anIndex < 0)
                {
                    return false;
                }
                aList.RemoveAt(anIndex);
                return true;
            }
        }

        internal static bool Contains(HandleRef theHandle, string theKey, HandleRef theItem)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            EvdaRexNativeObject anItem = Obj(theItem);
            if (anObject == null || anItem == null)
            {
                return false;
            }
            lock (anObject)
            {
                return ListOf(anObject, theKey).Any(x => Same(x, anItem));
            }
        }

        internal static uint Count(HandleRef theHandle, string theKey)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return 0;
            }
            lock (anObject)
            {
                return (uint)ListOf(anObject, theKey).Count;
            }
        }

        internal static T Item<T>(HandleRef theHandle, string theKey, long theIndex)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return default(T);
            }
            lock (anObject)
            {
                List<object> aList = ListOf(anObject, theKey);
                return theIndex >= 0 && theIndex < aList.Count ? To<T>(aList[(int)theIndex]) : default(T);
            }
        }

        internal static IntPtr ItemObj(HandleRef theHandle, string theKey, long theIndex, bool theOwn)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return IntPtr.Zero;
            }
            lock (anObject)
            {
                List<object> aList = ListOf(anObject, theKey);
                return theIndex >= 0 && theIndex < aList.Count ? Out(aList[(int)theIndex], theOwn) : IntPtr.Zero;
            }
        }

        internal static void SetItem(HandleRef theHandle, string theKey, long theIndex, object theValue)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return;
            }
            lock (anObject)
            {
                List<object> aList = ListOf(anObject, theKey);
                if (theIndex >= 0 && theIndex < aList.Count)
                {
                    aList[(int)theIndex] = Stored(theValue);
                }
            }
        }

        internal static bool Has(HandleRef theHandle, string theKey)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return false;
            }
            lock (anObject)
            {
                return anObject[theKey] != null || ListOf(anObject, theKey).Count > 0;
            }
        }

        internal static void Clear(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return;
            }
            lock (anObject)
            {
                foreach (List<object> aList in anObject.Lists.Values)
                {
                    aList.Clear();
                }
                anObject.ValuesFor.Clear();
                if (anObject.Values.ContainsKey("Data"))
                {
                    anObject.Values["Data"] = string.Empty;
                }
            }
        }

        internal static bool IsEmpty(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return true;
            }
            lock (anObject)
            {
                string aData = anObject["Data"] as string;
                return aData != null ? aData.Length == 0 : anObject.Lists.Values.All(l => l.Count == 0);
            }
        }

        /// <summary>
        /// Equality as the kernel has it: the same object, or equal contents for values.
        /// </summary>
        internal static bool Same(object theFirst, object theSecond)
        {
            EvdaRexNativeObject aFirst = theFirst as EvdaRexNativeObject;
            EvdaRexNativeObject aSecond = theSecond as EvdaRexNativeObject;
            if (aFirst == null || aSecond == null)
            {
                return aFirst == aSecond && Equals(theFirst, theSecond);
            }
            if (ReferenceEquals(aFirst, aSecond))
            {
                return true;
            }
            if (!IsValue(aFirst.Type) || aFirst.Type != aSecond.Type)
            {
                return false;
            }
            return aFirst.Values.Count == aSecond.Values.Count
                && aFirst.Values.All(p => aSecond.Values.ContainsKey(p.Key) && Same(p.Value, aSecond.Values[p.Key]))
                && aFirst.Lists.All(p => aSecond.Lists.ContainsKey(p.Key) && p.Value.Count == aSecond.Lists[p.Key].Count
                    && p.Value.Zip(aSecond.Lists[p.Key], Same).All(x => x));
        }

        internal static bool Same(HandleRef theFirst, HandleRef theSecond)
        {
            return Same((object)Obj(theFirst), Obj(theSecond));
        }

        internal static bool IsNull(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            return anObject == null || anObject["#null"] != null;
        }

        internal static void Nullify(HandleRef theHandle)
        {
            Set(theHandle, "#null", true);
        }

        /// <summary>
        /// A call the kernel stand-in has no rule for: the arguments are kept under the method's name,
        /// so a later read of that name gives them back.
        /// </summary>
        internal static void Record(HandleRef theHandle, string theKey, params object[] theArgs)
        {
            Set(theHandle, theKey, theArgs.Length == 1 ? theArgs[0] : (object)theArgs.Select(Stored).ToArray());
        }

        #endregion

        #region Types

        /// <summary>
        /// The type id of a class: a stable number made from its name.
        /// </summary>
        internal static int TypeId(string theType)
        {
            uint aHash = 2166136261;
            foreach (char c in theType)
            {
                aHash = (aHash ^ c) * 16777619;
            }
            return (int)(aHash & 0x3fffffff);
        }

        internal static int TypeIdOf(HandleRef theHandle)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            return anObject == null ? 0 : TypeId(anObject.Type);
        }

        internal static IntPtr Cast(HandleRef theHandle, string theType)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            return IsA(anObject, theType) ? Ref(anObject) : IntPtr.Zero;
        }

        internal static bool IsA(HandleRef theHandle, string theType)
        {
            return IsA(Obj(theHandle), theType);
        }

        #endregion

        #region Iterators

        /// <summary>
        /// An iterator over a snapshot of the container's list (or of a part's list, for the
        /// iterators that take a subshape first).
        /// </summary>
        internal static IntPtr Iter(string theType, string theKey, HandleRef theContainer)
        {
            EvdaRexNativeObject aContainer = Obj(theContainer);
            List<object> anItems = new List<object>();
            if (aContainer != null)
            {
                lock (aContainer)
                {
                    anItems.AddRange(theKey == "#elements" ? ElementsOf(aContainer) : ListOf(aContainer, theKey));
                }
            }
            return New(theType, "#items", anItems, "#pos", 0);
        }

        internal static IntPtr IterFor(string theType, string theKey, HandleRef theTarget, HandleRef theContainer)
        {
            EvdaRexNativeObject aContainer = Obj(theContainer);
            EvdaRexNativeObject aTarget = Obj(theTarget);
            List<object> anItems = new List<object>();
            if (aContainer != null && aTarget != null)
            {
                anItems.AddRange(For(aContainer, aTarget).List(theKey));
            }
            return New(theType, "#items", anItems, "#pos", 0);
        }

        internal static bool HasNext(HandleRef theIterator)
        {
            EvdaRexNativeObject anIterator = Obj(theIterator);
            return anIterator != null && (int)anIterator["#pos"] < ((List<object>)anIterator["#items"]).Count;
        }

        internal static IntPtr Next(HandleRef theIterator, bool theOwn)
        {
            EvdaRexNativeObject anIterator = Obj(theIterator);
            if (!HasNext(theIterator))
            {
                SetPending(new InvalidOperationException("The iterator has no next element."));
                return IntPtr.Zero;
            }
            int aPos = (int)anIterator["#pos"];
            anIterator["#pos"] = aPos + 1;
            return Out(((List<object>)anIterator["#items"])[aPos], theOwn);
        }

        /// <summary>
        /// What an element iterator walks: a model's roots, an assembly's instances, an instance's
        /// reference, a layer's elements.
        /// </summary>
        internal static IEnumerable<object> ElementsOf(EvdaRexNativeObject theContainer)
        {
            if (IsA(theContainer, "ModelData_Model"))
            {
                return theContainer.List("Root");
            }
            if (IsA(theContainer, "ModelData_Instance"))
            {
                object aReference = theContainer["Reference"];
                return aReference != null ? new[] { aReference } : new object[0];
            }
            if (IsA(theContainer, "ModelData_Assembly"))
            {
                return theContainer.List("Instance");
            }
            return theContainer.List("Element");
        }

        #endregion

        #region Pending exceptions

        [ThreadStatic]
        private static Exception thePending;

        internal static void SetPending(Exception theException)
        {
            if (thePending == null)
            {
                thePending = theException;
            }
        }

        internal static bool Pending
        {
            get { return thePending != null; }
        }

        internal static Exception Retrieve()
        {
            Exception anException = thePending;
            thePending = null;
            return anException;
        }

        #endregion

        #region Directors

        private static readonly Regex theDispatcherName = new Regex(@"^SwigDirector(?<name>.+?)(__SWIG_\d+)?_Dispatcher$");

        /// <summary>
        /// Keeps the callbacks a director wrapper connected: pairs of (dispatcher, handle), slot n
        /// standing for the method whose parameter types are the wrapper's swigMethodTypesN.
        /// </summary>
        internal static void Connect(HandleRef theHandle, params object[] thePairs)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            if (anObject == null)
            {
                return;
            }
            List<EvdaRexDirectorSlot> aSlots = new List<EvdaRexDirectorSlot>();
            for (int i = 0; i + 1 < thePairs.Length; i += 2)
            {
                Delegate aDispatcher = thePairs[i] as Delegate;
                IntPtr aCallbackHandle = thePairs[i + 1] is IntPtr ? (IntPtr)thePairs[i + 1] : IntPtr.Zero;
                if (aDispatcher == null || aCallbackHandle == IntPtr.Zero)
                {
                    continue;
                }
                Match aName = theDispatcherName.Match(aDispatcher.Method.Name);
                FieldInfo aTypesField = aDispatcher.Method.DeclaringType.GetField("swigMethodTypes" + (i / 2), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                aSlots.Add(new EvdaRexDirectorSlot
                {
                    Dispatcher = aDispatcher,
                    Handle = aCallbackHandle,
                    Method = aName.Success ? aName.Groups["name"].Value : aDispatcher.Method.Name,
                    Types = aTypesField != null ? (Type[])aTypesField.GetValue(null) : null
                });
            }
            lock (anObject)
            {
                anObject.Slots = aSlots;
            }
        }

        /// <summary>
        /// The slot of a method that takes this argument: the one whose parameter type fits it best.
        /// </summary>
        internal static EvdaRexDirectorSlot FindSlot(EvdaRexNativeObject theDirector, string[] theMethods, Type theArgument, int theArgumentIndex = 0)
        {
            if (theDirector == null || theDirector.Slots == null)
            {
                return null;
            }
            EvdaRexDirectorSlot aBest = null;
            int aBestDepth = -1;
            foreach (EvdaRexDirectorSlot aSlot in theDirector.Slots)
            {
                if (!theMethods.Contains(aSlot.Method))
                {
                    continue;
                }
                if (aSlot.Types == null || theArgument == null || aSlot.Types.Length <= theArgumentIndex)
                {
                    if (aBest == null && (theArgument == null || aSlot.Types == null))
                    {
                        aBest = aSlot;
                    }
                    continue;
                }
                Type aParameter = aSlot.Types[theArgumentIndex];
                if (aParameter.IsAssignableFrom(theArgument))
                {
                    int aDepth = 0;
                    for (Type t = aParameter; t != null; t = t.BaseType)
                    {
                        aDepth++;
                    }
                    if (aDepth > aBestDepth)
                    {
                        aBest = aSlot;
                        aBestDepth = aDepth;
                    }
                }
            }
            return aBest;
        }

        /// <summary>
        /// Calls back into managed code as the kernel does: through the static dispatcher, with fresh
        /// handles for object arguments. An exception thrown there becomes the pending exception.
        /// </summary>
        internal static object Invoke(EvdaRexDirectorSlot theSlot, params object[] theArgs)
        {
            object[] anArgs = new object[theArgs.Length + 1];
            anArgs[0] = theSlot.Handle;
            for (int i = 0; i < theArgs.Length; i++)
            {
                object anArg = theArgs[i];
                if (anArg is HandleRef)
                {
                    anArg = Ref(Obj((HandleRef)anArg));
                }
                else if (anArg is EvdaRexNativeObject)
                {
                    anArg = Ref((EvdaRexNativeObject)anArg);
                }
                anArgs[i + 1] = anArg;
            }
            try
            {
                return theSlot.Dispatcher.DynamicInvoke(anArgs);
            }
            catch (TargetInvocationException anException)
            {
                SetPending(anException.InnerException ?? anException);
                return null;
            }
        }

        /// <summary>
        /// The kernel's virtual call: the connected override when there is one, else null (the
        /// kernel's own base method, which for visitors does nothing).
        /// </summary>
        internal static object Call(HandleRef theHandle, string theMethod, string theParameterType, params object[] theArgs)
        {
            EvdaRexNativeObject anObject = Obj(theHandle);
            Type aParameter = theParameterType != null ? ClrType(theParameterType) : null;
            EvdaRexDirectorSlot aSlot = FindSlot(anObject, new[] { theMethod }, aParameter);
            return aSlot != null ? Invoke(aSlot, theArgs) : null;
        }

        internal static bool CallBool(HandleRef theHandle, string theMethod, string theParameterType, bool theDefault, params object[] theArgs)
        {
            object aResult = Call(theHandle, theMethod, theParameterType, theArgs);
            return aResult is bool ? (bool)aResult : theDefault;
        }

        #endregion

        #region Visiting

        private static readonly string[] theLeafMethods = { "Apply", "Visit" };
        private static readonly string[] theEnterMethods = { "VisitEnter" };
        private static readonly string[] theLeaveMethods = { "VisitLeave" };

        /// <summary>
        /// Accept of a container: each of its items (or the host itself) goes to the visitor.
        /// </summary>
        internal static void Accept(HandleRef theHost, HandleRef theVisitor, string theKey)
        {
            EvdaRexNativeObject aHost = Obj(theHost);
            EvdaRexNativeObject aVisitor = Obj(theVisitor);
            if (aHost == null || aVisitor == null)
            {
                return;
            }
            if (theKey == null)
            {
                Visit(aVisitor, aHost);
                return;
            }
            List<object> anItems;
            lock (aHost)
            {
                anItems = ListOf(aHost, theKey).ToList();
            }
            foreach (EvdaRexNativeObject anItem in anItems.OfType<EvdaRexNativeObject>())
            {
                Visit(aVisitor, anItem);
            }
        }

        /// <summary>
        /// Hands one item to a visitor: VisitEnter, its children, VisitLeave for a composite; Apply or
        /// Visit for a leaf. A decorating visitor stays in the walk and passes each item on to the
        /// visitor it wraps; a unique visitor passes each part and assembly once, however many
        /// instances refer to it.
        /// </summary>
        internal static void Visit(EvdaRexNativeObject theVisitor, EvdaRexNativeObject theItem)
        {
            EvdaRexNativeObject aCallee = theVisitor;
            while (Decorates(aCallee))
            {
                if (IsA(aCallee, "ModelData_SceneGraphElementUniqueVisitor"))
                {
                    HashSet<EvdaRexNativeObject> aSeen = (HashSet<EvdaRexNativeObject>)(aCallee["#seen"] ?? (aCallee["#seen"] = new HashSet<EvdaRexNativeObject>()));
                    if (!IsA(theItem, "ModelData_Instance") && !aSeen.Add(theItem))
                    {
                        return;
                    }
                }
                aCallee = (EvdaRexNativeObject)aCallee["Ref"];
            }
            Type anItemType = ClrType(theItem.Type);
            IEnumerable<object> aChildren = ChildrenOf(theItem);
            if (aChildren == null)
            {
                EvdaRexDirectorSlot aLeaf = FindSlot(aCallee, theLeafMethods, anItemType);
                if (aLeaf != null)
                {
                    Invoke(aLeaf, theItem);
                }
                return;
            }
            EvdaRexDirectorSlot anEnter = FindSlot(aCallee, theEnterMethods, anItemType);
            object aResult = anEnter != null ? Invoke(anEnter, theItem) : null;
            if (!(aResult is bool) || (bool)aResult)
            {
                foreach (EvdaRexNativeObject aChild in aChildren.ToList().OfType<EvdaRexNativeObject>())
                {
                    Visit(theVisitor, aChild);
                }
            }
            EvdaRexDirectorSlot aLeave = FindSlot(aCallee, theLeaveMethods, anItemType);
            if (aLeave != null)
            {
                Invoke(aLeave, theItem);
            }
        }

        /// <summary>
        /// A decorator made from C# is connected with no callbacks of its own: it decorates the
        /// visitor it was made with.
        /// </summary>
        private static bool Decorates(EvdaRexNativeObject theVisitor)
        {
            return theVisitor["Ref"] is EvdaRexNativeObject && (theVisitor.Slots == null || theVisitor.Slots.Count == 0);
        }

        /// <summary>
        /// The items under a composite the visitors walk into, or null for a leaf.
        /// </summary>
        internal static IEnumerable<object> ChildrenOf(EvdaRexNativeObject theItem)
        {
            if (IsA(theItem, "ModelData_Assembly"))
            {
                return theItem.List("Instance");
            }
            if (IsA(theItem, "ModelData_Instance"))
            {
                return ElementsOf(theItem);
            }
            if (IsA(theItem, "ModelData_BIMCompositeElement") || IsA(theItem, "ModelData_BIMStorey") || IsA(theItem, "ModelData_BIMBuilding") || IsA(theItem, "ModelData_BIMSite"))
            {
                return theItem.Lists.Values.SelectMany(l => l).ToList();
            }
            return null;
        }

        #endregion
    }
}
