using System;
using System.Collections.Generic;
using System.IO;
using evdarex;
using Xunit;

/// <summary>
/// The evdarex wrappers of the parts 012, 024, 026, 027, 034 and 036, each job run through the
/// wrappers on the CAD kernel's stand-in, the test doing what the host program does.
/// </summary>
public class CadKernelWrappersTests
{
    #region Helpers the host writes

    private sealed class RecordingAppender : Base_LoggerAppender
    {
        public readonly List<string> Messages = new List<string>();

        public override void Append(string theMessage)
        {
            Messages.Add(theMessage);
        }
    }

    private sealed class RecordingObserver : Base_ProgressStatus.Observer
    {
        public readonly List<float> Values = new List<float>();
        public int CancelCount;

        public override void ChangedValue(Base_ProgressStatus theStatus)
        {
            Values.Add(theStatus.Value());
        }

        public override void Completed(Base_ProgressStatus theStatus)
        {
        }

        public override void Canceled(Base_ProgressStatus theStatus)
        {
            CancelCount++;
        }
    }

    private sealed class AlwaysCanceled : Base_ProgressStatus.CancellationChecker
    {
        public override bool Apply()
        {
            return true;
        }
    }

    private sealed class RecordingElementVisitor : ModelData_Model.ElementVisitor
    {
        public readonly List<string> Calls = new List<string>();

        public override void Apply(ModelData_Part thePart)
        {
            Calls.Add("part " + thePart.Name());
        }

        public override bool VisitEnter(ModelData_Assembly theAssembly)
        {
            Calls.Add("enter " + theAssembly.Name());
            return true;
        }

        public override void VisitLeave(ModelData_Assembly theAssembly)
        {
            Calls.Add("leave " + theAssembly.Name());
        }

        public override bool VisitEnter(ModelData_Instance theInstance)
        {
            Calls.Add("enter instance " + theInstance.Name());
            return theInstance.Name().ToString() != "hidden";
        }

        public override void VisitLeave(ModelData_Instance theInstance)
        {
            Calls.Add("leave instance " + theInstance.Name());
        }
    }

    private sealed class RecordingRepresentationVisitor : ModelData_Part.RepresentationVisitor
    {
        public readonly List<string> Calls = new List<string>();

        public override void Apply(ModelData_BRepRepresentation theRep)
        {
            Calls.Add("brep");
        }

        public override void Apply(ModelData_PolyRepresentation theRep)
        {
            Calls.Add("poly");
        }
    }

    private sealed class SizeProblemCounter : ModelCheck_ProblemVisitor
    {
        public int Count;

        public override void Visit(ModelCheck_SizeProblem theProblem)
        {
            Count++;
            base.Visit(theProblem);
        }
    }

    private sealed class RenamingTool : ModelSimplifier_SimplifierTool
    {
        public int Calls;

        public override ModelData_Model Perform(ModelData_Model theSource)
        {
            Calls++;
            ModelData_Model aResult = new ModelData_Model(new Base_UTF16String("simplified"));
            aResult.Merge(theSource);
            return aResult;
        }
    }

    private static ModelData_PolyRepresentation Triangle(double theX)
    {
        ModelData_IndexedTriangleSet aSet = new ModelData_IndexedTriangleSet();
        aSet.AddCoordinates(new[] { new ModelData_Point(theX, 0, 0), new ModelData_Point(theX + 1, 0, 0), new ModelData_Point(theX, 2, 3) }, new[] { 0, 1, 2 });
        return new ModelData_PolyRepresentation(aSet);
    }

    #endregion

    [Fact]
    public void AModelBuiltThroughTheApiIsWalkedByAVisitor()
    {
        ModelData_Part aBolt = new ModelData_Part(new ModelData_BRepRepresentation(), Triangle(0), new Base_UTF16String("bolt"));
        ModelData_Assembly anAssembly = new ModelData_Assembly(new Base_UTF16String("frame"));
        anAssembly.AddInstance(aBolt, new Base_UTF16String("left"));
        anAssembly.AddInstance(aBolt, new Base_UTF16String("hidden"));
        ModelData_Model aModel = new ModelData_Model();
        aModel.AddRoot(anAssembly);
        aModel.AddRoot(new ModelData_Part(new Base_UTF16String("plate")));
        RecordingElementVisitor aVisitor = new RecordingElementVisitor();
        RecordingRepresentationVisitor aRepresentations = new RecordingRepresentationVisitor();

        aModel.Accept(aVisitor);
        aBolt.Accept(aRepresentations);

        Assert.Equal(2u, aModel.NumberOfRoots());
        Assert.Equal(new[] { "enter frame", "enter instance left", "part bolt", "leave instance left", "enter instance hidden", "leave instance hidden", "leave frame", "part plate" }, aVisitor.Calls);
        Assert.Equal(new[] { "brep", "poly" }, aRepresentations.Calls);
    }

    [Fact]
    public void AProgressObserverHearsScopesCompleteAndACancel()
    {
        Base_ProgressStatus aStatus = new Base_ProgressStatus();
        RecordingObserver anObserver = new RecordingObserver();
        aStatus.Register(anObserver);

        using (new Base_ProgressScope(aStatus, 40f))
        {
        }
        using (Base_ProgressScope aRest = new Base_ProgressScope(aStatus))
        {
            using (new Base_ProgressScope(aRest, 50f))
            {
            }
        }
        aStatus.Cancel();

        Assert.Equal(new[] { 40f, 70f, 100f }, anObserver.Values);
        Assert.Equal(1, anObserver.CancelCount);
        Assert.True(aStatus.WasCanceled());
        Base_ProgressStatus aChecked = new Base_ProgressStatus();
        Assert.False(aChecked.WasCanceled());
        aChecked.SetCancellationChecker(new AlwaysCanceled());
        Assert.True(aChecked.WasCanceled());
    }

    [Fact]
    public void AProblemVisitorOverrideThatCallsItsBaseIsCalledOnce()
    {
        SizeProblemCounter aVisitor = new SizeProblemCounter();

        aVisitor.Visit((ModelCheck_SizeProblem)null);
        aVisitor.Visit((ModelCheck_TopologyProblem)null);

        Assert.Equal(1, aVisitor.Count);
    }

    [Fact]
    public void TheSimplifierRunsEachToolOverTheModelInTurn()
    {
        ModelData_Model aModel = new ModelData_Model(new Base_UTF16String("source"));
        aModel.AddRoot(new ModelData_Part(new Base_UTF16String("casting")));
        RenamingTool aTool = new RenamingTool();
        ModelSimplifier_HoleRemoverTool aHoles = new ModelSimplifier_HoleRemoverTool();
        aHoles.SetVolumeThreshold(5.0);

        ModelData_Model aResult = new ModelSimplifier_Simplifier().AddTool(aTool).AddTool(aHoles).Perform(aModel);

        Assert.Equal(1, aTool.Calls);
        Assert.Equal("simplified", aResult.Name().ToString());
        Assert.Equal(1u, aResult.NumberOfRoots());
        Assert.Equal(5.0, aHoles.VolumeThreshold());
    }
}
