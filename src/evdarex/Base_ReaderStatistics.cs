namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Import statistics structure. The structure contains statistics for an import of a file to the Teamcenter visualization format. */
public class Base_ReaderStatistics : System.IDisposable {
  /// <summary>
  /// The HandleRef keeps this wrapper alive for the length of each native call, as in the other
  /// wrappers.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_ReaderStatistics(IntPtr cPtr, bool cMemoryOwn) {
    // When cMemoryOwn is true, this wrapper is responsible for the native delete. The
    // parameterless constructor always passes true.
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_ReaderStatistics obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_ReaderStatistics() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // A zero handle means the wrapper is already disposed or was never bound, so nothing is
      // deleted twice.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_ReaderStatistics(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// Constructor.
  public Base_ReaderStatistics() : this(EvdaRexCorePINVOKE.new_evdarex_Base_ReaderStatistics(), true) {
  }

  /// Error iterator.
  ///
  /// Once the class is created, an iterator iterates elements in the given collection.
  public class ErrorIterator : System.IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ErrorIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ErrorIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ErrorIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_Base_ReaderStatistics_ErrorIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

/** Constructor. Creates an iterator that iterates the given collection. *
 * @param[in] theStatistics Reference to the statistics whose errors will be iterated. */
    public ErrorIterator(Base_ReaderStatistics theStatistics) : this(EvdaRexCorePINVOKE.new_evdarex_Base_ReaderStatistics_ErrorIterator(Base_ReaderStatistics.getCPtr(theStatistics)), true) {
      // Native failures are stored as a pending exception, not a return value. Rethrowing here
      // gives the caller the error instead of an iterator over a failed native object.
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

/** Returns whether there are still errors in the given collection. *
 * @return A flag specifying whether there are some elements that have not been accessed by the «Next» method. */
    public bool HasNext() {
      // Check this before every Next, for example while (it.HasNext()) { var e = it.Next(); }.
      bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderStatistics_ErrorIterator_HasNext(swigCPtr);
      return ret;
    }

/** Returns the next error in the given collection. *
 * @return The current element defined by the iterator. */
    public Base_ImportError Next() {
      // The error is wrapped with ownership false, so disposing it never deletes the native error.
      // The wrapper does not keep the statistics or the iterator alive, so use the error only
      // while they are.
      Base_ImportError ret = new Base_ImportError(EvdaRexCorePINVOKE.evdarex_Base_ReaderStatistics_ErrorIterator_Next(swigCPtr), false);
      return ret;
    }

  }

  /** Missing external reference iterator.
   *
   * Once the class is created, an iterator iterates elements in the given collection. */
  public class MissingExternalReferencesIterator : System.IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public MissingExternalReferencesIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(MissingExternalReferencesIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~MissingExternalReferencesIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_Base_ReaderStatistics_MissingExternalReferencesIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

/** Constructor. Creates an iterator that iterates the given collection. *
 * @param[in] theReaderStats Reference to the reader statistics whose missing external references will be iterated. */
    public MissingExternalReferencesIterator(Base_ReaderStatistics theReaderStats) : this(EvdaRexCorePINVOKE.new_evdarex_Base_ReaderStatistics_MissingExternalReferencesIterator(Base_ReaderStatistics.getCPtr(theReaderStats)), true) {
      // A failed native constructor surfaces here as the rethrown pending exception, as in
      // ErrorIterator.
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

/** Returns whether there are still missing external references in the given collection. *
 * @return Checks the state of the iterator and returns a flag specifying whether there are some elements that have not
 *  * been accessed by the «Next» method. */
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderStatistics_MissingExternalReferencesIterator_HasNext(swigCPtr);
      return ret;
    }

/** Returns the next missing external reference in the given collection. *
 * @return The current element defined by the iterator. */
    public Base_MissingExternalReference Next() {
      // Each missing reference is wrapped with ownership true, unlike ErrorIterator.Next.
      // Disposing it deletes that native object, so dispose each one after use.
      Base_MissingExternalReference ret = new Base_MissingExternalReference(EvdaRexCorePINVOKE.evdarex_Base_ReaderStatistics_MissingExternalReferencesIterator_Next(swigCPtr), true);
      return ret;
    }

  }

}

}
