/*
 * Wraps a native collection of textures that supports membership tests, counting, adding,
 * removing, visitor traversal and iteration. Add, Remove and Contains pass each texture's native
 * pointer and report the native boolean result. The nested TextureIterator is a separate
 * disposable wrapper over a native iterator made from a set; callers check HasNext before each
 * Next. Textures produced by Next are wrapped as owning managed objects.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_TextureSet : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_TextureSet(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_TextureSet obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextureSet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Private; construction goes through the public parameterless constructor, which supplies the
  /// marker argument.
  /// </summary>
  private ModelData_TextureSet(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextureSet(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns an unsigned count straight from the native set.
  /// </summary>
  public uint NumberOfTextures() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_NumberOfTextures(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The boolean is whatever the native Add reports, so a false result is not turned into an
  /// exception here.
  /// </summary>
  public bool Add(ModelData_Texture theTexture) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_Add(swigCPtr, ModelData_Texture.getCPtr(theTexture));
    return ret;
  }

  /// <summary>
  /// As with Add, the native boolean is returned unchanged.
  /// </summary>
  public bool Remove(ModelData_Texture theTexture) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_Remove(swigCPtr, ModelData_Texture.getCPtr(theTexture));
    return ret;
  }

  public bool Contains(ModelData_Texture theTexture) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_Contains(swigCPtr, ModelData_Texture.getCPtr(theTexture));
    return ret;
  }

  /// <summary>
  /// The visitor's callbacks run during the native call; any error recorded during that traversal
  /// is rethrown only after it returns.
  /// </summary>
  public void Accept(ModelData_TextureVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_Accept(swigCPtr, ModelData_TextureVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Chains to the private constructor with a freshly built marker object.
  /// </summary>
  public ModelData_TextureSet() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Not part of the base-object hierarchy, so it tracks ownership itself and has its own
  /// finalizer.
  /// </summary>
  public class TextureIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public TextureIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_TextureSet.TextureIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only if Dispose was not called, releasing the native iterator from the finalizer
    /// thread.
    /// </summary>
    ~TextureIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      // After an explicit Dispose the native iterator is already freed, so finalization is
      // suppressed.
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          // The flag is cleared before deletion so that Dispose and the finalizer cannot both free
          // the iterator.
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextureSet_TextureIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The iterator is created from the set's native pointer and owns the native iterator object.
    /// </summary>
    public TextureIterator(ModelData_TextureSet theSet) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextureSet_TextureIterator(ModelData_TextureSet.getCPtr(theSet)), true) {
    }

    /// <summary>
    /// Call before each Next; Next itself does not check whether items remain.
    /// </summary>
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_TextureIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// A zero native pointer yields null; otherwise each texture is wrapped as an owning managed
    /// object.
    /// </summary>
    public ModelData_Texture Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSet_TextureIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_Texture(cPtr, true);
    }
  }
}

}
