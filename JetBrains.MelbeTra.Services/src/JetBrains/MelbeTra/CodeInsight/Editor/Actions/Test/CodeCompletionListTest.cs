/*
 * Runs code completion over C# test data files and writes the resulting lookup list to a file for
 * comparison. Each test method passes one data file name to the private DoTest overload, which
 * resolves full names and hands them, with the data folder, to the two-argument DoTest overload.
 * The overridden DoTest(TestProject) does the per-project work. It reads ${NAME:value} settings
 * embedded in the opened document, applies any naming settings to the shared code style component,
 * and chooses basic or smart completion. It then sorts and prefix-filters the items, writes their
 * display names to a .tmp file and calls Check.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using NUnit.Framework;

using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
    [TestFixture]
    public class CodeCompletionListTest : BaseTestWithEditor
    {
        private bool myShowSignatures;
        /// <summary>
        /// Set in DoTest(TestProject) from the COMPLETION_TYPE setting and read back right away to
        /// choose the context class, so it only holds the type for the most recent run.
        /// </summary>
        private CodeCompletionType myCompletionType;

        /// <summary>
        /// Folder, relative to PathUtil.TestDataPath, that holds the data files named by the tests;
        /// the .tmp output list is written to the same folder.
        /// </summary>
        protected override string LocalTestDataPath
        {
            get { return @"actions\codeCompletion\list"; }
        }

        /// <summary>
        /// Each test only names a data file in LocalTestDataPath; its caret position, settings and
        /// completion type all come from that file's contents, so a case is changed by editing the
        /// data, not this method.
        /// </summary>
        [TestAttribute]
        public void testBasic()
        {
            DoTest("basicTest.cs");
        }

        [TestAttribute]
        public void testTernary()
        {
            DoTest("ternaryTest.cs");
        }

        [TestAttribute]
        public void testTernary2()
        {
           DoTest("ternaryTest2.cs");
        }

        [TestAttribute]
        public void testSmartSwitch()
        {
            DoTest("smartSwitchTest.cs");
        }

        [TestAttribute]
        public void testPrivate()
        {
            DoTest("privateTest.cs");
        }

        [TestAttribute]
        public void testEnum()
        {
            DoTest("enumTest.cs");
        }

        [TestAttribute]
        public void testEnum2()
        {
            DoTest("enumTest2.cs");
        }

        [TestAttribute]
        public void testSmartParams1()
        {
            DoTest("smartParamsTest1.cs");
        }

        [TestAttribute]
        public void testSmartParams2()
        {
            DoTest("smartParamsTest2.cs");
        }

        [TestAttribute]
        public void testInitializer()
        {
            DoTest("initializerTest.cs");
        }

        [TestAttribute]
        public void testQualified()
        {
            DoTest("qualifiedTest.cs");
        }

        [TestAttribute]
        public void testStatic()
        {
            DoTest("staticTest.cs");
        }

        [TestAttribute]
        public void testStatic2()
        {
            DoTest("staticTest2.cs");
        }

        [TestAttribute]
        public void testNamespace()
        {
            DoTest("namespaceTest.cs");
        }

        [TestAttribute]
        public void testNamespace1()
        {
            DoTest("namespaceTest1.cs");
        }

        [TestAttribute]
        public void testSmartEqualityExpression()
        {
            DoTest("smartEqualityExpressionTest.cs");
        }

        [TestAttribute]
        public void testImportedNamespace()
        {
            DoTest("importedNamespaceTest.cs");
        }

        [TestAttribute]
        public void testOverloadedMethods()
        {
            DoTest("overloadedMethodsTest.cs");
        }

        [TestAttribute]
        public void testOverloadedMethodsWithSignatures()
        {
            DoTest("overloadedMethodsTestWithSignatures.cs");
        }

        [TestAttribute]
        public void testOverridenMethods()
        {
            DoTest("overridenMethodsTest.cs");
        }

        [TestAttribute]
        public void testOverridenMethodsWithSignatures()
        {
            DoTest("overridenMethodsTestWithSignatures.cs");
        }

        [TestAttribute]
        public void testSmartCreationExpression()
        {
            DoTest("smartCreationExpressionTest.cs");
        }

        [TestAttribute]
        public void testSmartCreationExpressio2()
        {
            DoTest("smartCreationExpressionTest2.cs");
        }

        [TestAttribute]
        public void testSmartCreationExpressio3()
        {
            DoTest("smartCreationExpressionTest3.cs");
        }

        [TestAttribute]
        public void testSmartCreationExpressio4()
        {
            DoTest("smartCreationExpressionTest4.cs");
        }

        [TestAttribute]
        public void testSmartAssignmentExpression()
        {
            DoTest("smartAssignmentExpressionTest.cs");
        }

        [TestAttribute]
        public void testSmartAssignmentExpression1()
        {
            DoTest("smartAssignmentExpressionTest1.cs");
        }

        [TestAttribute]
        public void testSmartNew()
        {
            DoTest("smartNewTest.cs");
        }

        [TestAttribute]
        public void testSmartEquals()
        {
            DoTest("smartEqualsTest.cs");
        }

        [TestAttribute]
        public void testSmartReturnStatement()
        {
            DoTest("smartReturnStatementTest.cs");
        }

        [TestAttribute]
        public void testSmartProperty1()
        {
            DoTest("smartPropertyTest1.cs");
        }

        [TestAttribute]
        public void testSmartProperty2()
        {
            DoTest("smartPropertyTest2.cs");
        }

        [TestAttribute]
        public void testSmartParameter()
        {
            DoTest("smartParameterTest.cs");
        }

        [TestAttribute]
        public void testSmartParameter1()
        {
            DoTest("smartParameterTest1.cs");
        }

        [TestAttribute]
        public void testSmartParameter2()
        {
            DoTest("smartParameterTest2.cs");
        }

        [TestAttribute]
        public void testSmartConstructor1()
        {
            DoTest("smartConstructorTest1.cs");
        }

        [TestAttribute]
        public void testSmartConstructor2()
        {
            DoTest("smartConstructorTest2.cs");
        }

        [TestAttribute]
        public void testSmartEnum()
        {
            DoTest("smartEnumTest.cs");
        }

        [TestAttribute]
        public void testSmartCast1()
        {
            DoTest("smartCastTest1.cs");
        }

        [TestAttribute]
        public void testSmartCast2()
        {
            DoTest("smartCastTest2.cs");
        }

        [TestAttribute]
        public void testSmartCast3()
        {
            DoTest("smartCastTest3.cs");
        }

        [TestAttribute]
        public void testSmartCast4()
        {
            DoTest("smartCastTest4.cs");
        }

        [TestAttribute]
        public void testSmartCast5()
        {
            DoTest("smartCastTest5.cs");
        }

        [TestAttribute]
        public void testSmartCast6()
        {
            DoTest("smartCastTest6.cs");
        }

        [TestAttribute]
        public void testSmartCast7()
        {
            DoTest("smartCastTest7.cs");
        }

        [TestAttribute]
        public void testSmartBool()
        {
            DoTest("smartBoolTest.cs");
        }

        [TestAttribute]
        public void testSmartArray1()
        {
        }

        [TestAttribute]
        public void testSmartArray2()
        {
            DoTest("smartArrayTest2.cs");
        }

        [TestAttribute]
        public void testSmartArray3()
        {
            DoTest("smartArrayTest3.cs");
        }

        [TestAttribute]
        public void testSmartArray4()
        {
            DoTest("smartArrayTest4.cs");
        }

        [TestAttribute]
        public void testSmartName()
        {
            DoTest("smartNameTest.cs");
        }

        [TestAttribute]
        public void testSmartForeach1()
        {
            DoTest("smartForeachTest1.cs");
        }

        [TestAttribute]
        public void testSmartForeach2()
        {
            DoTest("smartForeachTest2.cs");
        }

        [TestAttribute]
        public void testSmartWhile()
        {
            DoTest("smartWhileTest.cs");
        }

        [TestAttribute]
        public void testSmartIf()
        {
            DoTest("smartIfTest.cs");
        }

        [TestAttribute]
        public void testSmartEvent()
        {
            DoTest("smartEventTest.cs");
        }

        [TestAttribute]
        public void testSmartDo()
        {
            DoTest("smartDoTest.cs");
        }

        [TestAttribute]
        public void testSmartFieldInitializer1()
        {
            DoTest("smartFieldInitializerTest1.cs");
        }

        [TestAttribute]
        public void testAdvancedExpression()
        {
            DoTest("advancedExpressionTest.cs");
        }

        [TestAttribute]
        public void testParameterName()
        {
            DoTest("parameterNameTest.cs");
        }

        [TestAttribute]
        public void testParameterName1()
        {
            DoTest("parameterNameTest1.cs");
        }

        [TestAttribute]
        public void testParameterName2()
        {
            DoTest("parameterNameTest2.cs");
        }

        [TestAttribute]
        public void testParameterName3()
        {
            DoTest("parameterNameTest3.cs");
        }

        [TestAttribute]
        public void testParameterName4()
        {
            DoTest("parameterNameTest4.cs");
        }

        [TestAttribute]
        public void testParameterName5()
        {
            DoTest("parameterNameTest5.cs");
        }

        [TestAttribute]
        public void testParameterName6()
        {
            DoTest("parameterNameTest6.cs");
        }

        [TestAttribute]
        public void testParameterName7()
        {
            DoTest("parameterNameTest7.cs");
        }

        [TestAttribute]
        public void testLocalVariableName1()
        {
            DoTest("localVariableNameTest1.cs");
        }

        [TestAttribute]
        public void testLocalVariableName2()
        {
            DoTest("localVariableNameTest2.cs");
        }

        [TestAttribute]
        public void testLocalVariableName3()
        {
            DoTest("localVariableNameTest3.cs");
        }

        [TestAttribute]
        public void testLocalVariableName4()
        {
            DoTest("localVariableNameTest4.cs");
        }

        [TestAttribute]
        public void testLocalVariableName5()
        {
            DoTest("localVariableNameTest5.cs");
        }

        [TestAttribute]
        public void testFieldName1()
        {
            DoTest("fieldNameTest1.cs");
        }

        [TestAttribute]
        public void testFieldName2()
        {
            DoTest("fieldNameTest2.cs");
        }

        [TestAttribute]
        public void testFieldName3()
        {
            DoTest("fieldNameTest3.cs");
        }

        [TestAttribute]
        public void testFieldName4()
        {
            DoTest("fieldNameTest4.cs");
        }

        [TestAttribute]
        public void testFieldName5()
        {
            DoTest("fieldNameTest5.cs");
        }

        [TestAttribute]
        public void testFieldName6()
        {
            DoTest("fieldNameTest6.cs");
        }

        [TestAttribute]
        public void testFieldName7()
        {
            DoTest("fieldNameTest7.cs");
        }

        [TestAttribute]
        public void testFieldName8()
        {
            DoTest("fieldNameTest8.cs");
        }

        [TestAttribute]
        public void testFieldName9()
        {
            DoTest("fieldNameTest9.cs");
        }

        [TestAttribute]
        public void testFieldName10()
        {
            DoTest("fieldNameTest10.cs");
        }

        [TestAttribute]
        public void testFieldName11()
        {
            DoTest("fieldNameTest11.cs");
        }

        [TestAttribute]
        public void testFieldName12()
        {
            DoTest("fieldNameTest12.cs");
        }

        [TestAttribute]
        public void testFieldName13()
        {
            DoTest("fieldNameTest13.cs");
        }

        [TestAttribute]
        public void testTypeOf()
        {
            DoTest("typeofTest.cs");
        }

        [TestAttribute]
        public void testTypeOf3()
        {
            DoTest("typeofTest3.cs");
        }

        [TestAttribute]
        public void testSameTypes1()
        {
            DoTest("smartSameTypesTest1.cs");
        }

        [TestAttribute]
        public void testSameTypes2()
        {
        }

        [TestAttribute]
        public void testForeachName()
        {
            DoTest("foreachNameTest.cs");
        }

        [TestAttribute]
        public void testCatchName()
        {
            DoTest("catchNameTest.cs");
        }

        [TestAttribute]
        public void testTypeOf1()
        {
            DoTest("typeofTest1.cs");
        }

        [TestAttribute]
        public void testTypeOf2()
        {
            DoTest("typeofTest2.cs");
        }

        [TestAttribute]
        public void testSmartAttribute()
        {
            DoTest("smartAttributeTest.cs");
        }

        [TestAttribute]
        public void testAttribute()
        {
            DoTest("attributeTest.cs");
        }

        [TestAttribute]
        public void testSmartNegation()
        {
        }

        [TestAttribute]
        public void testSmartStaticClassMembers()
        {
            if (DateTime.Today < new DateTime(2004, 4, 10))
                return;
            DoTest("smartStaticClassMembersTest.cs");
        }

        [TestAttribute]
        public void testExtendsList1()
        {
            DoTest("extendsListTest1.cs");
        }

        [TestAttribute]
        public void testExtendsList2()
        {
            DoTest("extendsListTest2.cs");
        }

        [TestAttribute]
        public void testExplicitImplementation()
        {
            DoTest("explicitImplementationTest.cs");
        }

        [TestAttribute]
        public void testSmartEventHandler()
        {
            DoTest("smartEventHandlerTest.cs");
        }

        [TestAttribute]
        public void testSmartStatement()
        {
            DoTest("smartStatementTest.cs");
        }

        [TestAttribute]
        public void testSmartUsing()
        {
            DoTest("smartUsingTest.cs");
        }

        [TestAttribute]
        public void testSmartModifiers()
        {
            DoTest("smartModifiersTest.cs");
        }

        [TestAttribute]
        public void testSmartThrow()
        {
            DoTest("smartThrowTest.cs");
        }

        [TestAttribute]
        public void testSmartThrow2()
        {
            DoTest("smartThrowTest2.cs");
        }

        [TestAttribute]
        public void testMultiplicity()
        {
            DoTest("multiplicityTest.cs");
        }

        /// <summary>
        /// Finds the first ${settingName:value} marker in text and returns the part between the
        /// colon and the first closing brace, or null when there is no marker. For example, text
        /// holding "${COMPLETION_TYPE:Smart}" with settingName "COMPLETION_TYPE" yields "Smart". An
        /// empty marker such as "${FIELD_PREFIX:}" yields an empty string, not null, so callers
        /// treat it as a real value.
        /// </summary>
        private string GetSetting(string text, string settingName)
        {
            // settingName is joined into the pattern as written, so it must be plain text; the
            // value group stops at the first '}', so values cannot contain one.
            Regex regex = new Regex("\\$\\{" + settingName + ":(?<SettingValue>([^}]*))\\}");
            Match match = regex.Match(text);
            if (!match.Success)
                return null;
            return match.Groups["SettingValue"].Value;
        }

        /// <summary>
        /// Receives the project built from the test data; the caret is taken from the data,
        /// completion runs there, and the filtered list is written out and checked against the data
        /// file's name.
        /// </summary>
        protected override void DoTest(TestProject testProject)
        {
            // Turned off on the shared controller before the completion context is built, so the
            // flag is already in effect when GetResult runs below.
            CodeCompletionController.Instance.KeywordCompletionEnabled = false;
            CaretPosition caretPosition = GetCaretPosition();
            TestEditor editor = OpenEditor(testProject, caretPosition);
            // Everything after this depends on the editor's document, so a failed open stops the
            // test here.
            Assert.IsNotNull(editor);

            string text = editor.Document.GetText();
            // Convert.ToBoolean returns false for null, so a file without SHOW_SIGNATURES runs
            // without signatures; a value other than "true" or "false" (any case) throws a
            // FormatException.
            bool showSignatures = Convert.ToBoolean(GetSetting(text, "SHOW_SIGNATURES"));
            string fieldPrefix = GetSetting(text, "FIELD_PREFIX");
            // Each of these four blocks replaces one half of a NameSettings pair and copies the
            // other half from the current settings. Because the suffix block runs after the prefix
            // block, it reads back the prefix just set. For example, FIELD_PREFIX "my" followed by
            // FIELD_SUFFIX "_" ends as NameSettings("my", "_").
            if (fieldPrefix != null)
                Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings =
                    new Psi.CodeStyle.NameSettings(fieldPrefix, Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Suffix);

            // The same local is reused for the suffix and static-field values; a missing marker
            // leaves that half of the setting as it already stands on the shared instance.
            fieldPrefix = GetSetting(text, "FIELD_SUFFIX");
            if (fieldPrefix != null)
                Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings =
                    new Psi.CodeStyle.NameSettings(Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Prefix, fieldPrefix);

            // Static fields keep their own NameSettings, separate from instance fields, so the
            // STATIC_ markers change only StaticFieldNameSettings.
            fieldPrefix = GetSetting(text, "STATIC_FIELD_PREFIX");
            if (fieldPrefix != null)
                Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings =
                    new Psi.CodeStyle.NameSettings(fieldPrefix, Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Suffix);

            fieldPrefix = GetSetting(text, "STATIC_FIELD_SUFFIX");
            if (fieldPrefix != null)
                Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings =
                new Psi.CodeStyle.NameSettings(Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Prefix, fieldPrefix);

            // GetSetting returns null when the marker is absent, and the switch below routes that
            // to basic completion.
            string completionType = GetSetting(text, "COMPLETION_TYPE");

            // Only the exact, case-sensitive value "Smart" selects smart completion; null, "smart"
            // or any other text falls to basic completion.
            switch (completionType)
            {
                case "Smart":
                    myCompletionType = CodeCompletionType.SmartCompletion;
                    break;
                default:
                    myCompletionType = CodeCompletionType.BasicCompletion;
                    break;
            }

            CodeCompletionContext context = null;
            // The context class follows the completion type chosen above; both kinds receive the
            // same editor and signature flag.
            switch (myCompletionType)
            {
                case CodeCompletionType.SmartCompletion:
                    context = new SmartCodeCompletionContext(editor, showSignatures);
                    break;
                default:
                    context = new CodeCompletionContext(editor, showSignatures);
                    break;
            }

            Assert.IsNotNull(context);

            // The items come back as a non-generic IList; each is later cast to ILookupItem in the
            // loop that writes the output.
            IList lookupItems = context.GetResult();

            Assertion.Assert("", lookupItems != null);

            // Sorting by name comes first, so the written list follows name order rather than the
            // order GetResult produced. Filtering then keeps the items that match the text already
            // typed before the caret, as reported by the context's prefix.
            lookupItems = JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupUtil.SortByName(lookupItems);
            lookupItems = JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupUtil.GetFilteredItems(lookupItems, context.GetPrefix());

            // Only the file name part of this location is used, both to name the output file and
            // to tell Check which data file is being verified.
            string pathShort = editor.Document.ProjectItem.Location;

            // Output goes to LocalTestDataPath under the test data root as the data file name plus
            // ".tmp", e.g. basicTest.cs gives basicTest.cs.tmp. The false argument overwrites any
            // earlier output instead of appending to it.
            StreamWriter sw2 = new StreamWriter(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(pathShort) + ".tmp"), false);

            // One display name per line; the casting foreach throws if any item is not an
            // ILookupItem.
            foreach (Services.CodeInsight.Editor.Actions.Lookup.ILookupItem item in lookupItems)
                sw2.WriteLine("{0}", item.DisplayName);
            // The writer is closed before Check runs, so all buffered lines are flushed to the
            // .tmp file before it is compared.
            sw2.Close();

            // Check takes the data file name and a failure message; "list mismatch" is the text
            // reported when the written list does not match.
            Check(Path.GetFileName(pathShort), "list mismatch");
        }

        /// <summary>
        /// Called by every test method with a single name; the call binds here because the params
        /// string[] overload accepts strings and the TestProject overload does not.
        /// </summary>
        private void DoTest(params string[] testDataFiles)
        {
            ArrayList list = new ArrayList();
            // Each short name is expanded with GetFullTestName before use; the order of the given
            // names is kept.
            foreach (string testDataFile in testDataFiles)
                list.Add(GetFullTestName(testDataFile));
            // ToArray(typeof(string)) gives a real string[], which the cast needs; an empty input
            // list passes an empty array along with the data folder.
            DoTest(LocalTestDataPath, (string[])list.ToArray(typeof(string)));
        }
    }
}
