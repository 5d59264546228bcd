/*
 * Sets a shared bool variable as an undoable command: Do writes valueOnDo and Undo writes its
 * negation, so true gives true, then false.
 */
using Frontline.ScriptableData.Variables;

public class ScriptableBoolCommand : URBaseCommand
{
	private ScriptableVariable<bool> variable;
	private bool valueOnDo;

	public ScriptableBoolCommand(ScriptableVariable<bool> variable, bool valueOnDo)
	{
		this.variable = variable;
		this.valueOnDo = valueOnDo;
	}

	public override void Do()
	{
		variable.Value = valueOnDo;
	}

	public override void Undo()
	{
		variable.Value = !valueOnDo;
	}
}
