/*
 * Presents a native list of string pairs as a doubly linked list with a LinkedList-style API,
 * whose nodes hold native iterator pointers. Every list operation goes through private helpers
 * that call EvdaRexMeshPINVOKE with the list handle and, where needed, an iterator. A node is
 * either detached, carrying a managed value waiting to be inserted, or in a list, carrying an
 * iterator into that list. The Add overloads that take a node turn the first kind into the second.
 * Enumeration walks from First through Next, reading each Value as a non-owning wrapper.
 */
namespace evdarex {
    
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class ModelData_StringPairList : IDisposable, IEnumerable<ModelData_StringPair>
 {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_StringPairList(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_StringPairList obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_StringPairList() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native list only when owned; zeroing the handle makes repeated disposal a no-op.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if( swigCMemOwn ) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_ModelData_StringPairList(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// When inlist is false, only csharpvalue is meaningful. When it is true, list and iter locate an
  /// element and csharpvalue is not set.
  /// </summary>
  public sealed class ModelData_StringPairListNode {
    internal ModelData_StringPairList list;
    internal IntPtr iter;
    internal ModelData_StringPair csharpvalue;
    internal bool inlist;
    
    /// <summary>
    /// Makes a detached node. It becomes attached only by being passed to AddFirst, AddLast,
    /// AddBefore or AddAfter.
    /// </summary>
    public ModelData_StringPairListNode(ModelData_StringPair value) {
      csharpvalue = value;
      inlist = false;
    }
    
    /// <summary>
    /// Each call creates a fresh managed node, so two nodes for one element are distinct objects
    /// that compare equal only through Equals.
    /// </summary>
    internal ModelData_StringPairListNode(IntPtr iter, ModelData_StringPairList list) {
      this.list = list;
      this.iter = iter;
      this.inlist = true;
    }
    
    public ModelData_StringPairList List {
      get {
        return list;
      }
    }

    /// <summary>
    /// Queries the native side for the following iterator twice: once to test for the end, once to
    /// build the node. A zero pointer marks the end and yields null.
    /// </summary>
    public ModelData_StringPairList.ModelData_StringPairListNode Next {
      get {
        if( list.getNextIter(iter) == IntPtr.Zero ) {
          return null;
        }
        else {
          return new ModelData_StringPairList.ModelData_StringPairListNode(list.getNextIter(iter), list);
        }
      }
    }
    
    /// <summary>
    /// Mirror of Next: a zero previous iterator means this is the first element, and null is
    /// returned.
    /// </summary>
    public ModelData_StringPairList.ModelData_StringPairListNode Previous {
      get {
        if( list.getPrevIter(iter) == IntPtr.Zero ) {
          return null;
        }
        else {
          return new ModelData_StringPairList.ModelData_StringPairListNode(list.getPrevIter(iter), list);
        }
      }
    }
    
    /// <summary>
    /// Reads and writes go straight to the element at iter through list, so Value is usable only on
    /// an in-list node.
    /// </summary>
    public ModelData_StringPair Value {
      get {
        return list.getItem(iter);
      }
      set {
        list.setItem(iter, value);
      }
    }
    
    /// <summary>
    /// Handles both-null and one-null cases with ReferenceEquals so the check does not recurse into
    /// this operator, then defers to Equals.
    /// </summary>
    public static bool operator==(ModelData_StringPairList.ModelData_StringPairListNode node1, ModelData_StringPairList.ModelData_StringPairListNode node2) {
      if( object.ReferenceEquals(node1, null) && object.ReferenceEquals(node2, null) ) {
        return true;
      }
      if( object.ReferenceEquals(node1, null) || object.ReferenceEquals(node2, null) ) {
        return false;
      }
      return node1.Equals(node2);
    }
    
    public static bool operator!=(ModelData_StringPairList.ModelData_StringPairListNode node1, ModelData_StringPairList.ModelData_StringPairListNode node2) {
      if( node1 == null && node2 == null ) {
        return false;
      }
      if( node1 == null || node2 == null ) {
        return true;
      }
      return !node1.Equals(node2);
    }
    
    /// <summary>
    /// In-list nodes are equal when the native side reports their iterators equal. If either node
    /// is detached, only the same object counts as equal. For example, comparing First with First
    /// gives true even though each read of First builds a new node.
    /// </summary>
    public bool Equals(ModelData_StringPairList.ModelData_StringPairListNode node) {
      if( node == null ) {
        return false;
      }
      if( !node.inlist || !inlist ) {
        return object.ReferenceEquals(this, node);
      }
      return list.equals(iter, node.iter);
    }
    
    public override bool Equals(object node) {
      return this.Equals((ModelData_StringPairList.ModelData_StringPairListNode)node);
    }
    
    /// <summary>
    /// Starts at 13 and folds in each part as hash*7+part. In-list nodes mix the list, the value
    /// and both neighbour iterators, while detached nodes use only their value.
    /// </summary>
    public override int GetHashCode() {
      int hash = 13;
      if( inlist ) {
        hash = (hash * 7) + list.GetHashCode();
        hash = (hash * 7) + Value.GetHashCode();
        hash = (hash * 7) + list.getNextIter(iter).GetHashCode();
        hash = (hash * 7) + list.getPrevIter(iter).GetHashCode();
      }
      else {
        hash = (hash * 7) + csharpvalue.GetHashCode();
      }
      return hash;
    }
    
    /// <summary>
    /// Releases the native iterator held by this node through its owning list.
    /// </summary>
    public void Dispose() {
      list.deleteIter(iter);
    }
  }

  /// <summary>
  /// Builds a new owned list, then appends each element in enumeration order. An element that is
  /// not a ModelData_StringPair makes the foreach cast throw.
  /// </summary>
  public ModelData_StringPairList(IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ModelData_StringPair element in c) {
      this.AddLast(element);
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  /// <summary>
  /// Casts the native unsigned size to int.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }
  
  /// <summary>
  /// Returns null for an empty list rather than a node around an unusable iterator.
  /// </summary>
  public ModelData_StringPairList.ModelData_StringPairListNode First {
    get {
      if( this.Count == 0 ) {
        return null;
      }
      return new ModelData_StringPairList.ModelData_StringPairListNode(getFirstIter(), this);
    }
  }

  public ModelData_StringPairList.ModelData_StringPairListNode Last {
    get {
      if( this.Count == 0 ) {
        return null;
      }
      return new ModelData_StringPairList.ModelData_StringPairListNode(getLastIter(), this);
    }
  }
  
  /// <summary>
  /// Pushes at the front, then reads the first iterator back to build the returned node.
  /// </summary>
  public ModelData_StringPairList.ModelData_StringPairListNode AddFirst(ModelData_StringPair value) {
    this.push_front(value);
    return new ModelData_StringPairList.ModelData_StringPairListNode(getFirstIter(), this);
  }
  
  /// <summary>
  /// Attaches a detached node by pushing its value and storing the new first iterator. A node
  /// already marked inlist is refused with InvalidOperationException.
  /// </summary>
  public void AddFirst(ModelData_StringPairList.ModelData_StringPairListNode newNode) {
    ValidateNewNode(newNode);
    if( !newNode.inlist ) {
      this.push_front(newNode.csharpvalue);
      newNode.iter = this.getFirstIter();
      newNode.inlist = true;
    }
    else {
      throw new System.InvalidOperationException("The " + newNode.GetType().Name + " node already belongs to a " + this.GetType().Name);
    }
  }

  /// <summary>
  /// Pushes at the back, then reads the last iterator back to build the returned node.
  /// </summary>
  public ModelData_StringPairList.ModelData_StringPairListNode AddLast(ModelData_StringPair value) {
    this.push_back(value);
    return new ModelData_StringPairList.ModelData_StringPairListNode(getLastIter(), this);
  }
  
  public void AddLast(ModelData_StringPairList.ModelData_StringPairListNode newNode) {
    ValidateNewNode(newNode);
    if( !newNode.inlist ) {
      this.push_back(newNode.csharpvalue);
      newNode.iter = this.getLastIter();
      newNode.inlist = true;
    }
    else {
      throw new System.InvalidOperationException("The " + newNode.GetType().Name + " node already belongs to a " + this.GetType().Name);
    }
  }

  /// <summary>
  /// node must belong to this list. insertNode places value ahead of node.iter and returns the new
  /// element's iterator.
  /// </summary>
  public ModelData_StringPairList.ModelData_StringPairListNode AddBefore(ModelData_StringPairList.ModelData_StringPairListNode node, ModelData_StringPair value) {
    ValidateNode(node);
    return new ModelData_StringPairList.ModelData_StringPairListNode(insertNode(node.iter, value), this);
  }

  public void AddBefore(ModelData_StringPairList.ModelData_StringPairListNode node, ModelData_StringPairList.ModelData_StringPairListNode newNode) {
    ValidateNode(node);
    ValidateNewNode(newNode);
    if( !newNode.inlist ) {
      newNode.iter = insertNode(node.iter, newNode.csharpvalue);
      newNode.inlist = true;
    }
    else {
      throw new System.InvalidOperationException("The " + newNode.GetType().Name + " node already belongs to a " + this.GetType().Name);
    }
  }

  /// <summary>
  /// The native insert only places an element before an iterator, so inserting after node means
  /// inserting before its successor. When node is Last there is no successor, and the value is
  /// appended instead. Example: in list A,B with node A, Next is B, and value goes before B, giving
  /// A,value,B.
  /// </summary>
  public ModelData_StringPairList.ModelData_StringPairListNode AddAfter(ModelData_StringPairList.ModelData_StringPairListNode node, ModelData_StringPair value) {
    ValidateNode(node);
    if (node == this.Last) {
      return this.AddLast(value);
    }
    node = node.Next;
    return new ModelData_StringPairList.ModelData_StringPairListNode(insertNode(node.iter, value), this);
  }

  /// <summary>
  /// Same successor logic as the value overload. The Last case reuses AddLast, which also sets iter
  /// and inlist on newNode.
  /// </summary>
  public void AddAfter(ModelData_StringPairList.ModelData_StringPairListNode node, ModelData_StringPairList.ModelData_StringPairListNode newNode) {
    ValidateNode(node);
    ValidateNewNode(newNode);
    if( !newNode.inlist ) {
      if (node == this.Last) {
        this.AddLast(newNode);
      }
      else {
        node = node.Next;
        newNode.iter = insertNode(node.iter, newNode.csharpvalue);
        newNode.inlist = true;
      }
    }
    else {
      throw new System.InvalidOperationException("The " + newNode.GetType().Name + " node already belongs to a " + this.GetType().Name);
    }
  }

  public void Add(ModelData_StringPair value) {
    AddLast(value);
  }

  /// <summary>
  /// Checks that node belongs to this list, then erases its element through the native iterator.
  /// </summary>
  public void Remove(ModelData_StringPairList.ModelData_StringPairListNode node) {
    ValidateNode(node);
    eraseIter(node.iter);
  }

  /// <summary>
  /// Walks from First through Next, writing each Value into array from index upward. SetValue is
  /// used, so the array is accessed through the general Array API.
  /// </summary>
  public void CopyTo(ModelData_StringPair[] array, int index) {
    if (array == null)
      throw new ArgumentNullException("array");
    if (index < 0 || index > array.Length)
      throw new ArgumentOutOfRangeException("index", "Value is less than zero");
    if (array.Rank > 1)
      throw new ArgumentException("Multi dimensional array.", "array");
    ModelData_StringPairList.ModelData_StringPairListNode currentNode = this.First;
    if (currentNode != null) {
      do {
        array.SetValue(currentNode.Value, index++);
        currentNode = currentNode.Next;
      } while (currentNode != null);
    }
  }

  /// <summary>
  /// Requires a non-null node that is attached and whose list is this one; otherwise it throws
  /// ArgumentNullException or InvalidOperationException.
  /// </summary>
  internal void ValidateNode(ModelData_StringPairList.ModelData_StringPairListNode node) {
    if (node == null) {
      throw new System.ArgumentNullException("node");
    }
    if( !node.inlist || (node.list != this) ) {
      throw new System.InvalidOperationException("node");
    }
  }
  
  /// <summary>
  /// New nodes only need to be non-null. Whether one is already attached is checked by each Add
  /// overload.
  /// </summary>
  internal void ValidateNewNode(ModelData_StringPairList.ModelData_StringPairListNode node) {
    if (node == null) {
      throw new System.ArgumentNullException("node");
    }
  }

  IEnumerator<ModelData_StringPair> IEnumerable<ModelData_StringPair>.
        GetEnumerator()
  {
    return new ModelData_StringPairListEnumerator(this);
  }


  IEnumerator IEnumerable.GetEnumerator()
  {
    return new ModelData_StringPairListEnumerator(this);
  }
  
  /// <summary>
  /// The public, strongly typed overload lets foreach bind to this method directly instead of going
  /// through the interfaces.
  /// </summary>
  public ModelData_StringPairListEnumerator GetEnumerator() {
    return new ModelData_StringPairListEnumerator(this);
  }
  
  /// <summary>
  /// Records First and Count when it is created. MoveNext reads the current node's value, then
  /// steps to Next.
  /// </summary>
  public sealed class ModelData_StringPairListEnumerator : IEnumerator<ModelData_StringPair>, IDisposable
   {
    private ModelData_StringPairList collectionRef;
    private ModelData_StringPairList.ModelData_StringPairListNode currentNode;
    private int currentIndex;
    private object currentObject;
    private int currentSize;
    
    /// <summary>
    /// currentIndex starts at 0 and currentObject at null, so Current throws until MoveNext has
    /// read an element.
    /// </summary>
    public ModelData_StringPairListEnumerator(ModelData_StringPairList collection) {
      collectionRef = collection;
      currentNode = collection.First;
      currentIndex = 0;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    /// <summary>
    /// Throws in three cases: index -1 after Reset or Dispose, index past the recorded size after
    /// the end, or no element read yet.
    /// </summary>
    public ModelData_StringPair Current {
      get {
        if( currentIndex == -1 ) {
          throw new System.InvalidOperationException("Enumeration not started.");
        }
        if( currentIndex > currentSize ) {
          throw new System.InvalidOperationException("Enumeration finished.");
        }
        if( currentObject == null ) {
          throw new System.InvalidOperationException("Collection modified.");
        }
        return (ModelData_StringPair)currentObject;
      }
    }
    
    object System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// At the end, currentIndex is set to Count+1, which exceeds currentSize when the count is
    /// unchanged, so Current then reports that enumeration has finished. Example: with 2 elements,
    /// the third MoveNext sets the index to 3, which is greater than 2.
    /// </summary>
    public bool MoveNext() {
      if( currentNode == null ) {
        currentIndex = collectionRef.Count + 1;
        return false;
      }
      currentIndex++;
      currentObject = currentNode.Value;
      currentNode = currentNode.Next;
      return true;
    }

    /// <summary>
    /// Clears index and object, then throws if the list's count differs from the one recorded at
    /// construction.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }
    
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }

  /// <summary>
  /// Adds x at the front through the native list and rethrows any pending native exception.
  /// </summary>
  private void push_front(ModelData_StringPair x) {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_push_front(swigCPtr, ModelData_StringPair.getCPtr(x));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  private void push_back(ModelData_StringPair x) {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_push_back(swigCPtr, ModelData_StringPair.getCPtr(x));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }
  
  public void RemoveFirst() {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_RemoveFirst(swigCPtr);
  }

  public void RemoveLast() {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_RemoveLast(swigCPtr);
  }

  private uint size() {
    uint ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_size(swigCPtr);
    return ret;
  }

  public void Clear() {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_Clear(swigCPtr);
  }

  /// <summary>
  /// Wraps the element at iter without ownership, so disposing the returned pair leaves the list
  /// element in place.
  /// </summary>
  private ModelData_StringPair getItem(IntPtr iter) {
    ModelData_StringPair ret = new ModelData_StringPair(EvdaRexMeshPINVOKE.ModelData_StringPairList_getItem(swigCPtr, iter), false);
    return ret;
  }

  /// <summary>
  /// Passes val's handle to the native setter; a null val reaches it as a zero handle.
  /// </summary>
  private void setItem(IntPtr iter, ModelData_StringPair val) {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_setItem(swigCPtr, iter, ModelData_StringPair.getCPtr(val));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  private IntPtr getFirstIter() {
    IntPtr ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_getFirstIter(swigCPtr);
    return ret;
  }

  private IntPtr getLastIter() {
    IntPtr ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_getLastIter(swigCPtr);
    return ret;
  }

  private IntPtr getNextIter(IntPtr iter) {
    IntPtr ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_getNextIter(swigCPtr, iter);
    return ret;
  }

  private IntPtr getPrevIter(IntPtr iter) {
    IntPtr ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_getPrevIter(swigCPtr, iter);
    return ret;
  }

  /// <summary>
  /// Inserts value before iter and returns the new element's iterator. AddBefore and AddAfter both
  /// build on this.
  /// </summary>
  public IntPtr insertNode(IntPtr iter, ModelData_StringPair value) {
    IntPtr ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_insertNode(swigCPtr, iter, ModelData_StringPair.getCPtr(value));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void eraseIter(IntPtr iter) {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_eraseIter(swigCPtr, iter);
  }

  private void deleteIter(IntPtr iter) {
    EvdaRexMeshPINVOKE.ModelData_StringPairList_deleteIter(swigCPtr, iter);
  }

  /// <summary>
  /// Native iterator comparison that backs node Equals for in-list nodes.
  /// </summary>
  public bool equals(IntPtr iter1, IntPtr iter2) {
    bool ret = EvdaRexMeshPINVOKE.ModelData_StringPairList_equals(swigCPtr, iter1, iter2);
    return ret;
  }

  /// <summary>
  /// Creates a new native list owned by this wrapper; the IEnumerable constructor chains here
  /// before appending.
  /// </summary>
  public ModelData_StringPairList() : this(EvdaRexMeshPINVOKE.new_ModelData_StringPairList(), true) {
  }

}

}
