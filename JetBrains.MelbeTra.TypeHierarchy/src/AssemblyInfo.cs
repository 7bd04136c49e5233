using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MelbeTra.TypeHierarchy.Actions.xml")]
