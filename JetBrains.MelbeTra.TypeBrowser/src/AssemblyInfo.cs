using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MelbeTra.TypeBrowser.Actions.xml")]
