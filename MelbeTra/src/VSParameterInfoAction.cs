/*
 * Ties the Visual Studio command "Edit.ParameterInfo" to the product's ParameterInfoAction through
 * the VSDelegatingActionBase overrides. It reuses that action's description text.
 */
using System;


using EnvDTE;

using JetBrains.MelbeTra.Actions;


namespace MelbeTra
{
    class VSParameterInfoAction : VSDelegatingActionBase
    {
        public VSParameterInfoAction()
        {
            
        }

        public override string VSActionString
        {
            get { return "Edit.ParameterInfo"; }
        }

        public override
            JetBrains.MelbeTra.Actions.Action MelbeTraAction
        {
            // A new ParameterInfoAction is created on each read of this property.
            get { return new ParameterInfoAction(); }
        }

        public override string Description
        {
            get
            { 
                return ParameterInfoAction.ActionDescription;
            }
        }
    }
}
