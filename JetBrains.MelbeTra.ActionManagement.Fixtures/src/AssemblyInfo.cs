using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MelbeTra.ActionManagement.Fixtures.Actions.xml")]
