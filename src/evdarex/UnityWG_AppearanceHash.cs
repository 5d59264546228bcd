using System.Collections.Generic;

namespace evdarex
{
  //! Auxiliary class providing context hashing and equality testing for Unity appearances.
  internal class UnityWG_AppearanceHash : IEqualityComparer<ModelData_Appearance>
  {
    public UnityWG_AppearanceHash()
    {
      myDefaultHash = new ModelData_AppearanceHash();
    }

    //! Tests instances of appearance for equality.
    //! Considers only structural equality, without explicit pointer comparison.
    //! Appearances with different names are not equal.
    public bool Equals(ModelData_Appearance theObject1, ModelData_Appearance theObject2)
    {
      // The name check runs after the structural check; a null argument reaching it would throw.
      return myDefaultHash.Equals(theObject1, theObject2)
        && theObject1.Name().IsEqual(theObject2.Name());
    }

    //! Computes the hashcode for an instance of appearance without explicit pointer comparison.
    //! Different names of appearances affect hashing, so objects with different names
    //! will likely have different hashcodes.
    public int GetHashCode(ModelData_Appearance theObject)
    {
      // XOR with the name hash keeps equal objects hashing alike, since Equals also demands equal
      // names.
      return myDefaultHash.GetHashCode(theObject) ^ theObject.Name().ToString().GetHashCode();
    }

    private ModelData_AppearanceHash myDefaultHash;
  }
}
