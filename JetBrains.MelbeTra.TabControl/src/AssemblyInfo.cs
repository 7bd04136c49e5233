using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MelbeTra.TabControl.Actions.xml")]
