/*
 * Builds an XML description of a loaded assembly's metadata, driven by NUnit tests that load
 * framework assemblies and serialize them. SerializeAssembly writes the assembly's identity
 * attributes and then hands each type to SerializeType, which filters by kind and passes accepted
 * types to SerializeClassType. That method emits attributes, generic parameters, interfaces,
 * fields, methods, properties, events and nested type names. It calls SerializeField and
 * SerializeMethod, and both of those describe signature types through SerializeValueType. Every
 * node is created from the one XmlDocument given to the constructor, and the three comparer
 * classes fix the order of interfaces, fields and methods inside each class element.
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Metadata.Access;
using System.Xml;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Metadata.Reader.Tests {
	public class AssemblySerializer {
		/// <summary>
		/// The document that creates every node built here; SerializeAssembly also appends its
		/// result to it as the root.
		/// </summary>
		XmlDocument myDocument;

		public AssemblySerializer(XmlDocument document) {
			myDocument = document;
		}

		/// <summary>
		/// Returns the assembly element after attaching it to the document as its root; an
		/// XmlDocument holds only one document element, so a second call on the same document fails
		/// at that append.
		/// </summary>
		public XmlElement SerializeAssembly(IMetadataAssembly assembly) {
			XmlElement element = myDocument.CreateElement("assembly");

			XmlAttribute fullName = myDocument.CreateAttribute("fullName");
			XmlAttribute location = myDocument.CreateAttribute("location");
			XmlAttribute token = myDocument.CreateAttribute("token");

			// Serialize the assembly name as name + version + public key token

			byte[] publicKeyToken = assembly.AssemblyName.GetPublicKeyToken();
			// Hex-encodes the token two digits per byte: "{0:x}" gives lowercase hex without
			// padding, so byte 0x0A formats as "a" and is padded to "0a"; bytes {0x0A, 0xFF} give
			// "0aff".
			string publicKey = "";
			for (int i = 0; i < publicKeyToken.Length; i++) {
				string nextKey = String.Format("{0:x}", publicKeyToken[i]);
				if (nextKey.Length == 1) {
					nextKey = "0" + nextKey;
				}
				publicKey += nextKey;
			}

		    string formatStr = "{0}, Version={1}, PublicKeyToken={2}";
		    string final = String.Format(
				formatStr,
		        assembly.AssemblyName.Name,
		        assembly.AssemblyName.Version,
		        publicKey);

			fullName.Value = final;
			location.Value = assembly.Location;
			token.Value = assembly.Token.ToString();

			element.Attributes.Append(fullName);
			element.Attributes.Append(location);
			element.Attributes.Append(token);

			// All accepted types go under one "types" element in the order GetTypes returns them;
			// only the members inside each class are sorted.
			XmlElement typesElement = myDocument.CreateElement("types");
			foreach (IMetadataTypeInfo nextType in assembly.GetTypes()) {
				// This one type is skipped by its exact full name before any serialization is
				// attempted.
				if (nextType.FullyQualifiedName == "System.Runtime.Remoting.Proxies.__TransparentProxy") {
					continue;
				}
				XmlElement nextTypeElement = SerializeType(nextType);
				// SerializeType returns null for kinds it does not handle, so such types leave no
				// element.
				if (nextTypeElement != null) {
					typesElement.AppendChild(nextTypeElement);
				}
			}
			// The types element is appended even when it ends up empty.
			element.AppendChild(typesElement);

			myDocument.AppendChild(element);
			
			return element;
		}

		/// <summary>
		/// Accepts classes, interfaces and types whose direct base is System.ValueType; any other
		/// kind yields null, which SerializeAssembly drops. Base is tested for null first because
		/// it can be null, as SerializeClassType also allows.
		/// </summary>
		public XmlElement SerializeType(IMetadataTypeInfo type) {

			if (type.IsClass || type.IsInterface ||
				(type.Base != null && type.Base.Type.FullyQualifiedName == "System.ValueType")) {
				return SerializeClassType(type);
			} else {
				// Ignore other kinds for the time being
				return null;
			}

		}

		/// <summary>
		/// Describes a type as it appears in a signature (field type, return type, parameter,
		/// element type) rather than its definition. Class types become a bare name reference,
		/// while arrays, pointers and by-ref types wrap a recursive description of their inner
		/// type, so an array of pointers to a struct becomes array &gt; pointer &gt; class. Returns
		/// null for any other kind.
		/// </summary>
		public XmlElement SerializeValueType(IMetadataType type) {

			// Only class types carry a type definition to inspect; for other kinds subType stays
			// null and control falls through to the structural cases below.
			IMetadataTypeInfo subType = type as IMetadataClassType != null ?
				((IMetadataClassType) type).Type :
				null;

			// Because && binds tighter than ||, this reads IsClass || IsInterface || (Base != null
			// && base is System.ValueType or System.Enum); unlike SerializeType, a System.Enum
			// base is accepted here. A class type failing all of these returns null further down.
			if (subType != null && (
				subType.IsClass || subType.IsInterface || subType.Base != null &&
				(subType.Base.Type.FullyQualifiedName == "System.ValueType" ||
				 subType.Base.Type.FullyQualifiedName == "System.Enum"))) {

				// Only the presentable name is written, not the definition, so a reference never
				// recurses into the referenced type's members.
				XmlElement element = myDocument.CreateElement("class");
				XmlAttribute name = myDocument.CreateAttribute("name");
				name.Value = type.PresentableName;
				element.Attributes.Append(name);
				return element;
			}

			if (type is IMetadataArrayType) {
				return SerializeArrayType((IMetadataArrayType) type);
			} else if (type is IMetadataPointerType) {
				return SerializePointerType((IMetadataPointerType) type);
			} else if (type is IMetadataReferenceType) {
				return SerializeByRefType((IMetadataReferenceType) type);
			} else if (type is IMetadataGenericArgumentReferenceType) {
				return SerializeGenericArgumentReferenceType((IMetadataGenericArgumentReferenceType) type);
			} else {
				// Ignore other kinds for the time being
				return null;
			}

		}

		XmlElement SerializeArrayType(IMetadataArrayType type) {
			XmlElement element = myDocument.CreateElement("array");
			element.AppendChild(SerializeValueType(type.ElementType));
			return element;
		}

		XmlElement SerializePointerType(IMetadataPointerType type) {
			XmlElement element = myDocument.CreateElement("pointer");
			element.AppendChild(SerializeValueType(type.Type));
			return element;
		}

		XmlElement SerializeByRefType(IMetadataReferenceType type) {
			XmlElement element = myDocument.CreateElement("byref");
			element.AppendChild(SerializeValueType(type.Type));
			return element;
		}

		/// <summary>
		/// A generic parameter reference records only the parameter's name, with no owner or
		/// position.
		/// </summary>
		XmlElement SerializeGenericArgumentReferenceType(IMetadataGenericArgumentReferenceType type) {
			XmlElement element = myDocument.CreateElement("genericparam");
			XmlAttribute name = myDocument.CreateAttribute("name");
			name.Value = type.Argument.Name;
			element.Attributes.Append(name);
			return element;
		}

		/// <summary>
		/// Builds the full definition of one class, interface or value type. Child elements appear
		/// in a fixed order: genericArguments, interfaces, fields, methods, properties, events,
		/// types, and each group is emitted only when it is non-empty.
		/// </summary>
		XmlElement SerializeClassType(IMetadataTypeInfo type) {
			XmlElement element = myDocument.CreateElement("class");
			XmlAttribute name = myDocument.CreateAttribute("fullName");
			XmlAttribute kind = myDocument.CreateAttribute("kind");
			XmlAttribute _base = myDocument.CreateAttribute("base");
			XmlAttribute declaringType = myDocument.CreateAttribute("declaringType");
			XmlAttribute token = myDocument.CreateAttribute("token");
			XmlAttribute isPublic = myDocument.CreateAttribute("isPublic");
			XmlAttribute isNotPublic = myDocument.CreateAttribute("isNotPublic");
			XmlAttribute isNestedPublic = myDocument.CreateAttribute("isNestedPublic");
			XmlAttribute isNestedPrivate = myDocument.CreateAttribute("isNestedPrivate");
			XmlAttribute isNestedFamily = myDocument.CreateAttribute("isNestedFamily");
			XmlAttribute isNestedAssembly = myDocument.CreateAttribute("isNestedAssembly");
			XmlAttribute isNestedFamilyAndAssembly = myDocument.CreateAttribute("isNestedFamilyAndAssembly");
			XmlAttribute isNestedFamilyOrAssembly = myDocument.CreateAttribute("isNestedFamilyOrAssembly");
			XmlAttribute isSpecialName = myDocument.CreateAttribute("isSpecialName");

			name.Value = type.FullyQualifiedName;
			// Interface is tested first, then a direct System.ValueType base; everything else,
			// including a type whose base is System.Enum, is labelled "class".
			if (type.IsInterface) {
				kind.Value = "interface";
			} else if (type.Base != null && type.Base.Type.FullyQualifiedName == "System.ValueType") {
				kind.Value = "valueType";
			} else {
				kind.Value = "class";
			}
			// "none" marks a missing base or declaring type; the base is written with its
			// presentable name while the declaring type uses its fully qualified name.
			_base.Value = (type.Base == null) ? "none" : type.Base.PresentableName;
			declaringType.Value = (type.DeclaringType == null) ? "none" : type.DeclaringType.FullyQualifiedName;
			// bool.ToString writes each flag as "True" or "False".
			isPublic.Value = type.IsPublic.ToString();
			isNotPublic.Value = type.IsNotPublic.ToString();
			isNestedPublic.Value = type.IsNestedPublic.ToString();
			isNestedPrivate.Value = type.IsNestedPrivate.ToString();
			isNestedFamily.Value = type.IsNestedFamily.ToString();
			isNestedAssembly.Value = type.IsNestedAssembly.ToString();
			isNestedFamilyAndAssembly.Value = type.IsNestedFamilyAndAssembly.ToString();
			isNestedFamilyOrAssembly.Value = type.IsNestedFamilyOrAssembly.ToString();
			token.Value = type.Token.ToString();
			isSpecialName.Value = type.IsSpecialName.ToString();

			element.Attributes.Append(name);
			element.Attributes.Append(kind);
			element.Attributes.Append(_base);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(token);
			element.Attributes.Append(isPublic);
			element.Attributes.Append(isNotPublic);
			element.Attributes.Append(isNestedPublic);
			element.Attributes.Append(isNestedPrivate);
			element.Attributes.Append(isNestedFamily);
			element.Attributes.Append(isNestedAssembly);
			element.Attributes.Append(isNestedFamilyAndAssembly);
			element.Attributes.Append(isNestedFamilyOrAssembly);
			element.Attributes.Append(isSpecialName);

			// The generic parameter list is written only for types that declare parameters.
			if (type.GenericParameters.Length > 0) {
				// Serialize the parameters themselves
				XmlElement genericArgumentsElement = myDocument.CreateElement("genericArguments");
				// Each parameter gets its own element carrying its name and the ToString of its
				// Attributes, with any constraints nested inside that same element.
				foreach (IMetadataGenericArgument argument in type.GenericParameters) {
					XmlElement argumentElement = myDocument.CreateElement("genericArgument");
					XmlAttribute argumentName = myDocument.CreateAttribute("name");
					XmlAttribute attributes = myDocument.CreateAttribute("attributes");
					argumentName.Value = argument.Name;
					attributes.Value = argument.Attributes.ToString();
					argumentElement.Attributes.Append(argumentName);
					argumentElement.Attributes.Append(attributes);
					
					genericArgumentsElement.AppendChild(argumentElement);
					
					// Serialize the constraints also, if there are any
					if (argument.TypeConstraints.Length > 0) {
						XmlElement constraints = myDocument.CreateElement("constraints");
						foreach (IMetadataType argumentTypeAsType in argument.TypeConstraints) {
							// A constraint that is not a class type has no name to write and is
							// recorded as "no-type-found".
							IMetadataClassType argumentType = argumentTypeAsType as IMetadataClassType;
							XmlElement constraint = myDocument.CreateElement("constraint");
							XmlAttribute constraintName = myDocument.CreateAttribute("name");
							constraintName.Value = argumentType == null ? "no-type-found" : argumentType.PresentableName;
							constraint.Attributes.Append(constraintName);
							constraints.AppendChild(constraint);
						}
						argumentElement.AppendChild(constraints);
					}
				}
				element.AppendChild(genericArgumentsElement);
			}

			// Sort implemented interfaces by FQN
			ArrayList implementedInterfaces = new ArrayList();
			// Walks from the type up its base chain, gathering the interfaces listed at each
			// level, so inherited interfaces appear too; Contains skips an entry already gathered,
			// as judged by its Equals.
			for (IMetadataTypeInfo nextType = type; nextType != null; nextType = nextType.Base.Type) {
				foreach (IMetadataClassType nextInterface in nextType.Interfaces) {
					if (!implementedInterfaces.Contains(nextInterface)) {
						implementedInterfaces.Add(nextInterface);
					}
				}
				// Breaking here when Base is null stops before the loop step would read Base.Type
				// from a null Base.
				if (nextType.Base == null) break;
			}
			
			// The order comes from the underlying types' fully qualified names via
			// ClassTypeSorter, while each entry is written with its presentable name.
			implementedInterfaces.Sort(new ClassTypeSorter());
			
			if (implementedInterfaces.Count > 0) {
				XmlElement interfacesElement = myDocument.CreateElement("interfaces");
				foreach (IMetadataClassType nextInterface in implementedInterfaces) {
					XmlElement nextInterfaceElement = myDocument.CreateElement("interface");
					XmlAttribute nextInterfaceName = myDocument.CreateAttribute("name");
					nextInterfaceName.Value = nextInterface.PresentableName;
					nextInterfaceElement.Attributes.Append(nextInterfaceName);
					interfacesElement.AppendChild(nextInterfaceElement);
				}
				element.AppendChild(interfacesElement);
			}

			// Fields are copied into an ArrayList so FieldSorter can order them by name;
			// ArrayList.Sort is not stable, so fields with equal names have no fixed relative
			// order.
			ArrayList fields = new ArrayList(type.GetFields());
			fields.Sort(new FieldSorter());
			if (fields.Count > 0) {
				XmlElement fieldsElement = myDocument.CreateElement("fields");
				foreach (IMetadataField field in fields) {
					XmlElement fieldElement = SerializeField(field);
					fieldsElement.AppendChild(fieldElement);
				}
				element.AppendChild(fieldsElement);
			}

			// Methods are ordered by name and then by token via MethodSorter, so overloads of one
			// name appear in token order.
			if (type.GetMethods().Length > 0) {
				XmlElement methods = myDocument.CreateElement("methods");
				ArrayList sortedMethods = new ArrayList(type.GetMethods());
				sortedMethods.Sort(new MethodSorter());
				foreach (IMetadataMethod method in sortedMethods) {
					XmlElement methodElement = SerializeMethod(method);
					methods.AppendChild(methodElement);
				}
				element.AppendChild(methods);
			}

			// Properties and events keep the order the metadata returns, with no sorting.
			if (type.GetProperties().Length > 0) {
				XmlElement properties = myDocument.CreateElement("properties");
				foreach (IMetadataProperty property in type.GetProperties()) {
					XmlElement propertyElement = myDocument.CreateElement("property");
					XmlAttribute propertyName = myDocument.CreateAttribute("name");
					propertyName.Value = property.Name;
					propertyElement.Attributes.Append(propertyName);

					// Every accessor of the property is written as a full method element under
					// "accessors".
					if (property.Accessors.Length > 0) {
						XmlElement accessors = myDocument.CreateElement("accessors");
						foreach (IMetadataMethod accessor in property.Accessors) {
							accessors.AppendChild(SerializeMethod(accessor));
						}
						propertyElement.AppendChild(accessors);
					}

					properties.AppendChild(propertyElement);
				}
				element.AppendChild(properties);
			}

			if (type.GetEvents().Length > 0) {
				XmlElement events = myDocument.CreateElement("events");
				foreach (IMetadataEvent _event in type.GetEvents()) {
					XmlElement eventElement = myDocument.CreateElement("event");
					XmlAttribute eventName = myDocument.CreateAttribute("name");
					eventName.Value = _event.Name;
					eventElement.Attributes.Append(eventName);

					// Only the raise method of an event is written; no other event accessor
					// appears in the output.
					if (_event.Raiser != null) {
						XmlElement raise = myDocument.CreateElement("raise");
						raise.AppendChild(SerializeMethod(_event.Raiser));
						eventElement.AppendChild(raise);
					}

					events.AppendChild(eventElement);
				}
				element.AppendChild(events);
			}


			// Nested types are listed by name only; their definitions are not produced inside this
			// element.
			if (type.GetNestedTypes().Length > 0) {
				XmlElement types = myDocument.CreateElement("types");
				foreach (IMetadataTypeInfo nextType in type.GetNestedTypes()) {
					XmlElement typeElement = myDocument.CreateElement("type");
					XmlAttribute typeName = myDocument.CreateAttribute("name");
					typeName.Value = nextType.FullyQualifiedName;
					typeElement.Attributes.Append(typeName);
					types.AppendChild(typeElement);
				}
				element.AppendChild(types);
			}

			return element;
		}

		/// <summary>
		/// Produces one field element: a "type" child holding the SerializeValueType description,
		/// plus name, declaring type and access flags as attributes.
		/// </summary>
		XmlElement SerializeField(IMetadataField field) {
			XmlElement element = myDocument.CreateElement("field");
			XmlAttribute name = myDocument.CreateAttribute("name");
			XmlAttribute declaringType = myDocument.CreateAttribute("declaringType");
			XmlAttribute token = myDocument.CreateAttribute("token");
			XmlAttribute isAssembly = myDocument.CreateAttribute("isAssembly");
			XmlAttribute isPrivate = myDocument.CreateAttribute("isPrivate");
			XmlAttribute isPublic = myDocument.CreateAttribute("isPublic");
			XmlAttribute isFamily = myDocument.CreateAttribute("isFamily");
			XmlAttribute isFamilyAndAssembly = myDocument.CreateAttribute("isFamilyAndAssembly");
			XmlAttribute isFamilyOrAssembly = myDocument.CreateAttribute("isFamilyOrAssembly");
			XmlAttribute isSpecialName = myDocument.CreateAttribute("isSpecialName");
			XmlAttribute isStatic = myDocument.CreateAttribute("isStatic");
			XmlAttribute isInitOnly = myDocument.CreateAttribute("isInitOnly");
			XmlAttribute isLiteral = myDocument.CreateAttribute("isLiteral");

			XmlElement typeElement = myDocument.CreateElement("type");
			typeElement.AppendChild(SerializeValueType(field.Type));
			element.AppendChild(typeElement);
			
			name.Value = field.Name;
			// DeclaringType is dereferenced without a null check, so each field must have a
			// declaring type.
			declaringType.Value = field.DeclaringType.FullyQualifiedName;
			isAssembly.Value = field.IsAssembly.ToString();
			isPrivate.Value = field.IsPrivate.ToString();
			isPublic.Value = field.IsPublic.ToString();
			isFamily.Value = field.IsFamily.ToString();
			isFamilyAndAssembly.Value = field.IsFamilyAndAssembly.ToString();
			isFamilyOrAssembly.Value = field.IsFamilyOrAssembly.ToString();
			isSpecialName.Value = field.IsSpecialName.ToString();
			isStatic.Value = field.IsStatic.ToString();
			isInitOnly.Value = field.IsInitOnly.ToString();
			isLiteral.Value = field.IsLiteral.ToString();
			token.Value = field.Token.ToString();

			element.Attributes.Append(name);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(isAssembly);
			element.Attributes.Append(isPrivate);
			element.Attributes.Append(isPublic);
			element.Attributes.Append(isFamily);
			element.Attributes.Append(isFamilyAndAssembly);
			element.Attributes.Append(isFamilyOrAssembly);
			element.Attributes.Append(isSpecialName);
			element.Attributes.Append(isStatic);
			element.Attributes.Append(isInitOnly);
			element.Attributes.Append(isLiteral);

			return element;
		}


		/// <summary>
		/// Produces one method element with the return type under "type", then name, declaring
		/// type, token and modifier flags as attributes, and a "parameters" child when the method
		/// takes any.
		/// </summary>
		XmlElement SerializeMethod(IMetadataMethod method) {
			XmlElement element = myDocument.CreateElement("method");
			XmlAttribute name = myDocument.CreateAttribute("name");
			XmlAttribute declaringType = myDocument.CreateAttribute("declaringType");
			XmlAttribute token = myDocument.CreateAttribute("token");
			XmlAttribute isAssembly = myDocument.CreateAttribute("isAssembly");
			XmlAttribute isPrivate = myDocument.CreateAttribute("isPrivate");
			XmlAttribute isPublic = myDocument.CreateAttribute("isPublic");
			XmlAttribute isFamily = myDocument.CreateAttribute("isFamily");
			XmlAttribute isFamilyAndAssembly = myDocument.CreateAttribute("isFamilyAndAssembly");
			XmlAttribute isFamilyOrAssembly = myDocument.CreateAttribute("isFamilyOrAssembly");
			XmlAttribute isSpecialName = myDocument.CreateAttribute("isSpecialName");
			XmlAttribute isStatic = myDocument.CreateAttribute("isStatic");
			XmlAttribute isAbstract = myDocument.CreateAttribute("isAbstract");
			XmlAttribute isVirtual = myDocument.CreateAttribute("isVirtual");
			XmlAttribute isFinal = myDocument.CreateAttribute("isFinal");
			XmlAttribute isHideBySig = myDocument.CreateAttribute("isHideBySig");
			XmlAttribute isNewSlot = myDocument.CreateAttribute("isNewSlot");

			XmlElement typeElement = myDocument.CreateElement("type");
			// The return type goes through SerializeValueType like any other signature type.
			typeElement.AppendChild(SerializeValueType(method.ReturnType));
			element.AppendChild(typeElement);

			name.Value = method.Name;
			declaringType.Value = method.DeclaringType.FullyQualifiedName;
			token.Value = method.Token.ToString();
			isAssembly.Value = method.IsAssembly.ToString();
			isPrivate.Value = method.IsPrivate.ToString();
			isPublic.Value = method.IsPublic.ToString();
			isFamily.Value = method.IsFamily.ToString();
			isFamilyAndAssembly.Value = method.IsFamilyAndAssembly.ToString();
			isFamilyOrAssembly.Value = method.IsFamilyOrAssembly.ToString();
			isSpecialName.Value = method.IsSpecialName.ToString();
			isStatic.Value = method.IsStatic.ToString();
			isAbstract.Value = method.IsAbstract.ToString();
			isVirtual.Value = method.IsVirtual.ToString();
			isFinal.Value = method.IsFinal.ToString();
			isHideBySig.Value = method.IsHideBySig.ToString();
			isNewSlot.Value = method.IsNewSlot.ToString();

			element.Attributes.Append(name);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(token);
			element.Attributes.Append(declaringType);
			element.Attributes.Append(isAssembly);
			element.Attributes.Append(isPrivate);
			element.Attributes.Append(isPublic);
			element.Attributes.Append(isFamily);
			element.Attributes.Append(isFamilyAndAssembly);
			element.Attributes.Append(isFamilyOrAssembly);
			element.Attributes.Append(isSpecialName);
			element.Attributes.Append(isStatic);
			element.Attributes.Append(isAbstract);
			element.Attributes.Append(isVirtual);
			element.Attributes.Append(isFinal);
			element.Attributes.Append(isHideBySig);

			if (method.Parameters.Length > 0) {
				XmlElement parametersElement = myDocument.CreateElement("parameters");
				// Parameters are written in the order of method.Parameters, each with its type
				// nested under its own "type" element.
				foreach (IMetadataParameter parameter in method.Parameters) {
					XmlElement parameterElement = myDocument.CreateElement("parameter");
					XmlAttribute parameterName = myDocument.CreateAttribute("name");
					XmlElement parameterType = myDocument.CreateElement("type");
					parameterType.AppendChild(SerializeValueType(parameter.Type));
					parameterElement.AppendChild(parameterType);
					parameterName.Value = parameter.Name;
					parameterElement.Attributes.Append(parameterName);
					parametersElement.AppendChild(parameterElement);
				}
				element.AppendChild(parametersElement);
			}

			return element;
		}
	}

	/// <summary>
	/// Orders methods first by name and then, for equal names, by token value, giving overloads a
	/// repeatable order.
	/// </summary>
	class MethodSorter : IComparer {

		#region IComparer Members

		public int Compare(object x, object y) {
			IMetadataMethod xMethod = (IMetadataMethod) x;
			IMetadataMethod yMethod = (IMetadataMethod) y;
			string xName = xMethod.Name;
			string yName = yMethod.Name;
			// The != test is ordinal while CompareTo is culture-sensitive, so names that differ
			// ordinally but compare equal culturally return 0 here instead of falling back to the
			// tokens.
			if (xName != yName) {
				return xMethod.Name.CompareTo(yMethod.Name);
			} else {
				return xMethod.Token.Value.CompareTo(yMethod.Token.Value);
			}
		}

		#endregion
	}

	/// <summary>
	/// Orders fields by name alone, using culture-sensitive string comparison; fields with equal
	/// names compare as equal.
	/// </summary>
	class FieldSorter: IComparer {

		#region IComparer Members

		public int Compare(object x, object y) {
			return ((IMetadataField) x).Name.CompareTo(((IMetadataField) y).Name);
		}

		#endregion
	}

	/// <summary>
	/// Orders class types by the fully qualified name of the type they refer to, so two entries for
	/// the same type compare as equal.
	/// </summary>
	class ClassTypeSorter : IComparer {
		#region IComparer Members

		public int Compare(object x, object y) {
			return ((IMetadataClassType) x).Type.FullyQualifiedName.CompareTo(
				((IMetadataClassType) y).Type.FullyQualifiedName);
		}

		#endregion
	}

	/// <summary>
	/// Each test loads one assembly from a fixed framework directory and serializes it into a new
	/// document; there are no assertions, so a test fails only if loading or serialization throws.
	/// </summary>
	[TestFixture]
	public class SerializationTest {

		[Test]
		public void TestMscorlib() {
			// The loader is given the current directory and the framework directory; the second
			// LoadFrom argument is passed as false.
			MetadataLoader metadataLoader = new MetadataLoader(Directory.GetCurrentDirectory(), @"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322");
			IMetadataAssembly assembly =
				metadataLoader.LoadFrom(@"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322\mscorlib.dll", false);
			
			XmlDocument document = new XmlDocument();
			// Each test needs its own document because SerializeAssembly appends its result as the
			// document root.
			AssemblySerializer serializer = new AssemblySerializer(document);
			serializer.SerializeAssembly(assembly);
		}

		[Test]
		public void TestSystemXml() {
			MetadataLoader metadataLoader = new MetadataLoader(Directory.GetCurrentDirectory(), @"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322");
			IMetadataAssembly assembly =
				metadataLoader.LoadFrom(@"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322\System.Xml.dll", false);
			
			XmlDocument document = new XmlDocument();
			AssemblySerializer serializer = new AssemblySerializer(document);
			serializer.SerializeAssembly(assembly);
		}

		[Test]
		public void TestSystemWindowsForms() {
			MetadataLoader metadataLoader = new MetadataLoader(Directory.GetCurrentDirectory(), @"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322");
			IMetadataAssembly assembly =
				metadataLoader.LoadFrom(@"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322\System.Windows.Forms.dll", false);
			XmlDocument document = new XmlDocument();
			AssemblySerializer serializer = new AssemblySerializer(document);
			serializer.SerializeAssembly(assembly);
		}

		[Test]
		public void TestSystemWeb() {
			MetadataLoader metadataLoader =new MetadataLoader(Directory.GetCurrentDirectory(), @"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322");
			IMetadataAssembly assembly =
				metadataLoader.LoadFrom(@"C:\WINDOWS\Microsoft.NET\Framework\v1.1.4322\System.Web.dll", false);
			XmlDocument document = new XmlDocument();
			AssemblySerializer serializer = new AssemblySerializer(document);
			serializer.SerializeAssembly(assembly);
		}
	}
}
