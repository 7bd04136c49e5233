// Part of the Visual Studio stand-in: the members of the code model's interfaces that the add-ins never call.
using System;

namespace VisualStudio
{
  public partial class FileCodeModel
  {
    /// <summary>
    /// Each member of this interface throws NotImplementedException. Visual Studio's FileCodeModel
    /// instead returns its DTE, its project item and its language, finds the code element at a text
    /// point, and adds or removes namespaces, types, functions, variables and attributes in the
    /// file.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.FileCodeModel.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE.FileCodeModel.Parent { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.FileCodeModel.Language { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElement global::EnvDTE.FileCodeModel.CodeElementFromPoint(global::EnvDTE.TextPoint @Point, global::EnvDTE.vsCMElement @Scope) { throw new NotImplementedException(); }
    global::EnvDTE.CodeNamespace global::EnvDTE.FileCodeModel.AddNamespace(global::System.String @Name, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeClass global::EnvDTE.FileCodeModel.AddClass(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeInterface global::EnvDTE.FileCodeModel.AddInterface(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeFunction global::EnvDTE.FileCodeModel.AddFunction(global::System.String @Name, global::EnvDTE.vsCMFunction @Kind, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeVariable global::EnvDTE.FileCodeModel.AddVariable(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeAttribute global::EnvDTE.FileCodeModel.AddAttribute(global::System.String @Name, global::System.String @Value, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeStruct global::EnvDTE.FileCodeModel.AddStruct(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeEnum global::EnvDTE.FileCodeModel.AddEnum(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeDelegate global::EnvDTE.FileCodeModel.AddDelegate(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    void global::EnvDTE.FileCodeModel.Remove(global::System.Object @Element) { throw new NotImplementedException(); }
  }
  public partial class CodeElements
  {
    /// <summary>
    /// These members throw NotImplementedException. In Visual Studio, CodeElements.Item returns an
    /// element by index or name, DTE and Parent return the environment and the owning object, and
    /// CreateUniqueID produces a member name not yet used in the collection.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.CodeElements.DTE { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeElements.Parent { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElement global::EnvDTE.CodeElements.Item(global::System.Object @index) { throw new NotImplementedException(); }
    void global::EnvDTE.CodeElements.Reserved1(global::System.Object @Element) { throw new NotImplementedException(); }
    global::System.Boolean global::EnvDTE.CodeElements.CreateUniqueID(global::System.String @Prefix, ref global::System.String @NewName) { throw new NotImplementedException(); }
  }
  public partial class CodeElement
  {
    /// <summary>
    /// Calls through the EnvDTE.CodeElement interface reach only these throwing bodies. Visual
    /// Studio's elements report their name (which can also be set, renaming the element), kind,
    /// collection, project item, language, location and extenders, and GetEndPoint gives the text
    /// point at the end of the requested part.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.CodeElement.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeElement.Collection { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeElement.Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE.CodeElement.ProjectItem { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMElement global::EnvDTE.CodeElement.Kind { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeElement.IsCodeType { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMInfoLocation global::EnvDTE.CodeElement.InfoLocation { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeElement.Language { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeElement.ExtenderNames { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeElement.get_Extender(global::System.String @ExtenderName) { throw new NotImplementedException(); }
    global::System.String global::EnvDTE.CodeElement.ExtenderCATID { get { throw new NotImplementedException(); } }
    global::EnvDTE.TextPoint global::EnvDTE.CodeElement.GetEndPoint(global::EnvDTE.vsCMPart @Part) { throw new NotImplementedException(); }
  }
  public partial class CodeClass
  {
    /// <summary>
    /// Each CodeClass2 member throws NotImplementedException. Visual Studio's class elements answer
    /// these with the class's namespace, bases, members, access, comments, kind and generic or
    /// partial parts, and add or remove bases, interfaces, members, attributes and events in the
    /// source.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE80.CodeClass2.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.Collection { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeClass2.Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE80.CodeClass2.ProjectItem { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMElement global::EnvDTE80.CodeClass2.Kind { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeClass2.IsCodeType { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMInfoLocation global::EnvDTE80.CodeClass2.InfoLocation { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeClass2.Language { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeClass2.ExtenderNames { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeClass2.get_Extender(global::System.String @ExtenderName) { throw new NotImplementedException(); }
    global::System.String global::EnvDTE80.CodeClass2.ExtenderCATID { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeClass2.Parent { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeNamespace global::EnvDTE80.CodeClass2.Namespace { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.Bases { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.Members { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMAccess global::EnvDTE80.CodeClass2.Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeClass2.DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeClass2.Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeClass2.get_IsDerivedFrom(global::System.String @FullName) { throw new NotImplementedException(); }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.DerivedTypes { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.ImplementedInterfaces { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeClass2.IsAbstract { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE80.vsCMClassKind global::EnvDTE80.CodeClass2.ClassKind { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.PartialClasses { get { throw new NotImplementedException(); } }
    global::EnvDTE80.vsCMDataTypeKind global::EnvDTE80.CodeClass2.DataTypeKind { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeClass2.Parts { get { throw new NotImplementedException(); } }
    global::EnvDTE80.vsCMInheritanceKind global::EnvDTE80.CodeClass2.InheritanceKind { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeClass2.IsGeneric { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeClass2.IsShared { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.TextPoint global::EnvDTE80.CodeClass2.GetEndPoint(global::EnvDTE.vsCMPart @Part) { throw new NotImplementedException(); }
    global::EnvDTE.CodeElement global::EnvDTE80.CodeClass2.AddBase(global::System.Object @Base, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeAttribute global::EnvDTE80.CodeClass2.AddAttribute(global::System.String @Name, global::System.String @Value, global::System.Object @Position) { throw new NotImplementedException(); }
    void global::EnvDTE80.CodeClass2.RemoveBase(global::System.Object @Element) { throw new NotImplementedException(); }
    void global::EnvDTE80.CodeClass2.RemoveMember(global::System.Object @Element) { throw new NotImplementedException(); }
    global::EnvDTE.CodeInterface global::EnvDTE80.CodeClass2.AddImplementedInterface(global::System.Object @Base, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeFunction global::EnvDTE80.CodeClass2.AddFunction(global::System.String @Name, global::EnvDTE.vsCMFunction @Kind, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeVariable global::EnvDTE80.CodeClass2.AddVariable(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeProperty global::EnvDTE80.CodeClass2.AddProperty(global::System.String @GetterName, global::System.String @PutterName, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeClass global::EnvDTE80.CodeClass2.AddClass(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeStruct global::EnvDTE80.CodeClass2.AddStruct(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeEnum global::EnvDTE80.CodeClass2.AddEnum(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeDelegate global::EnvDTE80.CodeClass2.AddDelegate(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    void global::EnvDTE80.CodeClass2.RemoveInterface(global::System.Object @Element) { throw new NotImplementedException(); }
    global::EnvDTE80.CodeEvent global::EnvDTE80.CodeClass2.AddEvent(global::System.String @Name, global::System.String @FullDelegateName, global::System.Boolean @CreatePropertyStyleEvent, global::System.Object @Location, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    /// <summary>
    /// The plain EnvDTE.CodeClass members throw the same way. So code that casts this class to
    /// CodeClass and reads Name, Members, Bases or IsDerivedFrom fails here, whereas Visual Studio
    /// answers from the parsed class.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.CodeClass.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeClass.Collection { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeClass.Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE.CodeClass.ProjectItem { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMElement global::EnvDTE.CodeClass.Kind { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeClass.IsCodeType { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMInfoLocation global::EnvDTE.CodeClass.InfoLocation { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeClass.Language { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeClass.ExtenderNames { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeClass.get_Extender(global::System.String @ExtenderName) { throw new NotImplementedException(); }
    global::System.String global::EnvDTE.CodeClass.ExtenderCATID { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeClass.Parent { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeNamespace global::EnvDTE.CodeClass.Namespace { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeClass.Bases { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeClass.Members { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMAccess global::EnvDTE.CodeClass.Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeClass.DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeClass.Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeClass.get_IsDerivedFrom(global::System.String @FullName) { throw new NotImplementedException(); }
    global::EnvDTE.CodeElements global::EnvDTE.CodeClass.DerivedTypes { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeClass.ImplementedInterfaces { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeClass.IsAbstract { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.TextPoint global::EnvDTE.CodeClass.GetEndPoint(global::EnvDTE.vsCMPart @Part) { throw new NotImplementedException(); }
    global::EnvDTE.CodeElement global::EnvDTE.CodeClass.AddBase(global::System.Object @Base, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeAttribute global::EnvDTE.CodeClass.AddAttribute(global::System.String @Name, global::System.String @Value, global::System.Object @Position) { throw new NotImplementedException(); }
    void global::EnvDTE.CodeClass.RemoveBase(global::System.Object @Element) { throw new NotImplementedException(); }
    void global::EnvDTE.CodeClass.RemoveMember(global::System.Object @Element) { throw new NotImplementedException(); }
    global::EnvDTE.CodeInterface global::EnvDTE.CodeClass.AddImplementedInterface(global::System.Object @Base, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeFunction global::EnvDTE.CodeClass.AddFunction(global::System.String @Name, global::EnvDTE.vsCMFunction @Kind, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeVariable global::EnvDTE.CodeClass.AddVariable(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeProperty global::EnvDTE.CodeClass.AddProperty(global::System.String @GetterName, global::System.String @PutterName, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access, global::System.Object @Location) { throw new NotImplementedException(); }
    global::EnvDTE.CodeClass global::EnvDTE.CodeClass.AddClass(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeStruct global::EnvDTE.CodeClass.AddStruct(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::System.Object @ImplementedInterfaces, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeEnum global::EnvDTE.CodeClass.AddEnum(global::System.String @Name, global::System.Object @Position, global::System.Object @Bases, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    global::EnvDTE.CodeDelegate global::EnvDTE.CodeClass.AddDelegate(global::System.String @Name, global::System.Object @Type, global::System.Object @Position, global::EnvDTE.vsCMAccess @Access) { throw new NotImplementedException(); }
    void global::EnvDTE.CodeClass.RemoveInterface(global::System.Object @Element) { throw new NotImplementedException(); }
  }
  public partial class CodeFunction
  {
    /// <summary>
    /// Each CodeFunction2 member throws NotImplementedException. Visual Studio's functions instead
    /// give their kind, prototype, return type, parameters, access, overloads and override kind,
    /// and can add or remove parameters and attributes.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE80.CodeFunction2.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeFunction2.Collection { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeFunction2.Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE80.CodeFunction2.ProjectItem { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMElement global::EnvDTE80.CodeFunction2.Kind { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.IsCodeType { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMInfoLocation global::EnvDTE80.CodeFunction2.InfoLocation { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeFunction2.Language { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeFunction2.ExtenderNames { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeFunction2.get_Extender(global::System.String @ExtenderName) { throw new NotImplementedException(); }
    global::System.String global::EnvDTE80.CodeFunction2.ExtenderCATID { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE80.CodeFunction2.Parent { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMFunction global::EnvDTE80.CodeFunction2.FunctionKind { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeFunction2.get_Prototype(global::System.Int32 @Flags) { throw new NotImplementedException(); }
    global::EnvDTE.CodeTypeRef global::EnvDTE80.CodeFunction2.Type { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeFunction2.Parameters { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMAccess global::EnvDTE80.CodeFunction2.Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.IsOverloaded { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.IsShared { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.MustImplement { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE80.CodeFunction2.Overloads { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeFunction2.DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE80.CodeFunction2.Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.CanOverride { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE80.vsCMOverrideKind global::EnvDTE80.CodeFunction2.OverrideKind { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE80.CodeFunction2.IsGeneric { get { throw new NotImplementedException(); } }
    global::EnvDTE.TextPoint global::EnvDTE80.CodeFunction2.GetEndPoint(global::EnvDTE.vsCMPart @Part) { throw new NotImplementedException(); }
    global::EnvDTE.CodeParameter global::EnvDTE80.CodeFunction2.AddParameter(global::System.String @Name, global::System.Object @Type, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeAttribute global::EnvDTE80.CodeFunction2.AddAttribute(global::System.String @Name, global::System.String @Value, global::System.Object @Position) { throw new NotImplementedException(); }
    void global::EnvDTE80.CodeFunction2.RemoveParameter(global::System.Object @Element) { throw new NotImplementedException(); }
    /// <summary>
    /// The EnvDTE.CodeFunction members throw as well. Visual Studio returns the function's data
    /// here, for example get_Prototype builds a signature string from the given flags, and
    /// Parameters lists the function's parameters.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.CodeFunction.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeFunction.Collection { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeFunction.Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.ProjectItem global::EnvDTE.CodeFunction.ProjectItem { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMElement global::EnvDTE.CodeFunction.Kind { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeFunction.IsCodeType { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMInfoLocation global::EnvDTE.CodeFunction.InfoLocation { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeFunction.Language { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeFunction.ExtenderNames { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeFunction.get_Extender(global::System.String @ExtenderName) { throw new NotImplementedException(); }
    global::System.String global::EnvDTE.CodeFunction.ExtenderCATID { get { throw new NotImplementedException(); } }
    global::System.Object global::EnvDTE.CodeFunction.Parent { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMFunction global::EnvDTE.CodeFunction.FunctionKind { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeFunction.get_Prototype(global::System.Int32 @Flags) { throw new NotImplementedException(); }
    global::EnvDTE.CodeTypeRef global::EnvDTE.CodeFunction.Type { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeFunction.Parameters { get { throw new NotImplementedException(); } }
    global::EnvDTE.vsCMAccess global::EnvDTE.CodeFunction.Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeFunction.IsOverloaded { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeFunction.IsShared { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeFunction.MustImplement { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElements global::EnvDTE.CodeFunction.Overloads { get { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeFunction.DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.String global::EnvDTE.CodeFunction.Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.CodeFunction.CanOverride { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    global::EnvDTE.TextPoint global::EnvDTE.CodeFunction.GetEndPoint(global::EnvDTE.vsCMPart @Part) { throw new NotImplementedException(); }
    global::EnvDTE.CodeParameter global::EnvDTE.CodeFunction.AddParameter(global::System.String @Name, global::System.Object @Type, global::System.Object @Position) { throw new NotImplementedException(); }
    global::EnvDTE.CodeAttribute global::EnvDTE.CodeFunction.AddAttribute(global::System.String @Name, global::System.String @Value, global::System.Object @Position) { throw new NotImplementedException(); }
    void global::EnvDTE.CodeFunction.RemoveParameter(global::System.Object @Element) { throw new NotImplementedException(); }
  }
  public partial class TextPoint
  {
    /// <summary>
    /// Each TextPoint member throws NotImplementedException. In Visual Studio a text point reports
    /// its absolute character offset, display column and line length, tells whether it sits at a
    /// line's or the document's start or end, compares itself with another point, and
    /// CreateEditPoint returns an edit point at the same place.
    /// </summary>
    global::EnvDTE.DTE global::EnvDTE.TextPoint.DTE { get { throw new NotImplementedException(); } }
    global::EnvDTE.TextDocument global::EnvDTE.TextPoint.Parent { get { throw new NotImplementedException(); } }
    global::System.Int32 global::EnvDTE.TextPoint.AbsoluteCharOffset { get { throw new NotImplementedException(); } }
    global::System.Int32 global::EnvDTE.TextPoint.DisplayColumn { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.TextPoint.AtEndOfDocument { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.TextPoint.AtStartOfDocument { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.TextPoint.AtEndOfLine { get { throw new NotImplementedException(); } }
    global::System.Boolean global::EnvDTE.TextPoint.AtStartOfLine { get { throw new NotImplementedException(); } }
    global::System.Int32 global::EnvDTE.TextPoint.LineLength { get { throw new NotImplementedException(); } }
    global::EnvDTE.CodeElement global::EnvDTE.TextPoint.get_CodeElement(global::EnvDTE.vsCMElement @Scope) { throw new NotImplementedException(); }
    global::System.Boolean global::EnvDTE.TextPoint.EqualTo(global::EnvDTE.TextPoint @Point) { throw new NotImplementedException(); }
    global::System.Boolean global::EnvDTE.TextPoint.LessThan(global::EnvDTE.TextPoint @Point) { throw new NotImplementedException(); }
    global::System.Boolean global::EnvDTE.TextPoint.GreaterThan(global::EnvDTE.TextPoint @Point) { throw new NotImplementedException(); }
    global::System.Boolean global::EnvDTE.TextPoint.TryToShow(global::EnvDTE.vsPaneShowHow @How, global::System.Object @PointOrCount) { throw new NotImplementedException(); }
    global::EnvDTE.EditPoint global::EnvDTE.TextPoint.CreateEditPoint() { throw new NotImplementedException(); }
  }
}
