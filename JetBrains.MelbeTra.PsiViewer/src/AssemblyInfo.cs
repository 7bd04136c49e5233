using JetBrains.MelbeTra.ActionManagement;

[assembly: ActionsXml("JetBrains.MelbeTra.PsiViewer.Actions.xml")]
