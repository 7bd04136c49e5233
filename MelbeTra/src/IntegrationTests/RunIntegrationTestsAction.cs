/*
 * Runs integration test fixtures in an automation-mode shell and reports the results. Execute
 * reads an XML config, registers a log listener, starts a timeout watchdog, and then runs either
 * every fixture-marked type in the assembly or only the classes listed under Tests. Each test-case
 * method is bracketed by begin and end events, so errors logged while it runs count against it.
 * The listener builds a plain-text log and an HTML table side by side. On completion or timeout,
 * if an EMailConfig element exists, the text log is printed and the HTML report is mailed; a
 * timeout also ends the process.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.Mail;
using System.Xml;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Internal;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra.IntegrationTests
{
	
	#region Actions

	public class RunIntegrationTestsAction : Action
	{
		private const string TEST_DATA_ROOT_TAG = "TestDataRoot";
		private const string TIMEOUT_TAG = "Timeout";
		private const string TESTS_TAG = "Tests";
		private const string TESTS_TEST_TAG = "Test";
		private const string TESTS_TEST_CLASS_TAG = "Class";
		/// <summary>
		/// In milliseconds, which is ten minutes. It is used when the config has no Timeout
		/// element; a Timeout element gives its value in seconds.
		/// </summary>
		private const int DEFAULT_TIMEOUT = 600000;
		
		/// <summary>
		/// Collects log events while tests run. The handlers that change state are synchronized on
		/// the instance, so events arriving from several threads do not interleave.
		/// </summary>
		private class MyLogEventListener : ILogEventListener
		{
			private const string LINE_FORMAT = "{0}\r\n";
			private const string EXCEPTION_FORMAT = "{0}\r\n";
			private const string HTML_EXCEPTION_FORMAT = "{0}<br>";
			private const string ERROR_FORMAT = "{0}\r\n";
			private const string HTML_ERROR_FORMAT = "{0}<br>";
			private const string MESSAGE_FORMAT = "{0}\r\n";
			private const string HTML_MESSAGE_FORMAT = "{0}<br>";
			/// <summary>
			/// Example: case 3, named A.B, passing gives "3)A.B..........OK".
			/// </summary>
			private const string END_TEST_CASE_FORMAT = "{0}){1}..........{2}\r\n";
			private const string HTML_END_TEST_CASE_FORMAT = "<td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>";
			private const string HTML_BEGIN_TEST_CASE_FORMAT = "<tr>";
			private const string OK_RESULT_TEXT = "OK";
			private const string HTML_OK_RESULT_TEXT = "Ok";
			private const string FAIL_RESULT_TEXT = "FAILED";
			private const string HTML_FAIL_RESULT_TEXT = "<font color=\"red\"><b>FAILED</b></font>";
			private const string DUPLICATE_EXCEPTION_TEXT = "!";
			private const string HTML_DUPLICATE_EXCEPTION_TEXT = "!";
			private const string SUMMARY_FORMAT = "\r\n{0} passed, {1} failed";
			private const string HTML_SUMMARY_FORMAT = "</table><br>{0} passed, {1} failed";
			private const string HTML_PREFIX_FORMAT =
				"  Success: {0}<br>\r\n" +
				"  Build Number: {1}<br>\r\n" +
				"<table class=\"details\" border=\"0\" cellpadding=\"3\" cellspacing=\"2\" width=\"100%%\">\r\n" +
				"  <tr>\r\n" +
				"    <th>#</th>\r\n" +
				"    <th>Class name</th>\r\n" +
				"    <th>Status</th>\r\n" +
				"    <th>Log</th>\r\n" +
				"  </tr>\r\n";
			
			private StringBuilder myStringBuilder = new StringBuilder(128);
			/// <summary>
			/// A stack of HTML buffers. The bottom buffer holds the table rows, and a fresh buffer
			/// is pushed for each running case to gather its log lines, which end up in that row's
			/// Log cell.
			/// </summary>
			private Stack myHtmlBuilders = new Stack();
			private int myErrorCount = 0;
			/// <summary>
			/// The error count at the start of the current case. The case passes when the count has
			/// not moved by its end.
			/// </summary>
			private int myErrorsBeforeTestCaseStarts = 0;
			private int myStartedTestCasesCount = 0;
			private int myPassedTestCasesCount = 0;
			private string myCurrentTestCase = null;
			/// <summary>
			/// Full text of each exception seen so far; a repeat is logged only as a marker.
			/// </summary>
			private HashSet myExceptions = new HashSet();

			public MyLogEventListener()
			{
				myHtmlBuilders.Push(new StringBuilder(128));
			}
			
			private StringBuilder HtmlBuilder
			{
				get
				{
					return (StringBuilder)myHtmlBuilders.Peek();
				}
			}
			
			/// <summary>
			/// Opens a row in the current buffer and then pushes the case's own buffer. It must be
			/// paired with OnTestCaseEnd, which pops that buffer.
			/// </summary>
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void OnTestCaseBegin(string name)
			{
				myCurrentTestCase = name;
				myErrorsBeforeTestCaseStarts = myErrorCount;
				myStartedTestCasesCount++;
				HtmlBuilder.AppendFormat(HTML_BEGIN_TEST_CASE_FORMAT);

				myHtmlBuilders.Push(new StringBuilder());
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void OnTestCaseEnd()
			{
				string resultText;
				string htmlResultText;
				
				// Example: 2 errors at the start and 2 at the end is a pass; 2 then 3 is a
				// failure, and that failure also makes Success false for the whole run.
				if(myErrorsBeforeTestCaseStarts == myErrorCount)
				{
					myPassedTestCasesCount++;
					resultText = OK_RESULT_TEXT;
					htmlResultText = HTML_OK_RESULT_TEXT;
				}
				else
				{
					resultText = FAIL_RESULT_TEXT;
					htmlResultText = HTML_FAIL_RESULT_TEXT;
				}

				myStringBuilder.AppendFormat(END_TEST_CASE_FORMAT, myStartedTestCasesCount, myCurrentTestCase, resultText);

				// Popping first makes HtmlBuilder below refer to the outer table buffer again, so
				// the row lands there with the case's log inside it.
				string htmlBuilderText = ((StringBuilder)myHtmlBuilders.Pop()).ToString();
				HtmlBuilder.AppendFormat(HTML_END_TEST_CASE_FORMAT, myStartedTestCasesCount, myCurrentTestCase, htmlResultText, htmlBuilderText);
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void OnException(Exception e)
			{
				// The count goes up even for a repeat, so a repeated exception still fails its
				// case.
				myErrorCount++;
				string exceptionMessage = e.ToString();
				if(!myExceptions.Contains(exceptionMessage))
				{
					myExceptions.Add(exceptionMessage);
					
					myStringBuilder.AppendFormat(EXCEPTION_FORMAT, e);
					HtmlBuilder.AppendFormat(HTML_EXCEPTION_FORMAT, e);
				}
				else
				{
					myStringBuilder.AppendFormat(EXCEPTION_FORMAT, DUPLICATE_EXCEPTION_TEXT);
					HtmlBuilder.AppendFormat(HTML_EXCEPTION_FORMAT, HTML_DUPLICATE_EXCEPTION_TEXT);
				}
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void OnError(string error)
			{
				myErrorCount++;
				myStringBuilder.AppendFormat(ERROR_FORMAT, error);
				HtmlBuilder.AppendFormat(HTML_ERROR_FORMAT, error);
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void OnMessage(string message)
			{
				myStringBuilder.AppendFormat(MESSAGE_FORMAT, message);
				HtmlBuilder.AppendFormat(HTML_MESSAGE_FORMAT, message);
			}

			public string GetLogText()
			{
				string result = myStringBuilder.ToString();
				// The failed count is started minus passed; for example, 7 started and 5 passed
				// gives "5 passed, 2 failed".
				result += string.Format(SUMMARY_FORMAT, myPassedTestCasesCount, myStartedTestCasesCount - myPassedTestCasesCount);
				return result;
			}
			
			public string GetHtmlText()
			{
				// The overall status reflects any error at all, including errors logged outside a
				// test case.
				string result = string.Format(HTML_PREFIX_FORMAT, Success ? HTML_OK_RESULT_TEXT : HTML_FAIL_RESULT_TEXT, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
				result += HtmlBuilder.ToString();
				result += string.Format(HTML_SUMMARY_FORMAT, myPassedTestCasesCount, myStartedTestCasesCount - myPassedTestCasesCount);
				return result;
			}

			public bool Success
			{
				get
				{
					return myErrorCount == 0;
				}
			}
		}
		
		/// <summary>
		/// Watchdog for the whole run: a one-shot timer fires OnTimeout unless NotifyCompletion
		/// disposes of it first.
		/// </summary>
		private class CompletionNotifier
		{
			private MyLogEventListener myLogEventListener;
			private XmlElement myConfigElement;
			private int myTimeout;
			private System.Threading.Timer myTimer;

			public CompletionNotifier(MyLogEventListener listener, XmlElement configElement)
			{
				myLogEventListener = listener;
				myConfigElement = configElement;
				XmlElement timeoutElement = (XmlElement)configElement.SelectSingleNode(TIMEOUT_TAG);
				
				if(timeoutElement != null)
				{
					// Converts seconds to milliseconds, so 300 becomes 300000. A non-numeric value
					// makes Int32.Parse throw here, before any test runs.
					myTimeout = Int32.Parse(timeoutElement.InnerText) * 1000;
				}
				else
				{
					myTimeout = DEFAULT_TIMEOUT;
				}
				// A period of Infinite makes the timer fire once only.
				myTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimeout), null, myTimeout, System.Threading.Timeout.Infinite);
			}
			
			private void SendMail()
			{
				XmlElement mailCfg = (XmlElement)myConfigElement.SelectSingleNode("EMailConfig");
				if (mailCfg != null)
				{
                    // The text log is written to the console only when mail is configured.
                    Console.WriteLine(myLogEventListener.GetLogText());

                    string htmlHeader = @"<html>
  <head>
    <META http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">
    <style type=""text/css"">
       body {font: normal 8pt verdana,arial,helvetica; color: #000000;}
       table.details tr th {font-size: 10pt; font-weight: bold; background:#a6caf0;}
       table.details tr {font-size: 8pt; text-align: left; background: #eeeee0;}
       .toogoodbkg {background: #b6e0b6}
       .failedbkg {background: #e8c8c8}
       .failedtxt {font-size: 10pt; font-weight: bold; color:#ff0000; background: #e8c8c8;}
       h1 {margin: 0px 0px 5px; font: 14pt verdana,arial,helvetica;}
       h2 {margin: 0px 0px 5px; font: 12pt verdana,arial,helvetica;}
    </style>
  </head>
<body>
  <h1>Integration Test Results</h1>
";
					string mailBody = htmlHeader + myLogEventListener.GetHtmlText() + "</body></html>";
					MailUtil.SendEMail(mailCfg, mailBody, MailFormat.Html, myLogEventListener.Success);
				}
			}
			
			public void NotifyCompletion()
			{
				myTimer.Dispose();
				SendMail();
			}
			
			/// <summary>
			/// Runs on a timer thread while a test is still going. It records the timeout as an
			/// error and closes the open case so its row is written. It then mails the report and
			/// ends the process instead of returning to the running test.
			/// </summary>
			public void OnTimeout(object unused)
			{
				myLogEventListener.OnError("Timeout " + myTimeout / 1000 + " secs has expired");
				myLogEventListener.OnTestCaseEnd();
				SendMail();
				Process.GetCurrentProcess().Kill();
			}
		}
		
		public override string Description
		{
			get
			{
				return "Run integration tests";
			}
		}
		
		/// <summary>
		/// Offered only when the shell is in automation mode.
		/// </summary>
		public override bool IsAvailable(IDataContext context)
		{
			return JetBrains.MelbeTra.Shell.Shell.Instance.IsInAutomationMode;
		}
		
		/// <summary>
		/// A fixture must derive from BaseIntegrationTest and have a constructor that takes the
		/// test data path string. One instance serves all of its public methods that carry the
		/// test-case attribute. Invoke wraps a case's exception in TargetInvocationException, and
		/// that wrapper is what gets logged before the next case runs.
		/// </summary>
		private void CreateAndRunTest(MyLogEventListener logEventListener, Type testType, string testPath)
		{
			if(!testType.IsSubclassOf(typeof(BaseIntegrationTest)))
			{
				Logger.LogError("Integration test type " + testType.FullName + " is not a subtype of base integration test class");
				return;
			}
			try
			{
				BaseIntegrationTest test = (BaseIntegrationTest)Activator.CreateInstance(testType, new object[]{ testPath });
				foreach(System.Reflection.MethodInfo m in testType.GetMethods())
				{
					object[] tests = m.GetCustomAttributes(typeof(IntegrationTestCaseAttribute), false);
					if(tests.Length != 0)
					{
						logEventListener.OnTestCaseBegin(m.DeclaringType.FullName + "." + m.Name);
                        
						try
						{
							m.Invoke(test, new object[]{});
						}
						catch(Exception e)
						{
							Logger.LogException(e);
						}
						logEventListener.OnTestCaseEnd();
					}
				}
				
				// Disposal happens only after every case has run. If anything outside the per-case
				// catch throws, the outer catch logs it and Dispose is skipped.
				IDisposable d = test as IDisposable;
				if (d != null) {
					d.Dispose();
				}
			}
			catch(Exception e)
			{
				Logger.LogException(e);
			}
		}

		/// <summary>
		/// Requires "configXmlFile" in the context and a TestDataRoot child in it; if either is
		/// missing, it throws before any listener, timer or test starts.
		/// </summary>
		public override void Execute(IDataContext invocationContext)
		{
			XmlElement configXmlFile = (XmlElement) invocationContext.GetData("configXmlFile");
			if(configXmlFile == null)
			{
				throw new ArgumentException("Missed configuration element");
			}
			XmlElement testDataRoot = (XmlElement)configXmlFile.SelectSingleNode(TEST_DATA_ROOT_TAG);
			if(testDataRoot == null)
			{
				throw new ArgumentException("Missed test data root");
			}
			MyLogEventListener logEventListener = new MyLogEventListener();
            // Registered before any test runs and removed only after all fixtures finish, so
            // errors from every case reach the listener.
            Logger.AppendListener(logEventListener);
			CompletionNotifier notifier = new CompletionNotifier(logEventListener, configXmlFile);

			// The data root is resolved against the folder of the XML document it came from; for
			// example, a config in folder X with root text "data" gives X\data.
			Uri u = new Uri(testDataRoot.BaseURI);
			string testDataPath = Path.Combine(Path.GetDirectoryName(u.LocalPath), testDataRoot.InnerText);

			// With no Tests element, every fixture type in this assembly runs, and exceptions
			// thrown while checking a type are ignored. Otherwise, only the listed Class names
			// run, each looked up as a full type name.
			XmlElement tests = (XmlElement)configXmlFile.SelectSingleNode(TESTS_TAG);
			if(tests == null)
			{
				foreach(Type type in System.Reflection.Assembly.GetExecutingAssembly().GetTypes())
				{
					try
					{
						object[] test = type.GetCustomAttributes(typeof(IntegrationTestFixtureAttribute), false);
						if (test.Length!=0)
						{
							CreateAndRunTest(logEventListener, type, testDataPath);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else
			{
				foreach(XmlElement test in tests.SelectNodes(TESTS_TEST_TAG))
				{
					XmlElement testClass = (XmlElement)test.SelectSingleNode(TESTS_TEST_CLASS_TAG);
					if(testClass != null)
					{
						string typeName = testClass.InnerText;
						// Assembly.GetType returns null for an unknown name, and that case is
						// logged as an error rather than thrown.
						Type type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
						if(type == null)
						{
							Logger.LogError("Could not find integration test type:" + typeName);
						}
						else
						{
							CreateAndRunTest(logEventListener, type, testDataPath);
						}
					}
				}
			}
            Logger.RemoveListener(logEventListener);
			// Stops the watchdog and sends the report; this is reached only if nothing above
			// throws.
			notifier.NotifyCompletion();
		}
	}
	#endregion
}
