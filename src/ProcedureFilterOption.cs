/*
 * Serializable named filter listing the ProcedureTypeEnum values it includes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ProcedureFilterOption
{
    public string Name = "";
    public List<ProcedureTypeEnum> Filter = new List<ProcedureTypeEnum>();
}
