/*
 * Adds nothing to NodeUI; step nodes use its selection and connection behaviour unchanged.
 */
using SELVEVIK.Managers;
using UnityEngine;
using UnityEngine.Events;
namespace SELVEVIK.NodeTypes
{
    public class StepNode : NodeUI
    {
    }
}
