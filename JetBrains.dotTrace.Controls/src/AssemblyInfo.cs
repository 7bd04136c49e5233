using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.dotTrace.Controls.Actions.xml")]
