/*
 * Wraps a native property table of named, typed values (32- and 64-bit integers, single and double
 * floats, time values, strings, points and boxes) for managed callers, and sends every operation
 * to an EvdaRexCorePINVOKE entry point together with the wrapper's native pointer. Each wrapper
 * pairs a HandleRef with an ownership flag, and Dispose or a finalizer deletes the native object
 * only while that flag is set. Reading the properties back works through visitors. A managed
 * subclass overrides Apply, and its constructor registers a static dispatcher and a weak GCHandle
 * with the native visitor for each overridden overload. Accept then lets native code call back
 * through them into the override, wrapping raw pointers into owning managed objects. VoidVisitor
 * and CombinedVisitor do their own registration, and CombinedVisitor adds a ninth slot for Visit.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/* \class ModelData_PropertyTable
 * \brief The PropertyTable container specified as a C++ map type and provides all
 * operations required in the CAD-Exchanger engine to work with properties.
 */
public class ModelData_PropertyTable : ModelData_BaseObject {
  /// <summary>
  /// Pointer to the native table as this class sees it. The base class receives an upcast pointer
  /// instead, so the two may differ, and every native call in this class passes this one.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The upcast runs through a native entry point before the base constructor runs, so the base
  /// gets its own pointer to the object together with the ownership flag. Passing cMemoryOwn true
  /// makes this wrapper responsible for deleting the native table when it is disposed.
  /// </summary>
  public ModelData_PropertyTable(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_SWIGUpcast(cPtr), cMemoryOwn) {
    // HandleRef ties the pointer to this wrapper, so the runtime keeps the wrapper reachable for
    // the length of each P/Invoke call that receives it, and a finalizer cannot release the table
    // during such a call.
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers pass a table to native code. A null argument becomes a HandleRef to
  /// IntPtr.Zero, so Add((ModelData_PropertyTable)null) sends a null source pointer without any
  /// managed check in between.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PropertyTable obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes the native table at most once. The lock serializes calls from Dispose and from a
  /// finalizer, and the handle is zeroed after the first pass, so a second call skips straight to
  /// base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The inherited ownership flag is cleared before the native delete, so it is already false
        // when base.Dispose runs a few lines later.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Only an owning wrapper deletes. One built with cMemoryOwn false, such as a wrapper
          // around a table owned elsewhere, just drops its pointer below.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PropertyTable(swigCPtr);
        }
        // A zero handle marks the wrapper as disposed. Any method called afterwards passes
        // IntPtr.Zero to the native entry point.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every call, even when the handle was already zero, so the base class always gets
      // its own disposal step.
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Static, so it needs no instance. The identifier comes straight from the native entry point and
  /// is not cached in managed code.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_GetTypeId();
    return ret;
  }

  /// <summary>
  /// The only path in this class that creates a new native table. The initialized marker only
  /// selects this overload; its pointer goes to the native constructor, and the pointer that comes
  /// back is wrapped with ownership true.
  /// </summary>
  private ModelData_PropertyTable(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    // Runs after the chained constructor has already stored the new pointer. If construction left
    // a native exception pending, it is rethrown here as a managed exception instead of returning
    // a wrapper.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds an integer property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, int theValue) {
    // Passes the name as a native string pointer and the value by value; a null name becomes
    // IntPtr.Zero through getCPtr. The compiler picks the overload, and so the native entry point,
    // from the static type of theValue. Add(name, 5) stores through the 32-bit overload, while
    // Add(name, 5L) reaches the 64-bit one.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
    // Rethrows any exception the native call left pending, so the caller sees a managed exception
    // right after the failing Add rather than on a later call.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds a 64-bit integer property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, long theValue) {
    // Chosen only for long arguments. An int variable binds to the 32-bit overload instead, so
    // write Add(name, (long)count) when the 64-bit kind is wanted.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds a floating-point (single precision) property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, float theValue) {
    // Float arguments land here. A literal such as 1.5 is a double in C# and selects the double
    // overload, so write 1.5f to store a single-precision value.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds a floating-point (double precision) property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, double theValue) {
    // Double values pass by value. An int or float argument never reaches this overload, because
    // an exact-match overload exists for each.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds `StorageTimeType` property (time_t type value). This function
    * is used to write in a storage file the physical time of the moment of storage.
    * This time is stored automatically by CAD-ExchangerIO algorithms. If the CAD file is transformed
    * from one CAD format to another, the new value of this property will be equal to a time of
    * transformation.
    * \param[in] theName The name of the property.
    * \param[in] theValue The time_t type value of the property.
    */
  public void Add(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue) {
    // Passes the TimeType wrapper's native pointer, not its myValue number. A null TimeType sends
    // IntPtr.Zero.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds a string property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, Base_UTF16String theValue) {
    // Name and value both travel as native string pointers through getCPtr, so each must be a
    // Base_UTF16String wrapper. Null for either becomes IntPtr.Zero.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds a point property.
    * \param[in] theName The name of the property.
    * \param[in] theValue The value of the property.
    */
  public void Add(Base_UTF16String theName, ModelData_Point theValue) {
    // The point goes across by its native pointer, as every reference-typed value in this class
    // does.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \overload
    */
  public void Add(Base_UTF16String theName, ModelData_Box theValue) {
    // Stores a box value. It follows the same name-plus-pointer pattern as the point overload,
    // passing the box's native pointer.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /* \brief Adds all properties from another table
    * to this object.
    * \param[in] theTable The source table.
    */
  public void Add(ModelData_PropertyTable theTable) {
    // Merges with a single native call that receives both table pointers. How names already
    // present in this table are handled is decided on the native side. A null source is sent as
    // IntPtr.Zero.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Add__SWIG_8(swigCPtr, ModelData_PropertyTable.getCPtr(theTable));
  }

  /* \brief Checks if the property table contains the property.
    * \param[in] theName The property name.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property exists.
    */
  public bool HasProperty(Base_UTF16String theName, bool theFlushProviders) {
    // Both HasProperty overloads call separate native entry points. This one forwards
    // theFlushProviders unchanged, so the caller decides whether providers are filled before the
    // name is looked up.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_HasProperty__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool HasProperty(Base_UTF16String theName) {
    // Calls a separate native entry point that takes no flush argument, so any flush behaviour of
    // this form is set natively rather than chosen in managed code.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_HasProperty__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Checks whether the property table is empty.
    * \returns true if there are no properties.
    */
  public bool IsEmpty() {
    // No managed state is consulted. Each call asks the native table again, so the answer follows
    // every Add, Remove or Clear made before it.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_IsEmpty(swigCPtr);
    return ret;
  }

  /* \brief Returns the count of properties.
    * \returns Property count.
    */
  public uint Size() {
    // Returned as uint, so comparing it with int counts needs a cast. In a checked context a value
    // above int.MaxValue would throw on conversion to int.
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Size(swigCPtr);
    return ret;
  }

  /* \brief Removes all properties.
    */
  public void Clear() {
    // Empties the native table in place. The wrapper, its pointer and its ownership stay
    // unchanged, so the same object can be filled again with Add.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Clear(swigCPtr);
  }

  /* \brief Allows the traversal of the property table via the visitor pattern.
    * \param[in] theVisitor The applying visitor.
    */
  public void Accept(ModelData_PropertyTable.Visitor theVisitor) {
    // Hands the visitor's native pointer to the table. Native code reaches the visitor's Apply
    // overrides only through the dispatchers the visitor registered when it was constructed. A
    // null visitor sends IntPtr.Zero, as does a visitor whose handle was zeroed by Dispose. An
    // exception left pending by the native call is rethrown once it returns.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Accept(swigCPtr, ModelData_PropertyTable.Visitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each call wraps the returned pointer in a new Base_UTF16String with ownership true, so each
  /// result owns the native string it was handed and repeated calls give distinct managed objects.
  /// </summary>
  public static Base_UTF16String NamePropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_NamePropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  /// <summary>
  /// Same pattern as NamePropertyName: a static call that builds a new owning wrapper around
  /// whatever pointer the native side returns, with no table instance needed.
  /// </summary>
  public static Base_UTF16String SurfaceAreaPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_SurfaceAreaPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String VolumePropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VolumePropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String CentroidPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CentroidPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String BoundingBoxPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_BoundingBoxPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String ExternalFilenamePropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_ExternalFilenamePropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String OriginalLengthUnitPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_OriginalLengthUnitPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  public static Base_UTF16String OriginalAngleUnitPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_OriginalAngleUnitPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  /// <summary>
  /// Like the other name getters, each call returns a fresh owning wrapper. It can be passed as
  /// theName to HasProperty, FindProperty or Remove to query the property under that name.
  /// </summary>
  public static Base_UTF16String IsSuppressedElementPropertyName() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_IsSuppressedElementPropertyName();
    return new Base_UTF16String(cPtr, true);
  }

  /* \brief Looks up the value of an integer property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ref int theValue, bool theFlushProviders) {
    // theValue is passed by ref, so the native side can write the found value straight into the
    // caller's variable. Read it only when the call returns true; this wrapper itself never
    // assigns it.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue, theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ref int theValue) {
    // Same ref-based lookup through a separate native entry point without the flush argument. C#
    // requires a ref argument to be definitely assigned, so initialise theValue before the call.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of a 64-bit integer property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ref long theValue, bool theFlushProviders) {
    // The 64-bit counterpart of the int lookup. Because ref arguments must match the parameter
    // type exactly, only a long variable selects this overload.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue, theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ref long theValue) {
    // 64-bit lookup without flush. As with every ref overload, the variable's type alone picks the
    // entry point: long v = 0; FindProperty(name, ref v) lands here.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of a floating-point (single precision) property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ref float theValue, bool theFlushProviders) {
    // Single-precision lookup. A ref float cannot bind to a double variable, so the caller's
    // variable must be declared float. By-value Add overloads, in contrast, accept implicit
    // conversions.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue, theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ref float theValue) {
    // Float lookup without the flush argument, sent to its own native entry point.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of a floating-point (double precision) property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ref double theValue, bool theFlushProviders) {
    // Double-precision lookup with flush forwarded. Any result is written through the ref into the
    // caller's double.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue, theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ref double theValue) {
    // Double lookup through the native entry point that takes no flush argument.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of `StorageTimeType` property (`time_t` value type) in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue, bool theFlushProviders) {
    // TimeType is a reference type, so it is passed by its native pointer rather than by ref. The
    // caller constructs a TimeType first and reads myValue after a true result. A null argument
    // sends IntPtr.Zero, leaving no object to receive a value.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_8(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue) {
    // Same pointer-based time lookup without the flush argument.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_9(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of a string property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, Base_UTF16String theValue, bool theFlushProviders) {
    // The result lands in the caller's existing Base_UTF16String through its native pointer, so
    // theValue must be a constructed wrapper rather than null. The returned bool says whether a
    // value was found.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_10(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, Base_UTF16String theValue) {
    // No-flush string lookup. Name and output share the same wrapper type, so only argument order
    // tells them apart; swapping them still compiles.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_11(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Looks up the value of a point property in the table.
    * \param[in] theName The property name.
    * \param[out] theValue The property value.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns true, if the property was found.
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_Point theValue, bool theFlushProviders) {
    // Point lookup that writes into the caller's ModelData_Point through its native pointer, with
    // flush forwarded unchanged.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_12(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_Point theValue) {
    // Point lookup without the flush argument.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_13(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_Box theValue, bool theFlushProviders) {
    // Box lookup. As with the point form, the caller passes an existing ModelData_Box to receive
    // the value, and flush is forwarded unchanged.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_14(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool FindProperty(Base_UTF16String theName, ModelData_Box theValue) {
    // Box lookup through the native entry point that takes no flush argument.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_FindProperty__SWIG_15(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \brief Removes the property by name.
    * \param[in] theName The property name.
    * \param[in] theFlushProviders Specifies whether it is necessary to fill all
    * property providers with property values or not.
    * \returns True if the property exists and every property provider accepted
    * request of removing.
    */
  public bool Remove(Base_UTF16String theName, bool theFlushProviders) {
    // Returns the native result as is. A false result can mean either a missing name or a provider
    // refusing removal, and this wrapper does not tell the two apart.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Remove__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theFlushProviders);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /* \overload
    */
  public bool Remove(Base_UTF16String theName) {
    // Remove without the flush argument. The only managed logic is the pending-exception check.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Remove__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Creates a new native table owned by this wrapper by handing a fresh initialized marker to the
  /// private constructor. Disposing the result deletes that table.
  /// </summary>
  public ModelData_PropertyTable() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Wraps a native holder of a time value, exposed as a 64-bit number through myValue. It follows
  /// the same ownership pattern as the other wrappers but has no base class, so it carries its own
  /// flag and finalizer.
  /// </summary>
  public class TimeType : IDisposable {
    /// <summary>
    /// Native pointer of the time holder. It is zeroed by Dispose, after which myValue reads and
    /// writes pass IntPtr.Zero.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// True while this wrapper must delete the native object. Dispose clears it before deleting, so
    /// the delete can happen only once.
    /// </summary>
    protected bool swigCMemOwn;

    /// <summary>
    /// Wraps an existing pointer. The visitor callbacks use this constructor with ownership true
    /// for the time values they pass to Apply.
    /// </summary>
    public TimeType(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Null maps to a zero handle, which is how the Add and FindProperty overloads receive a null
    /// TimeType.
    /// </summary>
    public static HandleRef getCPtr(ModelData_PropertyTable.TimeType obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Fallback for wrappers that are never disposed. It runs the same release path with disposing
    /// false on the finalizer thread.
    /// </summary>
    ~TimeType() {
      Dispose(false);
    }

    /// <summary>
    /// Releases now and then suppresses finalization, since nothing is left for the finalizer to do
    /// once the handle is zero.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Locking on the instance serializes Dispose with the finalizer, and the zero-handle test
    /// makes repeat calls do nothing: calling Dispose() twice deletes once.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Cleared before the native delete, so a second pass cannot reach the delete even if
            // the handle were still set.
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PropertyTable_TimeType(swigCPtr);
          }
          // From here on the wrapper holds IntPtr.Zero, so using myValue passes a null pointer to
          // native code.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /* \brief A type to safe store the `time_t` time values as properties
		 */
    public TimeType() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable_TimeType__SWIG_0(), true) {
    }

    /* \param[in] theValue The value of the time.
			 */
    public TimeType(long theValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable_TimeType__SWIG_1(theValue), true) {
    }

    /// <summary>
    /// Not a managed field: each get and each set calls the native object, so two wrappers around
    /// the same pointer see each other's writes.
    /// </summary>
    public long myValue {
      /* The value of the time.
      */
      set {
        EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_TimeType_myValue_set(swigCPtr, value);
      } 
      get {
        long ret = EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_TimeType_myValue_get(swigCPtr);
        return ret;
      } 
    }

  }

  /// <summary>
  /// Abstract base for managed visitors, with one Apply per property kind, eight in all. Its
  /// parameterless constructor creates a native counterpart and registers callbacks so that native
  /// code can invoke the overrides. VoidVisitor and CombinedVisitor derive from it but enter
  /// through the pointer-taking constructor and do their own registration.
  /// </summary>
  public abstract class Visitor : IDisposable {
  /// <summary>
  /// Native pointer as Visitor sees it. For VoidVisitor and CombinedVisitor it holds the upcast
  /// pointer they pass to the base constructor.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag shared with subclasses. A subclass Dispose clears it before its own delete, so
  /// this class's Dispose then only zeroes its handle.
  /// </summary>
  protected bool swigCMemOwn;

  /* \brief Apply visitor with `Int32` property
		 */
  public abstract void Apply(Base_UTF16String theName, int theValue);

  /* \brief Apply visitor with `Int64` property
		 */
  public abstract void Apply(Base_UTF16String theName, long theValue);

  /* \brief Apply visitor with `float` property
		 */
  public abstract void Apply(Base_UTF16String theName, float theValue);

  /* \brief Apply visitor with `double` property
		 */
  public abstract void Apply(Base_UTF16String theName, double theValue);

  /* \brief Apply visitor with `StorageTimeType` property (`time_t` value)
		 */
  public abstract void Apply(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue);

  /* \brief Apply visitor with `string` property
		 */
  public abstract void Apply(Base_UTF16String theName, Base_UTF16String theValue);

  /* \brief Apply visitor with `point` property
		 */
  public abstract void Apply(Base_UTF16String theName, ModelData_Point theValue);

  /* \brief Apply visitor with `box` property
		 */
  public abstract void Apply(Base_UTF16String theName, ModelData_Box theValue);


  /// <summary>
  /// Adopts an existing native visitor without registering any callbacks. Subclasses chain here
  /// with an upcast pointer, and only their own constructors connect dispatchers.
  /// </summary>
  public Visitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null visitor maps to a zero handle, which Accept then passes to native code.
  /// </summary>
  public static HandleRef getCPtr(Visitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer for the whole visitor hierarchy. Subclasses override Dispose(bool), so this virtual
  /// call runs the subclass release first, and that release then calls back into this class.
  /// </summary>
  ~Visitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes through the Visitor-specific native delete only while ownership is still set. When a
  /// subclass has already deleted the object, this pass just zeroes the handle.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PropertyTable_Visitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

    /// <summary>
    /// Creates and owns a fresh native visitor, then connects callbacks. The connect step has to
    /// come after the pointer is stored, because it passes swigCPtr to native code.
    /// </summary>
    public Visitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable_Visitor_csharp(), true) {
      SwigDirectorConnect();
    }

  /// <summary>
  /// For each overload a subclass overrides, builds an instance delegate to the private forwarding
  /// method, a static dispatcher delegate, and a weak GCHandle pointing at the instance delegate.
  /// Each dispatcher travels to native code together with its handle pointer. An overload that is
  /// not overridden is sent as a null dispatcher with a zero pointer.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr methodDispatcher_0 = IntPtr.Zero;
    // Reflection check for slot 0. All eight Apply methods are abstract in Visitor, so any
    // concrete instance that reaches this point has an override for each, and every one of the
    // eight checks passes.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // The weak handle does not keep the delegate alive; the swigDelegate0 field does, for as
      // long as this visitor is reachable. The dispatcher is likewise kept in a field while native
      // code holds it.
      GCHandle swigDelegateVisitor_0_Handle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      methodDispatcher_0 = GCHandle.ToIntPtr(swigDelegateVisitor_0_Handle);
    }

    IntPtr methodDispatcher_1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle swigDelegateVisitor_1_Handle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      methodDispatcher_1 = GCHandle.ToIntPtr(swigDelegateVisitor_1_Handle);
    }

    IntPtr methodDispatcher_2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle swigDelegateVisitor_2_Handle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      methodDispatcher_2 = GCHandle.ToIntPtr(swigDelegateVisitor_2_Handle);
    }

    IntPtr methodDispatcher_3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle swigDelegateVisitor_3_Handle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      methodDispatcher_3 = GCHandle.ToIntPtr(swigDelegateVisitor_3_Handle);
    }

    IntPtr methodDispatcher_4 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle swigDelegateVisitor_4_Handle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      methodDispatcher_4 = GCHandle.ToIntPtr(swigDelegateVisitor_4_Handle);
    }

    IntPtr methodDispatcher_5 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle swigDelegateVisitor_5_Handle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      methodDispatcher_5 = GCHandle.ToIntPtr(swigDelegateVisitor_5_Handle);
    }

    IntPtr methodDispatcher_6 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle swigDelegateVisitor_6_Handle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      methodDispatcher_6 = GCHandle.ToIntPtr(swigDelegateVisitor_6_Handle);
    }

    IntPtr methodDispatcher_7 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle swigDelegateVisitor_7_Handle = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      methodDispatcher_7 = GCHandle.ToIntPtr(swigDelegateVisitor_7_Handle);
    }
    // Registers all eight dispatcher-and-handle pairs in one call, in the fixed slot order 0 to 7
    // that matches swigMethodTypes0 to 7: int, long, float, double, time, string, point, box.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_Visitor_director_connect(swigCPtr, swigDelegate0dispatcher, methodDispatcher_0, swigDelegate1dispatcher, methodDispatcher_1, swigDelegate2dispatcher, methodDispatcher_2, swigDelegate3dispatcher, methodDispatcher_3, swigDelegate4dispatcher, methodDispatcher_4, swigDelegate5dispatcher, methodDispatcher_5, swigDelegate6dispatcher, methodDispatcher_6, swigDelegate7dispatcher, methodDispatcher_7);
  }

  /// <summary>
  /// Finds the most-derived method with exactly the given parameter types, public or not, and
  /// reports whether it is declared below Visitor. For MyVisitor : Visitor overriding
  /// Apply(Base_UTF16String, int), GetMethod returns MyVisitor.Apply, and
  /// MyVisitor.IsSubclassOf(Visitor) is true. IsSubclassOf is false for the type itself, so a
  /// method declared in Visitor counts as not overridden.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Visitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Instance side of slot 0. It wraps the raw name pointer in an owning Base_UTF16String and calls
  /// the virtual Apply, which resolves to the subclass override.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theName, int theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  /// <summary>
  /// Static entry point that native code calls for slot 0. The attribute marks it as a
  /// reverse-callback target, which ahead-of-time runtimes such as Mono require to be static. It
  /// turns the handle pointer back into a GCHandle, takes the instance delegate from it and invokes
  /// it, reaching SwigDirectorMethodApply__SWIG_0 on the right visitor.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateVisitor_0_Handle, IntPtr theName, int theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_0_Handle);
    SwigDelegateVisitor_0 visitor_0 = (SwigDelegateVisitor_0)handle.Target;
    visitor_0(theName, theValue);
  }

  /// <summary>
  /// Slot 1 repeats the slot-0 path for 64-bit values; only the value type and the delegate type
  /// differ.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theName, long theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateVisitor_1_Handle, IntPtr theName, long theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_1_Handle);
    SwigDelegateVisitor_1 visitor_1 = (SwigDelegateVisitor_1)handle.Target;
    visitor_1(theName, theValue);
  }

  /// <summary>
  /// Slot 2 carries single-precision values by value, exactly as slot 0 carries ints.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(IntPtr theName, float theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateVisitor_2_Handle, IntPtr theName, float theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_2_Handle);
    SwigDelegateVisitor_2 visitor_2 = (SwigDelegateVisitor_2)handle.Target;
    visitor_2(theName, theValue);
  }

  /// <summary>
  /// Slot 3 carries doubles by value in the same way.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theName, double theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateVisitor_3_Handle, IntPtr theName, double theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_3_Handle);
    SwigDelegateVisitor_3 visitor_3 = (SwigDelegateVisitor_3)handle.Target;
    visitor_3(theName, theValue);
  }

  /// <summary>
  /// Slot 4 receives the time value as a raw pointer and wraps it in an owning TimeType, so the
  /// override gets a managed object rather than a number. Reading theValue.myValue goes back to
  /// native memory.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_4(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_PropertyTable.TimeType(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateVisitor_4_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_4_Handle);
    SwigDelegateVisitor_4 visitor_4 = (SwigDelegateVisitor_4)handle.Target;
    visitor_4(theName, theValue);
  }

  /// <summary>
  /// Slot 5 wraps both the name pointer and the value pointer as owning strings, one wrapper each.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_5(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new Base_UTF16String(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateVisitor_5_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_5_Handle);
    SwigDelegateVisitor_5 visitor_5 = (SwigDelegateVisitor_5)handle.Target;
    visitor_5(theName, theValue);
  }

  /// <summary>
  /// Slot 6 wraps the point pointer in an owning ModelData_Point before calling Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_6(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Point(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateVisitor_6_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_6_Handle);
    SwigDelegateVisitor_6 visitor_6 = (SwigDelegateVisitor_6)handle.Target;
    visitor_6(theName, theValue);
  }

  /// <summary>
  /// Slot 7 does the same for boxes, with an owning ModelData_Box.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_7(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Box(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateVisitor_7_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVisitor_7_Handle);
    SwigDelegateVisitor_7 visitor_7 = (SwigDelegateVisitor_7)handle.Target;
    visitor_7(theName, theValue);
  }

  /// <summary>
  /// Parameter signatures used by SwigDerivedClassHasMethod to find each overload. Index N here,
  /// swigDelegateN and methodDispatcher_N all refer to the same slot, so the order must not change.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(Base_UTF16String), typeof(int) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(Base_UTF16String), typeof(long) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(Base_UTF16String), typeof(float) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(Base_UTF16String), typeof(double) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_PropertyTable.TimeType) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(Base_UTF16String), typeof(Base_UTF16String) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Point) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Box) };
  /// <summary>
  /// Per-instance delegates. The weak GCHandles passed to native code do not root them, so these
  /// fields are what keep them alive.
  /// </summary>
  private SwigDelegateVisitor_0 swigDelegate0;
  private SwigDelegateVisitor_1 swigDelegate1;
  private SwigDelegateVisitor_2 swigDelegate2;
  private SwigDelegateVisitor_3 swigDelegate3;
  private SwigDelegateVisitor_4 swigDelegate4;
  private SwigDelegateVisitor_5 swigDelegate5;
  private SwigDelegateVisitor_6 swigDelegate6;
  private SwigDelegateVisitor_7 swigDelegate7;

  /// <summary>
  /// Delegate shapes seen by native code: names and object values arrive as IntPtr, and plain
  /// numbers arrive by value.
  /// </summary>
  public delegate void SwigDelegateVisitor_0(IntPtr theName, int theValue);
  public delegate void SwigDelegateVisitor_1(IntPtr theName, long theValue);
  public delegate void SwigDelegateVisitor_2(IntPtr theName, float theValue);
  public delegate void SwigDelegateVisitor_3(IntPtr theName, double theValue);
  public delegate void SwigDelegateVisitor_4(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_5(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_6(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_7(IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Dispatcher shapes add the GCHandle pointer as the first argument, which the static dispatcher
  /// uses to find the instance.
  /// </summary>
  public delegate void SwigDelegateVisitor_0_Dispatcher(IntPtr swigDelegateVisitor_0_Handle, IntPtr theName, int theValue);
  public delegate void SwigDelegateVisitor_1_Dispatcher(IntPtr swigDelegateVisitor_1_Handle, IntPtr theName, long theValue);
  public delegate void SwigDelegateVisitor_2_Dispatcher(IntPtr swigDelegateVisitor_2_Handle, IntPtr theName, float theValue);
  public delegate void SwigDelegateVisitor_3_Dispatcher(IntPtr swigDelegateVisitor_3_Handle, IntPtr theName, double theValue);
  public delegate void SwigDelegateVisitor_4_Dispatcher(IntPtr swigDelegateVisitor_4_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_5_Dispatcher(IntPtr swigDelegateVisitor_5_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_6_Dispatcher(IntPtr swigDelegateVisitor_6_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVisitor_7_Dispatcher(IntPtr swigDelegateVisitor_7_Handle, IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Dispatcher delegates handed to native code, kept in fields so that they are not collected
  /// while the visitor is reachable.
  /// </summary>
  private SwigDelegateVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateVisitor_7_Dispatcher swigDelegate7dispatcher;
  }
  /// <summary>
  /// Concrete visitor whose Apply overloads call a native VoidVisitor, so a subclass can override
  /// only the kinds it handles. Constructing it creates its own native object and registers
  /// callbacks only for the overloads a subclass actually redefines.
  /// </summary>
  public class VoidVisitor : ModelData_PropertyTable.Visitor {
    /// <summary>
    /// Pointer to the native VoidVisitor. The Visitor base holds the upcast pointer, while the
    /// Apply calls here use this one.
    /// </summary>
    private HandleRef swigCPtr;

    /// <summary>
    /// Upcasts natively before the base constructor runs, giving Visitor its own pointer along with
    /// the ownership flag. No callbacks are registered on this path.
    /// </summary>
    public VoidVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_PropertyTable.VoidVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes through the VoidVisitor-specific native delete after clearing the inherited flag,
    /// then calls Visitor.Dispose. That call finds ownership already cleared and only zeroes its
    /// own handle.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PropertyTable_VoidVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Picks the explicit native entry point when the runtime type overrides this overload, and the
    /// ordinary entry point otherwise. The explicit case applies when this body runs through
    /// base.Apply from such an override; for a plain VoidVisitor the check is false.
    /// </summary>
    public override void Apply(Base_UTF16String theName, int theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      // Rethrows any exception the native Apply left pending, whichever of the two entry points
      // was used.
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same explicit-or-ordinary choice for the 64-bit overload, using swigMethodTypes1. The
    /// reflection lookup runs on every call, not once per instance.
    /// </summary>
    public override void Apply(Base_UTF16String theName, long theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Float overload with the same choice, checked against swigMethodTypes2.
    /// </summary>
    public override void Apply(Base_UTF16String theName, float theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Double overload with the same choice, checked against swigMethodTypes3.
    /// </summary>
    public override void Apply(Base_UTF16String theName, double theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Time overload. It passes the TimeType's native pointer to whichever entry point the override
    /// check selects.
    /// </summary>
    public override void Apply(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// String overload. Both name and value go across as native string pointers.
    /// </summary>
    public override void Apply(Base_UTF16String theName, Base_UTF16String theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Point overload, following the same pattern with the point's native pointer.
    /// </summary>
    public override void Apply(Base_UTF16String theName, ModelData_Point theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Box overload, the last of the eight, checked against swigMethodTypes7.
    /// </summary>
    public override void Apply(Base_UTF16String theName, ModelData_Box theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_ApplySwigExplicitVoidVisitor__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_Apply__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Creates and owns a new native VoidVisitor, then registers callbacks. This calls
    /// VoidVisitor's own private SwigDirectorConnect; Visitor's private one is never reached on
    /// this path.
    /// </summary>
    public VoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable_VoidVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

  /// <summary>
  /// Same registration as in Visitor, but overrides are judged against VoidVisitor. If a subclass
  /// overrides only the string overload, slot 5 gets a dispatcher, and slots 0 to 4, 6 and 7 are
  /// sent as null with a zero pointer.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr methodDispatcher_0 = IntPtr.Zero;
    // False for a plain VoidVisitor, whose Apply methods are declared in VoidVisitor itself.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateVoidVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // Weak handle, as in Visitor; the swigDelegate fields keep the delegates alive.
      GCHandle swigDelegateVoidVisitor_0_Handle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      methodDispatcher_0 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_0_Handle);
    }

    IntPtr methodDispatcher_1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateVoidVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle swigDelegateVoidVisitor_1_Handle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      methodDispatcher_1 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_1_Handle);
    }

    IntPtr methodDispatcher_2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateVoidVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateVoidVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle swigDelegateVoidVisitor_2_Handle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      methodDispatcher_2 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_2_Handle);
    }

    IntPtr methodDispatcher_3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateVoidVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateVoidVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle swigDelegateVoidVisitor_3_Handle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      methodDispatcher_3 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_3_Handle);
    }

    IntPtr methodDispatcher_4 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateVoidVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateVoidVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle swigDelegateVoidVisitor_4_Handle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      methodDispatcher_4 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_4_Handle);
    }

    IntPtr methodDispatcher_5 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateVoidVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateVoidVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle swigDelegateVoidVisitor_5_Handle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      methodDispatcher_5 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_5_Handle);
    }

    IntPtr methodDispatcher_6 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateVoidVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateVoidVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle swigDelegateVoidVisitor_6_Handle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      methodDispatcher_6 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_6_Handle);
    }

    IntPtr methodDispatcher_7 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateVoidVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateVoidVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle swigDelegateVoidVisitor_7_Handle = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      methodDispatcher_7 = GCHandle.ToIntPtr(swigDelegateVoidVisitor_7_Handle);
    }
    // Sends the eight pairs to the VoidVisitor-specific native connect entry point in slot order 0
    // to 7.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_VoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, methodDispatcher_0, swigDelegate1dispatcher, methodDispatcher_1, swigDelegate2dispatcher, methodDispatcher_2, swigDelegate3dispatcher, methodDispatcher_3, swigDelegate4dispatcher, methodDispatcher_4, swigDelegate5dispatcher, methodDispatcher_5, swigDelegate6dispatcher, methodDispatcher_6, swigDelegate7dispatcher, methodDispatcher_7);
  }

  /// <summary>
  /// Compares against VoidVisitor rather than Visitor. VoidVisitor declares every Apply itself, so
  /// testing against Visitor would report every overload as overridden, even for a plain
  /// VoidVisitor.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PropertyTable.VoidVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Callback target for slot 0. It wraps the name and calls Apply, which dispatches virtually to
  /// the subclass override, since only overridden slots are registered.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theName, int theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  /// <summary>
  /// Static dispatcher, as in Visitor: it recovers the instance delegate from the handle pointer
  /// and invokes it.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateVoidVisitor_0_Handle, IntPtr theName, int theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_0_Handle);
    SwigDelegateVoidVisitor_0 visitor_0 = (SwigDelegateVoidVisitor_0)handle.Target;
    visitor_0(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_1(IntPtr theName, long theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateVoidVisitor_1_Handle, IntPtr theName, long theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_1_Handle);
    SwigDelegateVoidVisitor_1 visitor_1 = (SwigDelegateVoidVisitor_1)handle.Target;
    visitor_1(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_2(IntPtr theName, float theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateVoidVisitor_2_Handle, IntPtr theName, float theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_2_Handle);
    SwigDelegateVoidVisitor_2 visitor_2 = (SwigDelegateVoidVisitor_2)handle.Target;
    visitor_2(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_3(IntPtr theName, double theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateVoidVisitor_3_Handle, IntPtr theName, double theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_3_Handle);
    SwigDelegateVoidVisitor_3 visitor_3 = (SwigDelegateVoidVisitor_3)handle.Target;
    visitor_3(theName, theValue);
  }

  /// <summary>
  /// Time values arrive as a pointer and are wrapped in an owning TimeType before Apply sees them.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_4(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_PropertyTable.TimeType(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateVoidVisitor_4_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_4_Handle);
    SwigDelegateVoidVisitor_4 visitor_4 = (SwigDelegateVoidVisitor_4)handle.Target;
    visitor_4(theName, theValue);
  }

  /// <summary>
  /// String values get their own owning wrapper, separate from the name's.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_5(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new Base_UTF16String(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateVoidVisitor_5_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_5_Handle);
    SwigDelegateVoidVisitor_5 visitor_5 = (SwigDelegateVoidVisitor_5)handle.Target;
    visitor_5(theName, theValue);
  }

  /// <summary>
  /// Points are wrapped in an owning ModelData_Point.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_6(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Point(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateVoidVisitor_6_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_6_Handle);
    SwigDelegateVoidVisitor_6 visitor_6 = (SwigDelegateVoidVisitor_6)handle.Target;
    visitor_6(theName, theValue);
  }

  /// <summary>
  /// Boxes are wrapped in an owning ModelData_Box.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_7(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Box(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateVoidVisitor_7_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateVoidVisitor_7_Handle);
    SwigDelegateVoidVisitor_7 visitor_7 = (SwigDelegateVoidVisitor_7)handle.Target;
    visitor_7(theName, theValue);
  }

  /// <summary>
  /// Signatures for the override checks. They must stay index-aligned with the delegate fields and
  /// the slot numbers passed at connect.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(Base_UTF16String), typeof(int) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(Base_UTF16String), typeof(long) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(Base_UTF16String), typeof(float) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(Base_UTF16String), typeof(double) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_PropertyTable.TimeType) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(Base_UTF16String), typeof(Base_UTF16String) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Point) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Box) };
  /// <summary>
  /// Instance delegates; these fields, not the weak handles, keep them alive.
  /// </summary>
  private SwigDelegateVoidVisitor_0 swigDelegate0;
  private SwigDelegateVoidVisitor_1 swigDelegate1;
  private SwigDelegateVoidVisitor_2 swigDelegate2;
  private SwigDelegateVoidVisitor_3 swigDelegate3;
  private SwigDelegateVoidVisitor_4 swigDelegate4;
  private SwigDelegateVoidVisitor_5 swigDelegate5;
  private SwigDelegateVoidVisitor_6 swigDelegate6;
  private SwigDelegateVoidVisitor_7 swigDelegate7;

  /// <summary>
  /// Raw shapes native code uses for each slot.
  /// </summary>
  public delegate void SwigDelegateVoidVisitor_0(IntPtr theName, int theValue);
  public delegate void SwigDelegateVoidVisitor_1(IntPtr theName, long theValue);
  public delegate void SwigDelegateVoidVisitor_2(IntPtr theName, float theValue);
  public delegate void SwigDelegateVoidVisitor_3(IntPtr theName, double theValue);
  public delegate void SwigDelegateVoidVisitor_4(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_5(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_6(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_7(IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Dispatcher shapes with the leading handle pointer.
  /// </summary>
  public delegate void SwigDelegateVoidVisitor_0_Dispatcher(IntPtr swigDelegateVoidVisitor_0_Handle, IntPtr theName, int theValue);
  public delegate void SwigDelegateVoidVisitor_1_Dispatcher(IntPtr swigDelegateVoidVisitor_1_Handle, IntPtr theName, long theValue);
  public delegate void SwigDelegateVoidVisitor_2_Dispatcher(IntPtr swigDelegateVoidVisitor_2_Handle, IntPtr theName, float theValue);
  public delegate void SwigDelegateVoidVisitor_3_Dispatcher(IntPtr swigDelegateVoidVisitor_3_Handle, IntPtr theName, double theValue);
  public delegate void SwigDelegateVoidVisitor_4_Dispatcher(IntPtr swigDelegateVoidVisitor_4_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_5_Dispatcher(IntPtr swigDelegateVoidVisitor_5_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_6_Dispatcher(IntPtr swigDelegateVoidVisitor_6_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateVoidVisitor_7_Dispatcher(IntPtr swigDelegateVoidVisitor_7_Handle, IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Dispatchers kept reachable for as long as the visitor is.
  /// </summary>
  private SwigDelegateVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateVoidVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateVoidVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateVoidVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateVoidVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateVoidVisitor_7_Dispatcher swigDelegate7dispatcher;
  }
  /// <summary>
  /// Abstract visitor whose Apply overloads call a native CombinedVisitor. It adds an abstract
  /// Visit that takes only a property name and is connected as a ninth callback slot.
  /// </summary>
  public abstract class CombinedVisitor : ModelData_PropertyTable.Visitor {
    private HandleRef swigCPtr;

    /// <summary>
    /// Upcasts before the base constructor, as VoidVisitor does. No callbacks are connected on this
    /// path.
    /// </summary>
    public CombinedVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_PropertyTable.CombinedVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes through the CombinedVisitor-specific native delete, then lets Visitor.Dispose zero
    /// its handle with ownership already cleared.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PropertyTable_CombinedVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Chooses between the explicit and the ordinary native entry point with the same override
    /// check VoidVisitor uses, here measured against CombinedVisitor.
    /// </summary>
    public override void Apply(Base_UTF16String theName, int theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// 64-bit overload with the same choice.
    /// </summary>
    public override void Apply(Base_UTF16String theName, long theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public override void Apply(Base_UTF16String theName, float theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public override void Apply(Base_UTF16String theName, double theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), theValue); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theName), theValue);
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Time overload, passing the TimeType's native pointer.
    /// </summary>
    public override void Apply(Base_UTF16String theName, ModelData_PropertyTable.TimeType theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_4(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_PropertyTable.TimeType.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// String overload, passing both native string pointers.
    /// </summary>
    public override void Apply(Base_UTF16String theName, Base_UTF16String theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_5(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public override void Apply(Base_UTF16String theName, ModelData_Point theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_6(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Point.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Box overload, the last Apply slot before Visit.
    /// </summary>
    public override void Apply(Base_UTF16String theName, ModelData_Box theValue) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_ApplySwigExplicitCombinedVisitor__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue)); else EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_Apply__SWIG_7(swigCPtr, Base_UTF16String.getCPtr(theName), ModelData_Box.getCPtr(theValue));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Every concrete subclass must implement this. Because it is abstract here, its override check
    /// in SwigDirectorConnect passes for any constructed instance, so slot 8 is always registered.
    /// </summary>
    public abstract void Visit(Base_UTF16String theName);

    /// <summary>
    /// Creates and owns a new native CombinedVisitor, stores its pointer, then connects all nine
    /// slots.
    /// </summary>
    public CombinedVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PropertyTable_CombinedVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

  /// <summary>
  /// Same per-overload registration as VoidVisitor, with a ninth pair for Visit added after the
  /// eight Apply slots.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr methodDispatcher_0 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateCombinedVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateCombinedVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_0_Handle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      methodDispatcher_0 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_0_Handle);
    }

    IntPtr methodDispatcher_1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateCombinedVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateCombinedVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_1_Handle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      methodDispatcher_1 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_1_Handle);
    }

    IntPtr methodDispatcher_2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateCombinedVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateCombinedVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_2_Handle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      methodDispatcher_2 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_2_Handle);
    }

    IntPtr methodDispatcher_3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateCombinedVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateCombinedVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_3_Handle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      methodDispatcher_3 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_3_Handle);
    }

    IntPtr methodDispatcher_4 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateCombinedVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateCombinedVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_4_Handle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      methodDispatcher_4 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_4_Handle);
    }

    IntPtr methodDispatcher_5 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateCombinedVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateCombinedVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_5_Handle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      methodDispatcher_5 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_5_Handle);
    }

    IntPtr methodDispatcher_6 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateCombinedVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateCombinedVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_6_Handle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      methodDispatcher_6 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_6_Handle);
    }

    IntPtr methodDispatcher_7 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateCombinedVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateCombinedVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_7_Handle = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      methodDispatcher_7 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_7_Handle);
    }

    // Slot 8 handles Visit, which has a single name parameter, checked against swigMethodTypes8.
    IntPtr methodDispatcher_8 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateCombinedVisitor_8(SwigDirectorMethodVisit);
      swigDelegate8dispatcher = new SwigDelegateCombinedVisitor_8_Dispatcher(SwigDirectorVisit_Dispatcher);
      GCHandle swigDelegateCombinedVisitor_8_Handle = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      methodDispatcher_8 = GCHandle.ToIntPtr(swigDelegateCombinedVisitor_8_Handle);
    }
    // Sends nine dispatcher-and-handle pairs in slot order, Visit last, to the
    // CombinedVisitor-specific native connect entry point.
    EvdaRexCorePINVOKE.evdarex_ModelData_PropertyTable_CombinedVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, methodDispatcher_0, swigDelegate1dispatcher, methodDispatcher_1, swigDelegate2dispatcher, methodDispatcher_2, swigDelegate3dispatcher, methodDispatcher_3, swigDelegate4dispatcher, methodDispatcher_4, swigDelegate5dispatcher, methodDispatcher_5, swigDelegate6dispatcher, methodDispatcher_6, swigDelegate7dispatcher, methodDispatcher_7, swigDelegate8dispatcher, methodDispatcher_8);
  }

  /// <summary>
  /// Measured against CombinedVisitor, whose own Apply declarations therefore count as not
  /// overridden.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PropertyTable.CombinedVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Slot 0 forwarding, identical in shape to VoidVisitor's.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theName, int theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateCombinedVisitor_0_Handle, IntPtr theName, int theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_0_Handle);
    SwigDelegateCombinedVisitor_0 visitor_0 = (SwigDelegateCombinedVisitor_0)handle.Target;
    visitor_0(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_1(IntPtr theName, long theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateCombinedVisitor_1_Handle, IntPtr theName, long theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_1_Handle);
    SwigDelegateCombinedVisitor_1 visitor_1 = (SwigDelegateCombinedVisitor_1)handle.Target;
    visitor_1(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_2(IntPtr theName, float theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateCombinedVisitor_2_Handle, IntPtr theName, float theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_2_Handle);
    SwigDelegateCombinedVisitor_2 visitor_2 = (SwigDelegateCombinedVisitor_2)handle.Target;
    visitor_2(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_3(IntPtr theName, double theValue) {
    Apply(new Base_UTF16String(theName, true), theValue);
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateCombinedVisitor_3_Handle, IntPtr theName, double theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_3_Handle);
    SwigDelegateCombinedVisitor_3 visitor_3 = (SwigDelegateCombinedVisitor_3)handle.Target;
    visitor_3(theName, theValue);
  }

  /// <summary>
  /// Time values are wrapped in an owning TimeType before Apply sees them.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_4(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_PropertyTable.TimeType(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateCombinedVisitor_4_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_4_Handle);
    SwigDelegateCombinedVisitor_4 visitor_4 = (SwigDelegateCombinedVisitor_4)handle.Target;
    visitor_4(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_5(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new Base_UTF16String(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateCombinedVisitor_5_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_5_Handle);
    SwigDelegateCombinedVisitor_5 visitor_5 = (SwigDelegateCombinedVisitor_5)handle.Target;
    visitor_5(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_6(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Point(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateCombinedVisitor_6_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_6_Handle);
    SwigDelegateCombinedVisitor_6 visitor_6 = (SwigDelegateCombinedVisitor_6)handle.Target;
    visitor_6(theName, theValue);
  }

  private void SwigDirectorMethodApply__SWIG_7(IntPtr theName, IntPtr theValue) {
    Apply(new Base_UTF16String(theName, true), new ModelData_Box(theValue, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateCombinedVisitor_7_Handle, IntPtr theName, IntPtr theValue) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_7_Handle);
    SwigDelegateCombinedVisitor_7 visitor_7 = (SwigDelegateCombinedVisitor_7)handle.Target;
    visitor_7(theName, theValue);
  }

  /// <summary>
  /// Wraps the name pointer in an owning Base_UTF16String and calls the subclass's Visit.
  /// </summary>
  private void SwigDirectorMethodVisit(IntPtr theName) {
    Visit(new Base_UTF16String(theName, true));
  }

  /// <summary>
  /// Static dispatcher for slot 8. It recovers the Visit delegate from the handle pointer and
  /// passes only the name.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedVisitor_8_Dispatcher))]
  private static void SwigDirectorVisit_Dispatcher(IntPtr swigDelegateCombinedVisitor_8_Handle, IntPtr theName) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateCombinedVisitor_8_Handle);
    SwigDelegateCombinedVisitor_8 visitor_8 = (SwigDelegateCombinedVisitor_8)handle.Target;
    visitor_8(theName);
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(Base_UTF16String), typeof(int) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(Base_UTF16String), typeof(long) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(Base_UTF16String), typeof(float) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(Base_UTF16String), typeof(double) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_PropertyTable.TimeType) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(Base_UTF16String), typeof(Base_UTF16String) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Point) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(Base_UTF16String), typeof(ModelData_Box) };
  /// <summary>
  /// The one-parameter signature that locates Visit for the slot-8 check.
  /// </summary>
  private static Type[] swigMethodTypes8 = new Type[] { typeof(Base_UTF16String) };
  private SwigDelegateCombinedVisitor_0 swigDelegate0;
  private SwigDelegateCombinedVisitor_1 swigDelegate1;
  private SwigDelegateCombinedVisitor_2 swigDelegate2;
  private SwigDelegateCombinedVisitor_3 swigDelegate3;
  private SwigDelegateCombinedVisitor_4 swigDelegate4;
  private SwigDelegateCombinedVisitor_5 swigDelegate5;
  private SwigDelegateCombinedVisitor_6 swigDelegate6;
  private SwigDelegateCombinedVisitor_7 swigDelegate7;
  /// <summary>
  /// Holds the Visit delegate alive alongside the eight Apply delegates.
  /// </summary>
  private SwigDelegateCombinedVisitor_8 swigDelegate8;

  public delegate void SwigDelegateCombinedVisitor_0(IntPtr theName, int theValue);
  public delegate void SwigDelegateCombinedVisitor_1(IntPtr theName, long theValue);
  public delegate void SwigDelegateCombinedVisitor_2(IntPtr theName, float theValue);
  public delegate void SwigDelegateCombinedVisitor_3(IntPtr theName, double theValue);
  public delegate void SwigDelegateCombinedVisitor_4(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_5(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_6(IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_7(IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Native-facing shape for Visit: just the name pointer.
  /// </summary>
  public delegate void SwigDelegateCombinedVisitor_8(IntPtr theName);
  public delegate void SwigDelegateCombinedVisitor_0_Dispatcher(IntPtr swigDelegateCombinedVisitor_0_Handle, IntPtr theName, int theValue);
  public delegate void SwigDelegateCombinedVisitor_1_Dispatcher(IntPtr swigDelegateCombinedVisitor_1_Handle, IntPtr theName, long theValue);
  public delegate void SwigDelegateCombinedVisitor_2_Dispatcher(IntPtr swigDelegateCombinedVisitor_2_Handle, IntPtr theName, float theValue);
  public delegate void SwigDelegateCombinedVisitor_3_Dispatcher(IntPtr swigDelegateCombinedVisitor_3_Handle, IntPtr theName, double theValue);
  public delegate void SwigDelegateCombinedVisitor_4_Dispatcher(IntPtr swigDelegateCombinedVisitor_4_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_5_Dispatcher(IntPtr swigDelegateCombinedVisitor_5_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_6_Dispatcher(IntPtr swigDelegateCombinedVisitor_6_Handle, IntPtr theName, IntPtr theValue);
  public delegate void SwigDelegateCombinedVisitor_7_Dispatcher(IntPtr swigDelegateCombinedVisitor_7_Handle, IntPtr theName, IntPtr theValue);
  /// <summary>
  /// Dispatcher shape for Visit, with the handle pointer first.
  /// </summary>
  public delegate void SwigDelegateCombinedVisitor_8_Dispatcher(IntPtr swigDelegateCombinedVisitor_8_Handle, IntPtr theName);
  private SwigDelegateCombinedVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateCombinedVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateCombinedVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateCombinedVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateCombinedVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateCombinedVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateCombinedVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateCombinedVisitor_7_Dispatcher swigDelegate7dispatcher;
  /// <summary>
  /// Dispatcher for slot 8, kept reachable as the other eight are.
  /// </summary>
  private SwigDelegateCombinedVisitor_8_Dispatcher swigDelegate8dispatcher;
  }
}
}
