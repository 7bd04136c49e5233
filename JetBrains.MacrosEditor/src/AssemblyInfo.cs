using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MacrosEditor.Actions.xml")]
