using System.Collections.Generic;

namespace evdarex
{
/// <summary>
/// 
/// @brief The model visitor to get all parts from the model
/// 
/// </summary>


internal class Unity_PartCollectionVisitor : ModelData_Model.VoidElementVisitor
{
	/// <summary>
	/// The list is owned by the caller. Parts are appended in visit order, and a part reached
	/// through several instances is added each time.
	/// </summary>
	private System.Collections.Generic.List<ModelData_Part> myPartList;
	/// <summary>
	/// 
	/// @brief Construct the new visitor
	/// 
	/// @param thePartList Reference to the list that collects all visited parts
	/// 
	/// </summary>
	/// <param name="thePartList">
		/// Reference to the list that collects all visited parts
		/// </param>


public Unity_PartCollectionVisitor(System.Collections.Generic.List<ModelData_Part> thePartList){
myPartList=thePartList;
}
/// <summary>
/// Returning true makes the visitor descend into every instance and assembly, so parts at any depth
/// are collected.
/// </summary>
public override bool VisitEnter(ModelData_Instance theInstance){return true;
}
public override bool VisitEnter(ModelData_Assembly theInstance){return true;
}
public override void Apply(ModelData_Part thePart){myPartList.Add(thePart);
}
}
}
