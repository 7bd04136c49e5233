/*
 * Provides the base class for license server responses, along with static helpers that build one
 * from a server reply. CreateResponse parses the XML and looks up a class named after the root
 * element in this class's namespace, creating it from the executing assembly. It then fills each
 * public field from the child element named like the field, with its first letter lowercased,
 * converting the text through ConvertValue. Any failure, as well as Error and NetworkError, gives
 * an instance of the caller's type with only Salt, Message and ResponseCode set by reflection.
 * Every response type therefore needs those three fields and a public parameterless constructor.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting;
using System.Xml;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class AbstractResponse
	{
		public AbstractResponse()
		{
		}

		public AbstractResponse(ResponseCode responseCode, string message, long salt)
		{
			ResponseCode = responseCode;
			Salt = salt;
			Message = message;
		}

		public readonly ResponseCode ResponseCode;
		public readonly long Salt;
		public readonly string Message;

		/// <summary>
		/// Splits on tabs, then splits each entry at its first '='. For example, "a=1\tb=x=y" maps
		/// a to "1" and b to "x=y". Entries without '=' are skipped, null input gives an empty
		/// table, and a repeated key makes Hashtable.Add throw, which propagates to the caller.
		/// </summary>
		public static Hashtable ParseTicketProperties(string ticketProperties)
		{
			Hashtable ticketProperties2 = new Hashtable();
			if (ticketProperties == null)
			{
				return ticketProperties2;
			}
			foreach (string keyValPair in ticketProperties.Split('\t'))
			{
				int pos = keyValPair.IndexOf('=');
				if (pos >= 0)
				{
					string key = keyValPair.Substring(0, pos);
					string val = keyValPair.Substring(pos + 1);
					ticketProperties2.Add(key, val);
				}
			}
			return ticketProperties2;
		}

		public static object CreateResponse(string xml, Type t)
		{
			object instance = null;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				XmlElement docElement = doc.DocumentElement;

				// Hack! We do not receive fully qualified class name from the server.
				// In order to convert the response into response class, we check the class name of this class (or any member class for that matter ;) ),
				// take its namespace, and apply the namespace to the name from the response
				string responseClassFullName = typeof (AbstractResponse).FullName.Substring(0, typeof (AbstractResponse).FullName.LastIndexOf('.') + 1) + docElement.Name;

				ObjectHandle objectHandle = Activator.CreateInstance(Assembly.GetExecutingAssembly().FullName, responseClassFullName);
				if (objectHandle == null)
				{
					return Error("Failed to load class " + responseClassFullName, -1, t);
				}
				instance = objectHandle.Unwrap();

				// Populate public fields in the instance with values from response
				foreach (FieldInfo fieldInfo in instance.GetType().GetFields())
				{
					XmlNode node = docElement.SelectSingleNode(ConvertFieldName(fieldInfo.Name));
					if (node == null)
						continue;
					string value = node.InnerText;
					// A field type that ConvertValue does not handle throws here, and the catch
					// below turns that into an error result.
					fieldInfo.SetValue(instance, ConvertValue(fieldInfo.FieldType, value));
				}
			}
			catch (Exception ex)
			{
				// Exceptions become an error object of the requested type t, not of the class
				// named in the XML, with salt -1.
				instance = Error(ex.Message, -1, t);
			}
			return instance;
		}

		private static object ConvertValue(Type type, string value)
		{
			if (type.Equals(typeof (int)))
				return int.Parse(value);
			if (type.Equals(typeof (long)))
				return long.Parse(value);
			if (type.Equals(typeof (string)))
				return value;
			if (type.Equals(typeof (ResponseCode)))
				return Enum.Parse(typeof (ResponseCode), value);
			throw new Exception("Unexpected type: " + type);
		}

		public static string ConvertFieldName(string fieldName)
		{
			// TicketId becomes ticketId; an empty name would throw on the index.
			return (char.ToLower(fieldName[0]) + fieldName.Substring(1));
		}

		public static object Error(string message, long salt, Type t)
		{
			return CreateError(message, salt, t, ResponseCode.ERROR);
		}

		public static object NetworkError(string message, long salt, Type t)
		{
			return CreateError(message, salt, t, ResponseCode.NETWORK_ERROR);
		}

		private static object CreateError(string message, long salt, Type t, ResponseCode code)
		{
			object instance = Activator.CreateInstance(t);
			instance.GetType().GetField("Salt").SetValue(instance, salt);
			instance.GetType().GetField("Message").SetValue(instance, message);
			instance.GetType().GetField("ResponseCode").SetValue(instance, code);
			return instance;
		}
	}
}
