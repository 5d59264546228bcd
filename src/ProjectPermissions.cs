/*
 * Describes a named project role with its list of permissions, and a set of training and field
 * role flags, both shaped for JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

[Serializable]
public class ProjectRole
{
    public String name;

    /// <summary>
    /// Member names are the exact JSON strings, so renaming one changes what is read and written.
    /// </summary>
    public enum ROLE
    {
        edit_procedures,
        analytics_tab,
        edit_collaborators,
        view_collaborators,
        publish_procedure,
        move_items,
        duplicate_procedure,
        create_procedure,
        project_settings,
        project_dashboard,
        view_unpublished,
        view_published,
        duplicate_project,
        edit_roles,
        access_Media,
        view_tasks,
        edit_tasks,
        edit_planning_and_control,
        edit_three_d_modes
    }

    /// <summary>
    /// Each permission is read and written as its ROLE name, for example "edit_procedures", not as
    /// a number.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public List<ROLE> permissions;
}

[Serializable]
public class PermittedTrainingAndFieldRoles
{
    /// <summary>
    /// Maps the JSON key operator, a C# keyword, onto this field.
    /// </summary>
    [JsonProperty("operator")]
    public bool Operator;

    public bool fieldServiceEngineer;
    public bool serviceSupportExpert;
    public bool instructor;
    public bool serviceSupportManager;
    public bool none;
}
