namespace JetBrains.MelbeTra.Resources
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	///    A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	public sealed class ResourcesMessages
	{
		static System.Resources.ResourceManager ourResourceManager;

		static ResourcesMessages () 
		{
			try
			{
				ourResourceManager = new System.Resources.ResourceManager("JetBrains.resources.Resources", System.Reflection.Assembly.GetExecutingAssembly());
			}
			catch (Exception ex)
			{
				JetBrains.MelbeTra.Util.Logger.LogException(ex);
			}
		}

		private ResourcesMessages () {}

		public static string GetLoadingSolution()
		{
			return ourResourceManager.GetString("IDS_LOADING_SOLUTION");
		}

		public static string GetLoadingLibraries()
		{
			return ourResourceManager.GetString("IDS_LOADING_LIBRARIES");
		}

		public static string GetGatheringInformation()
		{
			return ourResourceManager.GetString("IDS_GATHERING_INFORMATION");
		}

		public static string GetScanningFile(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_SCANNING_FILE"), param0);
		}

		public static string GetSearchingReferencesOf(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_SEARCHING_REFERENCES_OF"), param0);
		}

		public static string GetSearchingReferences()
		{
			return ourResourceManager.GetString("IDS_SEARCHING_REFERENCES");
		}

		public static string GetSearchingInheritorsOf(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_SEARCHING_INHERITORS_OF"), param0);
		}

		public static string GetSearchingInheritors()
		{
			return ourResourceManager.GetString("IDS_SEARCHING_INHERITORS");
		}

		public static string GetSearchingUsages()
		{
			return ourResourceManager.GetString("IDS_SEARCHING_USAGES");
		}

		public static string GetActionInsertlivetemplate()
		{
			return ourResourceManager.GetString("IDS_ACTION_INSERTLIVETEMPLATE");
		}

		public static string GetActionCompletion()
		{
			return ourResourceManager.GetString("IDS_ACTION_COMPLETION");
		}

		public static string GetActionGenerate()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE");
		}

		public static string GetActionSmartcompletion()
		{
			return ourResourceManager.GetString("IDS_ACTION_SMARTCOMPLETION");
		}

		public static string GetActionSurround()
		{
			return ourResourceManager.GetString("IDS_ACTION_SURROUND");
		}

		public static string GetActionHighlighting()
		{
			return ourResourceManager.GetString("IDS_ACTION_HIGHLIGHTING");
		}

		public static string GetActionSelectEmbracingConstruct()
		{
			return ourResourceManager.GetString("IDS_ACTION_SELECT_EMBRACING_CONSTRUCT");
		}

		public static string GetActionUnselectEmbracingConstruct()
		{
			return ourResourceManager.GetString("IDS_ACTION_UNSELECT_EMBRACING_CONSTRUCT");
		}

		public static string GetActionGotoBase()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_BASE");
		}

		public static string GetActionGotoClass()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_CLASS");
		}

		public static string GetActionGotoDeclaration()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_DECLARATION");
		}

		public static string GetActionGotoFile()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_FILE");
		}

		public static string GetActionGotoInheritors()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_INHERITORS");
		}

		public static string GetActionGotoNextMethod()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_NEXT_METHOD");
		}

		public static string GetActionGotoPrevMethod()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_PREV_METHOD");
		}

		public static string GetActionGotoNextError()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_NEXT_ERROR");
		}

		public static string GetActionGotoPreviousError()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_PREVIOUS_ERROR");
		}

		public static string GetActionFindUsages()
		{
			return ourResourceManager.GetString("IDS_ACTION_FIND_USAGES");
		}

		public static string GetActionIntroduceVariable()
		{
			return ourResourceManager.GetString("IDS_ACTION_INTRODUCE_VARIABLE");
		}

		public static string GetActionChangeSignature()
		{
			return ourResourceManager.GetString("IDS_ACTION_CHANGE_SIGNATURE");
		}

		public static string GetImplementsPrompt(object param0, object param1, object param2, object param3, object param4, object param5)
		{
			return string.Format(ourResourceManager.GetString("IDS_IMPLEMENTS_PROMPT"), param0, param1, param2, param3, param4, param5);
		}

		public static string GetUnhandledException()
		{
			return ourResourceManager.GetString("IDS_UNHANDLED_EXCEPTION");
		}

		public static string GetDetails(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_DETAILS"), param0);
		}

		public static string GetActionParameterinfo()
		{
			return ourResourceManager.GetString("IDS_ACTION_PARAMETERINFO");
		}

		public static string GetActionGotoTypeDeclaration()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_TYPE_DECLARATION");
		}

		public static string GetActionShowFindResults()
		{
			return ourResourceManager.GetString("IDS_ACTION_SHOW_FIND_RESULTS");
		}

		public static string GetParameterKindValue()
		{
			return ourResourceManager.GetString("IDS_PARAMETER_KIND_VALUE");
		}

		public static string GetParameterKindOut()
		{
			return ourResourceManager.GetString("IDS_PARAMETER_KIND_OUT");
		}

		public static string GetParameterKindRef()
		{
			return ourResourceManager.GetString("IDS_PARAMETER_KIND_REF");
		}

		public static string GetParameterKindUnknown()
		{
			return ourResourceManager.GetString("IDS_PARAMETER_KIND_UNKNOWN");
		}

		public static string GetSettingsCannotSave(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_SETTINGS_CANNOT_SAVE"), param0);
		}

		public static string GetActionHighlightUsages()
		{
			return ourResourceManager.GetString("IDS_ACTION_HIGHLIGHT_USAGES");
		}

		public static string GetActionRename()
		{
			return ourResourceManager.GetString("IDS_ACTION_RENAME");
		}

		public static string GetActionMove()
		{
			return ourResourceManager.GetString("IDS_ACTION_MOVE");
		}

		public static string GetActionRenameConstructor(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_CONSTRUCTOR"), param0, param1);
		}

		public static string GetActionRenameLibrary(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_LIBRARY"), param0);
		}

		public static string GetActionRenameIndexer()
		{
			return ourResourceManager.GetString("IDS_ACTION_RENAME_INDEXER");
		}

		public static string GetActionRenameOverridenMulty(object param0, object param1, object param2)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_OVERRIDEN_MULTY"), param0, param1, param2);
		}

		public static string GetActionRenameOverriden(object param0, object param1, object param2, object param3, object param4, object param5)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_OVERRIDEN"), param0, param1, param2, param3, param4, param5);
		}

		public static string GetActionRenameOverrides()
		{
			return ourResourceManager.GetString("IDS_ACTION_RENAME_OVERRIDES");
		}

		public static string GetActionRenameImplements()
		{
			return ourResourceManager.GetString("IDS_ACTION_RENAME_IMPLEMENTS");
		}

		public static string GetActionRenameRenamefile(object param0, object param1, object param2)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_RENAMEFILE"), param0, param1, param2);
		}

		public static string GetActionRenameNotvalid(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_NOTVALID"), param0);
		}

		public static string GetActionChangeSignatureTypeNotvalid(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_CHANGE_SIGNATURE_TYPE_NOTVALID"), param0, param1);
		}

		public static string GetActionRenameNamespace(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_NAMESPACE"), param0);
		}

		public static string GetActionRenameUndo(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_RENAME_UNDO"), param0);
		}

		public static string GetFormatterIn()
		{
			return ourResourceManager.GetString("IDS_FORMATTER_IN");
		}

		public static string GetFormatterOf()
		{
			return ourResourceManager.GetString("IDS_FORMATTER_OF");
		}

		public static string GetUsageviewInvalid()
		{
			return ourResourceManager.GetString("IDS_USAGEVIEW_INVALID");
		}

		public static string GetParameterInfoNoParameters()
		{
			return ourResourceManager.GetString("IDS_PARAMETER_INFO_NO_PARAMETERS");
		}

		public static string GetLoadingProject()
		{
			return ourResourceManager.GetString("IDS_LOADING_PROJECT");
		}

		public static string GetActionInserttemplate()
		{
			return ourResourceManager.GetString("IDS_ACTION_INSERTTEMPLATE");
		}

		public static string GetLoadingPersistentImage()
		{
			return ourResourceManager.GetString("IDS_LOADING_PERSISTENT_IMAGE");
		}

		public static string GetStoringPersistentImage()
		{
			return ourResourceManager.GetString("IDS_STORING_PERSISTENT_IMAGE");
		}

		public static string GetChooseInheritor(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CHOOSE_INHERITOR"), param0);
		}

		public static string GetGotoType()
		{
			return ourResourceManager.GetString("IDS_GOTO_TYPE");
		}

		public static string GetGotoFile()
		{
			return ourResourceManager.GetString("IDS_GOTO_FILE");
		}

		public static string GetIncludeLibraries()
		{
			return ourResourceManager.GetString("IDS_INCLUDE_LIBRARIES");
		}

		public static string GetAllFiles()
		{
			return ourResourceManager.GetString("IDS_ALL_FILES");
		}

		public static string GetChooseBase(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_CHOOSE_BASE"), param0, param1);
		}

		public static string GetImplements()
		{
			return ourResourceManager.GetString("IDS_IMPLEMENTS");
		}

		public static string GetOverrides()
		{
			return ourResourceManager.GetString("IDS_OVERRIDES");
		}

		public static string GetImplementing()
		{
			return ourResourceManager.GetString("IDS_IMPLEMENTING");
		}

		public static string GetOverriding()
		{
			return ourResourceManager.GetString("IDS_OVERRIDING");
		}

		public static string GetFormatterType()
		{
			return ourResourceManager.GetString("IDS_FORMATTER_TYPE");
		}

		public static string GetCannotChangeDefaultMapping()
		{
			return ourResourceManager.GetString("IDS_CANNOT_CHANGE_DEFAULT_MAPPING");
		}

		public static string GetErrorFailedReadFile(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_ERROR_FAILED_READ_FILE"), param0, param1);
		}

		public static string GetLicenseExpired(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_LICENSE_EXPIRED"), param0);
		}

		public static string GetExpiredLicensesFound(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_EXPIRED_LICENSES_FOUND"), param0);
		}

		public static string GetNoLicenseFound()
		{
			return ourResourceManager.GetString("IDS_NO_LICENSE_FOUND");
		}

		public static string GetCachesStoreFailure(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CACHES_STORE_FAILURE"), param0);
		}

		public static string GetCachesLoadFailure()
		{
			return ourResourceManager.GetString("IDS_CACHES_LOAD_FAILURE");
		}

		public static string GetCachesStoreError(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CACHES_STORE_ERROR"), param0);
		}

		public static string GetCachesLoadError(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CACHES_LOAD_ERROR"), param0);
		}

		public static string GetCachesFaultDetected(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CACHES_FAULT_DETECTED"), param0);
		}

		public static string GetActionCodereformat()
		{
			return ourResourceManager.GetString("IDS_ACTION_CODEREFORMAT");
		}

		public static string GetActionCodereformatUndo()
		{
			return ourResourceManager.GetString("IDS_ACTION_CODEREFORMAT_UNDO");
		}

		public static string GetActionCodereformatProgress()
		{
			return ourResourceManager.GetString("IDS_ACTION_CODEREFORMAT_PROGRESS");
		}

		public static string GetCachesCleanupFailure(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CACHES_CLEANUP_FAILURE"), param0);
		}

		public static string GetGetter()
		{
			return ourResourceManager.GetString("IDS_GETTER");
		}

		public static string GetSetter()
		{
			return ourResourceManager.GetString("IDS_SETTER");
		}

		public static string GetActionGenerateGetterandsetter()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_GETTERANDSETTER");
		}

		public static string GetActionGenerateEqualsEtc()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_EQUALS_ETC");
		}

		public static string GetQfixCastInAssignment(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CAST_IN_ASSIGNMENT"), param0);
		}

		public static string GetQFixCastInBinary(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixCastInBinary"), param0);
		}

		public static string GetQFixCommentUnusedMember(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixCommentUnusedMember"), param0);
		}

		public static string GetQFixCreateGetSetPropertyFromUsage()
		{
			return ourResourceManager.GetString("QFixCreateGetSetPropertyFromUsage");
		}

		public static string GetQFixCreateNestedClassFromNew()
		{
			return ourResourceManager.GetString("QFixCreateNestedClassFromNew");
		}

		public static string GetQFixCreateMethodOverload()
		{
			return ourResourceManager.GetString("QFixCreateMethodOverload");
		}

		public static string GetQFixFixOperatorType()
		{
			return ourResourceManager.GetString("QFixFixOperatorType");
		}

		public static string GetQFixFixOperatorParamType(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixFixOperatorParamType"), param0);
		}

		public static string GetQFixGenerateSwitchLabels()
		{
			return ourResourceManager.GetString("QFixGenerateSwitchLabels");
		}

		public static string GetQFixImplementEnumerable(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixImplementEnumerable"), param0);
		}

		public static string GetQFixInitializeField(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixInitializeField"), param0);
		}

		public static string GetQFixRemoveParameter()
		{
			return ourResourceManager.GetString("QFixRemoveParameter");
		}

		public static string GetQFixRemoveUnusedMember(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixRemoveUnusedMember"), param0);
		}

		public static string GetQfixChangeTypeInArgument(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CHANGE_TYPE_IN_ARGUMENT"), param0);
		}

		public static string GetActionGenerateChooseConstructor()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_CONSTRUCTOR");
		}

		public static string GetActionGenerateChooseBaseConstructor()
		{
			return ourResourceManager.GetString("ActionGenerateChooseBaseConstructor");
		}

		public static string GetActionGenerateChooseGetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_GETTERS");
		}

		public static string GetActionGenerateChooseSetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_SETTERS");
		}

		public static string GetActionGenerateChooseGettersAndSetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_GETTERS_AND_SETTERS");
		}

		public static string GetActionDelegateMembersChooseDelegationTarget()
		{
			return ourResourceManager.GetString("ActionDelegateMembersChooseDelegationTarget");
		}

		public static string GetActionDelegateMembersChooseMembersToDelegate()
		{
			return ourResourceManager.GetString("ActionDelegateMembersChooseMembersToDelegate");
		}

		public static string GetActionDelegateMembers()
		{
			return ourResourceManager.GetString("ActionDelegateMembers");
		}

		public static string GetCaptionError()
		{
			return ourResourceManager.GetString("IDS_CAPTION_ERROR");
		}

		public static string GetLicenseExpiredInfo(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_LICENSE_EXPIRED_INFO"), param0, param1);
		}

		public static string GetIntroduceVariableInvalidName()
		{
			return ourResourceManager.GetString("IDS_INTRODUCE_VARIABLE_INVALID_NAME");
		}

		public static string GetRenameInvalidName()
		{
			return ourResourceManager.GetString("IDS_RENAME_INVALID_NAME");
		}

		public static string GetIntroduceVariableExpressionNotFound()
		{
			return ourResourceManager.GetString("IDS_INTRODUCE_VARIABLE_EXPRESSION_NOT_FOUND");
		}

		public static string GetQfixImportType(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_IMPORT_TYPE"), param0);
		}

		public static string GetActionFileStructurePopupListContents(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_FILE_STRUCTURE_POPUP_LIST_CONTENTS"), param0);
		}

		public static string GetActionGenerateListContents()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_LIST_CONTENTS");
		}

		public static string GetQfixImportTypeAlternatives()
		{
			return ourResourceManager.GetString("IDS_QFIX_IMPORT_TYPE_ALTERNATIVES");
		}

		public static string GetSerializingLibraries()
		{
			return ourResourceManager.GetString("IDS_SERIALIZING_LIBRARIES");
		}

		public static string GetActionImportType()
		{
			return ourResourceManager.GetString("IDS_ACTION_IMPORT_TYPE");
		}

		public static string GetQfixBulbFormTooltip(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_BULB_FORM_TOOLTIP"), param0);
		}

		public static string GetQfixDoNotShow(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_DO_NOT_SHOW"), param0);
		}

		public static string GetQfixPopupImportType(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_POPUP_IMPORT_TYPE"), param0);
		}

		public static string GetQfixSafeCastInAssignment(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_SAFE_CAST_IN_ASSIGNMENT"), param0);
		}

		public static string GetActionCast()
		{
			return ourResourceManager.GetString("IDS_ACTION_CAST");
		}

		public static string GetQfixChangeType(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CHANGE_TYPE"), param0, param1);
		}

		public static string GetQfixChangeModifier(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CHANGE_MODIFIER"), param0, param1);
		}

		public static string GetActionFileStructurePopupListContents()
		{
			return ourResourceManager.GetString("IDS_ACTION_FILE_STRUCTURE_POPUP_LIST_CONTENTS");
		}

		public static string GetActionGenerateConstructor()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CONSTRUCTOR");
		}

		public static string GetActionGenerateGetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_GETTERS");
		}

		public static string GetActionGenerateSetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_SETTERS");
		}

		public static string GetActionGenerateGettersAndSetters()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_GETTERS_AND_SETTERS");
		}

		public static string GetActionGenerateChooseBaseConstructorListContents()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_BASE_CONSTRUCTOR_LIST_CONTENTS");
		}

		public static string GetQfixRenameUnknownReference(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_RENAME_UNKNOWN_REFERENCE"), param0);
		}

		public static string GetQfixRenameUnknownReferenceLocal(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_RENAME_UNKNOWN_REFERENCE_LOCAL"), param0);
		}

		public static string GetActionGotoOverloadedDeclaration()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_OVERLOADED_DECLARATION");
		}

		public static string GetNoUsagesFound()
		{
			return ourResourceManager.GetString("IDS_NO_USAGES_FOUND");
		}

		public static string GetNegationPrefix()
		{
			return ourResourceManager.GetString("IDS_NEGATION_PREFIX");
		}

		public static string GetQfixCorrectStaticAccess(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CORRECT_STATIC_ACCESS"), param0);
		}

		public static string GetQfixCreateFromUsage(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_QFIX_CREATE_FROM_USAGE"), param0, param1);
		}

		public static string GetInvalidTypeName()
		{
			return ourResourceManager.GetString("IDS_INVALID_TYPE_NAME");
		}

		public static string GetInvalidName()
		{
			return ourResourceManager.GetString("IDS_INVALID_NAME");
		}

		public static string GetActionChangeSignatureParameterNamesShouldBeDifferent()
		{
			return ourResourceManager.GetString("IDS_ACTION_CHANGE_SIGNATURE_PARAMETER_NAMES_SHOULD_BE_DIFFERENT");
		}

		public static string GetActionChangeSignatureMissingDefaultValue(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_CHANGE_SIGNATURE_MISSING_DEFAULT_VALUE"), param0);
		}

		public static string GetLoadingAssembly(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_LOADING_ASSEMBLY"), param0);
		}

		public static string GetParsingAssembly(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_PARSING_ASSEMBLY"), param0);
		}

		public static string GetChangeSignatureAction(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CHANGE_SIGNATURE_ACTION"), param0);
		}

		public static string GetActionGotoUsage()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_USAGE");
		}

		public static string GetChooseUsage(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_CHOOSE_USAGE"), param0);
		}

		public static string GetActionGotoRecentfiles()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTO_RECENTFILES");
		}

		public static string GetActionNorecentfiles()
		{
			return ourResourceManager.GetString("IDS_ACTION_NORECENTFILES");
		}

		public static string GetLine(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_LINE"), param0);
		}

		public static string GetColumn(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_COLUMN"), param0);
		}

		public static string GetNoInheritorsFound(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_NO_INHERITORS_FOUND"), param0);
		}

		public static string GetActionHighlightUsagesStatusText(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_HIGHLIGHT_USAGES_STATUS_TEXT"), param0, param1);
		}

		public static string GetActionGenerateOverride()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_OVERRIDE");
		}

		public static string GetActionGenerateImplement()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_IMPLEMENT");
		}

		public static string GetActionGenerateChooseImplement()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_IMPLEMENT");
		}

		public static string GetActionGenerateChooseOverride()
		{
			return ourResourceManager.GetString("IDS_ACTION_GENERATE_CHOOSE_OVERRIDE");
		}

		public static string GetActionHighlightUsagesRemoveHint()
		{
			return ourResourceManager.GetString("IDS_ACTION_HIGHLIGHT_USAGES_REMOVE_HINT");
		}

		public static string GetActionChangeSignatureTypeUnresolved(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_CHANGE_SIGNATURE_TYPE_UNRESOLVED"), param0);
		}

		public static string GetActionHighlightNoUsagesStatusText(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_ACTION_HIGHLIGHT_NO_USAGES_STATUS_TEXT"), param0);
		}

		public static string GetMemoryUsage(object param0)
		{
			return string.Format(ourResourceManager.GetString("IDS_MEMORY_USAGE"), param0);
		}

		public static string GetActionDuplicate()
		{
			return ourResourceManager.GetString("IDS_ACTION_DUPLICATE");
		}

		public static string GetActionSmartlinecomment()
		{
			return ourResourceManager.GetString("IDS_ACTION_SMARTLINECOMMENT");
		}

		public static string GetActionSmartblockcomment()
		{
			return ourResourceManager.GetString("IDS_ACTION_SMARTBLOCKCOMMENT");
		}

		public static string GetActionGotolasteditlocation()
		{
			return ourResourceManager.GetString("IDS_ACTION_GOTOLASTEDITLOCATION");
		}

		public static string GetPopulatingUsageView()
		{
			return ourResourceManager.GetString("PopulatingUsageView");
		}

		public static string GetActionExtractMethod()
		{
			return ourResourceManager.GetString("IDS_ACTION_EXTRACT_METHOD");
		}

		public static string GetActionOptimizeUsings()
		{
			return ourResourceManager.GetString("IDS_ACTION_OPTIMIZE_USINGS");
		}

		public static string GetActionOptimizeUsingsProgress()
		{
			return ourResourceManager.GetString("IDS_ACTION_OPTIMIZE_USINGS_PROGRESS");
		}

		public static string GetUsagesCount(object param0)
		{
			return string.Format(ourResourceManager.GetString("UsagesCount"), param0);
		}

		public static string GetFailedToMakeWritable()
		{
			return ourResourceManager.GetString("FailedToMakeWritable");
		}

		public static string GetFailedToHandleRecentChanges()
		{
			return ourResourceManager.GetString("FailedToHandleRecentChanges");
		}

		public static string GetAnalysisInProgress()
		{
			return ourResourceManager.GetString("AnalysisInProgress");
		}

		public static string GetAnalysisErrorsFound(object param0)
		{
			return string.Format(ourResourceManager.GetString("AnalysisErrorsFound"), param0);
		}

		public static string GetAnalysisWarningsFound(object param0)
		{
			return string.Format(ourResourceManager.GetString("AnalysisWarningsFound"), param0);
		}

		public static string GetAnalysisErrorsWarningsFound(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("AnalysisErrorsWarningsFound"), param0, param1);
		}

		public static string GetAnalysisNoErrorsWarningsFound()
		{
			return ourResourceManager.GetString("AnalysisNoErrorsWarningsFound");
		}

		public static string GetAnalysisNotSupported()
		{
			return ourResourceManager.GetString("AnalysisNotSupported");
		}

		public static string GetAnalysisIsDisabled()
		{
			return ourResourceManager.GetString("AnalysisIsDisabled");
		}

		public static string GetSearchFor()
		{
			return ourResourceManager.GetString("SearchFor");
		}

		public static string GetQFixChangeArgumentKind()
		{
			return ourResourceManager.GetString("QFixChangeArgumentKind");
		}

		public static string GetQFixCall()
		{
			return ourResourceManager.GetString("QFixCall");
		}

		public static string GetQFixChangeSignature(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixChangeSignature"), param0);
		}

		public static string GetQFixInheritFromException(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixInheritFromException"), param0);
		}

		public static string GetActionCloseAllButThis()
		{
			return ourResourceManager.GetString("ActionCloseAllButThis");
		}

		public static string GetActionCloseAll()
		{
			return ourResourceManager.GetString("ActionCloseAll");
		}

		public static string GetQFixRemoveCast()
		{
			return ourResourceManager.GetString("QFixRemoveCast");
		}

		public static string GetQFixRemoveReturnValue()
		{
			return ourResourceManager.GetString("QFixRemoveReturnValue");
		}

		public static string GetQFixMakeVoid()
		{
			return ourResourceManager.GetString("QFixMakeVoid");
		}

		public static string GetPolymorphic()
		{
			return ourResourceManager.GetString("Polymorphic");
		}

		public static string GetQFixRemoveBody()
		{
			return ourResourceManager.GetString("QFixRemoveBody");
		}

		public static string GetQFixAddBody()
		{
			return ourResourceManager.GetString("QFixAddBody");
		}

		public static string GetQFixAddAccessor(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("QFixAddAccessor"), param0, param1);
		}

		public static string GetQFixToLocalVariable(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixToLocalVariable"), param0);
		}

		public static string GetQFixToStaticReadonlyField(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixToStaticReadonlyField"), param0);
		}

		public static string GetActionFindUsagesVirtualMethodParameterPrompt(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("ActionFindUsagesVirtualMethodParameterPrompt"), param0, param1);
		}

		public static string GetQFixAddReturn()
		{
			return ourResourceManager.GetString("QFixAddReturn");
		}

		public static string GetQFixAddBreak()
		{
			return ourResourceManager.GetString("QFixAddBreak");
		}

		public static string GetQFixRemoveUnusedVar(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixRemoveUnusedVar"), param0);
		}

		public static string GetQFixFixSignature(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixFixSignature"), param0);
		}

		public static string GetActionFindUsagesReferencedMethods()
		{
			return ourResourceManager.GetString("ActionFindUsagesReferencedMethods");
		}

		public static string GetQFixChooseType(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("QFixChooseType"), param0, param1);
		}

		public static string GetUnknownExpressionTypeException()
		{
			return ourResourceManager.GetString("UnknownExpressionTypeException");
		}

		public static string GetVoidExpressionException()
		{
			return ourResourceManager.GetString("VoidExpressionException");
		}

		public static string GetLibraryElementException()
		{
			return ourResourceManager.GetString("LibraryElementException");
		}

		public static string GetCannotRenameIndexerException()
		{
			return ourResourceManager.GetString("CannotRenameIndexerException");
		}

		public static string GetCannotRenameOperatorException()
		{
			return ourResourceManager.GetString("CannotRenameOperatorException");
		}

		public static string GetCannotRenameNamespaceWithNonSourceMembersException()
		{
			return ourResourceManager.GetString("CannotRenameNamespaceWithNonSourceMembersException");
		}

		public static string GetInvalidNameException()
		{
			return ourResourceManager.GetString("InvalidNameException");
		}

		public static string GetCannotMoveNonTypeElementException()
		{
			return ourResourceManager.GetString("CannotMoveNonTypeElementException");
		}

		public static string GetCannotMoveNestedTypeToNamespaceException()
		{
			return ourResourceManager.GetString("CannotMoveNestedTypeToNamespaceException");
		}

		public static string GetExpressionMustBePartOfAStatementException()
		{
			return ourResourceManager.GetString("ExpressionMustBePartOfAStatementException");
		}

		public static string GetExtractedBlockUsesInstanceVariablesException()
		{
			return ourResourceManager.GetString("ExtractedBlockUsesInstanceVariablesException");
		}

		public static string GetExtractedBlockHasMoreThanOneExitPointException()
		{
			return ourResourceManager.GetString("ExtractedBlockHasMoreThanOneExitPointException");
		}

		public static string GetDescriptionShouldNotBeEmpty()
		{
			return ourResourceManager.GetString("DescriptionShouldNotBeEmpty");
		}

		public static string GetAbbreviationShouldNotBeEmpty()
		{
			return ourResourceManager.GetString("AbbreviationShouldNotBeEmpty");
		}

		public static string GetAbbreviationAlreadyExists()
		{
			return ourResourceManager.GetString("AbbreviationAlreadyExists");
		}

		public static string GetDoYouWantToRemoveTemplate(object param0)
		{
			return string.Format(ourResourceManager.GetString("DoYouWantToRemoveTemplate"), param0);
		}

		public static string GetQFixIntroduceField(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixIntroduceField"), param0);
		}

		public static string GetQFixImplementMember()
		{
			return ourResourceManager.GetString("QFixImplementMember");
		}

		public static string GetQFixImplementMemberAbstract()
		{
			return ourResourceManager.GetString("QFixImplementMemberAbstract");
		}

		public static string GetQFixOptimizeImports()
		{
			return ourResourceManager.GetString("QFixOptimizeImports");
		}

		public static string GetDeleteTemplateMessageBoxTitle()
		{
			return ourResourceManager.GetString("DeleteTemplateMessageBoxTitle");
		}

		public static string GetRefactorOverriden(object param0, object param1, object param2, object param3, object param4, object param5)
		{
			return string.Format(ourResourceManager.GetString("RefactorOverriden"), param0, param1, param2, param3, param4, param5);
		}

		public static string GetChangeSignatureOverridenMulti(object param0)
		{
			return string.Format(ourResourceManager.GetString("ChangeSignatureOverridenMulti"), param0);
		}

		public static string GetChangeSignatureOverrides()
		{
			return ourResourceManager.GetString("ChangeSignatureOverrides");
		}

		public static string GetChangeSignatureImplements()
		{
			return ourResourceManager.GetString("ChangeSignatureImplements");
		}

		public static string GetQFixImplementMemberUI()
		{
			return ourResourceManager.GetString("QFixImplementMemberUI");
		}

		public static string GetQFixFixReturnType(object param0)
		{
			return string.Format(ourResourceManager.GetString("QFixFixReturnType"), param0);
		}

		public static string GetQFixRemoveAccessRights()
		{
			return ourResourceManager.GetString("QFixRemoveAccessRights");
		}

		public static string GetCannotExtractNestedType(object param0)
		{
			return string.Format(ourResourceManager.GetString("CannotExtractNestedType"), param0);
		}

		public static string GetTypeIsAlone(object param0)
		{
			return string.Format(ourResourceManager.GetString("TypeIsAlone"), param0);
		}

		public static string GetActionExtractType()
		{
			return ourResourceManager.GetString("ActionExtractType");
		}

		public static string GetRenameParameterInOverrides()
		{
			return ourResourceManager.GetString("RenameParameterInOverrides");
		}

		public static string GetQFixGenerateArgumentStubs()
		{
			return ourResourceManager.GetString("QFixGenerateArgumentStubs");
		}

		public static string GetClickToChooseSignature()
		{
			return ourResourceManager.GetString("ClickToChooseSignature");
		}

		public static string GetGoToPreviousSignature()
		{
			return ourResourceManager.GetString("GoToPreviousSignature");
		}

		public static string GetGoToNextSignature()
		{
			return ourResourceManager.GetString("GoToNextSignature");
		}

		public static string GetProcessingSourceFiles(object param0)
		{
			return string.Format(ourResourceManager.GetString("ProcessingSourceFiles"), param0);
		}

		public static string GetCachingDataAssembly(object param0)
		{
			return string.Format(ourResourceManager.GetString("CachingDataAssembly"), param0);
		}

		public static string GetInvalidFileMask()
		{
			return ourResourceManager.GetString("InvalidFileMask");
		}

		public static string GetCSharpContext(object param0)
		{
			return string.Format(ourResourceManager.GetString("CSharpContext"), param0);
		}

		public static string GetCSharpContextExpression()
		{
			return ourResourceManager.GetString("CSharpContextExpression");
		}

		public static string GetCSharpContextStatement()
		{
			return ourResourceManager.GetString("CSharpContextStatement");
		}

		public static string GetCSharpContextMember()
		{
			return ourResourceManager.GetString("CSharpContextMember");
		}

		public static string GetCSharpContextNamespace()
		{
			return ourResourceManager.GetString("CSharpContextNamespace");
		}

		public static string GetCSharpContextEverywhere()
		{
			return ourResourceManager.GetString("CSharpContextEverywhere");
		}

		public static string GetAnyFileContext()
		{
			return ourResourceManager.GetString("AnyFileContext");
		}

		public static string GetFileMaskContext(object param0)
		{
			return string.Format(ourResourceManager.GetString("FileMaskContext"), param0);
		}

		public static string GetOr()
		{
			return ourResourceManager.GetString("Or");
		}

		public static string GetExpressionHasMethodType()
		{
			return ourResourceManager.GetString("ExpressionHasMethodType");
		}

		public static string GetSurroundWithShouldContainSelection()
		{
			return ourResourceManager.GetString("SurroundWithShouldContainSelection");
		}

		public static string GetCannotConnectProjectEvents()
		{
			return ourResourceManager.GetString("CannotConnectProjectEvents");
		}

		public static string GetConvertFunctionToProperty()
		{
			return ourResourceManager.GetString("ConvertFunctionToProperty");
		}

		public static string GetDoesntMatchGetterSetterCriteria()
		{
			return ourResourceManager.GetString("DoesntMatchGetterSetterCriteria");
		}

		public static string GetExistingPropertyHasDifferentType(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyHasDifferentType"), param0);
		}

		public static string GetExistingPropertyAlreadyHasGetter(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyAlreadyHasGetter"), param0);
		}

		public static string GetExistingPropertyAlreadyHasSetter(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyAlreadyHasSetter"), param0);
		}

		public static string GetExistingPropertyIsStaticAndMethodIsNot(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyIsStaticAndMethodIsNot"), param0);
		}

		public static string GetExistingPropertyIsNotStaticAndMethodIs(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyIsNotStaticAndMethodIs"), param0);
		}

		public static string GetExistingPropertyHasDifferentAccessibility(object param0)
		{
			return string.Format(ourResourceManager.GetString("ExistingPropertyHasDifferentAccessibility"), param0);
		}

		public static string GetInvalidPropertyName()
		{
			return ourResourceManager.GetString("InvalidPropertyName");
		}

		public static string GetConvertPropertyToFunction()
		{
			return ourResourceManager.GetString("ConvertPropertyToFunction");
		}

		public static string GetInvalidMethodName()
		{
			return ourResourceManager.GetString("InvalidMethodName");
		}

		public static string GetHintToMoveToNextField()
		{
			return ourResourceManager.GetString("HintToMoveToNextField");
		}

		public static string GetHintToExpandTemplate(object param0)
		{
			return string.Format(ourResourceManager.GetString("HintToExpandTemplate"), param0);
		}

		public static string GetWhetherMoveTypeToSeparateFile(object param0)
		{
			return string.Format(ourResourceManager.GetString("WhetherMoveTypeToSeparateFile"), param0);
		}

		public static string GetSuggestArrayVariableMacroDescription()
		{
			return ourResourceManager.GetString("SuggestArrayVariableMacroDescription");
		}

		public static string GetCapitalizeMacroDescription()
		{
			return ourResourceManager.GetString("CapitalizeMacroDescription");
		}

		public static string GetDecapitalizeMacroDescription()
		{
			return ourResourceManager.GetString("DecapitalizeMacroDescription");
		}

		public static string GetCastToLeftSideMacroDescription()
		{
			return ourResourceManager.GetString("CastToLeftSideMacroDescription");
		}

		public static string GetConstantMacroDescription()
		{
			return ourResourceManager.GetString("ConstantMacroDescription");
		}

		public static string GetGuessElementTypeMacroDescription()
		{
			return ourResourceManager.GetString("GuessElementTypeMacroDescription");
		}

		public static string GetGuessKeyTypeMacroDescription()
		{
			return ourResourceManager.GetString("GuessKeyTypeMacroDescription");
		}

		public static string GetGuessValueTypeMacroDescription()
		{
			return ourResourceManager.GetString("GuessValueTypeMacroDescription");
		}

		public static string GetLineNumberMacroDescription()
		{
			return ourResourceManager.GetString("LineNumberMacroDescription");
		}

		public static string GetSuggestIndexVariableMacroDescription()
		{
			return ourResourceManager.GetString("SuggestIndexVariableMacroDescription");
		}

		public static string GetSuggestVariableNameMacroDescription()
		{
			return ourResourceManager.GetString("SuggestVariableNameMacroDescription");
		}

		public static string GetTypeNameMacroDescription()
		{
			return ourResourceManager.GetString("TypeNameMacroDescription");
		}

		public static string GetTypeMemberNameMacroDescription()
		{
			return ourResourceManager.GetString("TypeMemberNameMacroDescription");
		}

		public static string GetVariableOfTypeMacroDescription()
		{
			return ourResourceManager.GetString("VariableOfTypeMacroDescription");
		}

		public static string GetVariableDoesNotHaveInitializerException(object param0)
		{
			return string.Format(ourResourceManager.GetString("VariableDoesNotHaveInitializerException"), param0);
		}

		public static string GetVariableHasWriteUsages(object param0)
		{
			return string.Format(ourResourceManager.GetString("VariableHasWriteUsages"), param0);
		}

		public static string GetInlineVariableRefactoring()
		{
			return ourResourceManager.GetString("InlineVariableRefactoring");
		}

		public static string GetActionChangeSignatureInvalidDefaultValue(object param0)
		{
			return string.Format(ourResourceManager.GetString("ActionChangeSignatureInvalidDefaultValue"), param0);
		}

		public static string GetCannotCreateProjectFileException(object param0)
		{
			return string.Format(ourResourceManager.GetString("CannotCreateProjectFileException"), param0);
		}

		public static string GetRefactoringCanceledException()
		{
			return ourResourceManager.GetString("RefactoringCanceledException");
		}

		public static string GetMoveTargetFileExists(object param0)
		{
			return string.Format(ourResourceManager.GetString("MoveTargetFileExists"), param0);
		}

		public static string GetMultipleEntryPointsException()
		{
			return ourResourceManager.GetString("MultipleEntryPointsException");
		}

		public static string GetHitTabToReplaceHighlightedRange()
		{
			return ourResourceManager.GetString("HitTabToReplaceHighlightedRange");
		}

		public static string GetFileNameShouldEndWithCS()
		{
			return ourResourceManager.GetString("FileNameShouldEndWithCS");
		}

		public static string GetUserNameMacroDescription()
		{
			return ourResourceManager.GetString("UserNameMacroDescription");
		}

		public static string GetFileNameMacroDescription()
		{
			return ourResourceManager.GetString("FileNameMacroDescription");
		}

		public static string GetProjectNameMacroDescription()
		{
			return ourResourceManager.GetString("ProjectNameMacroDescription");
		}

		public static string GetSolutionNameMacroDescription()
		{
			return ourResourceManager.GetString("SolutionNameMacroDescription");
		}

		public static string GetCurrentDateMacroDescription()
		{
			return ourResourceManager.GetString("CurrentDateMacroDescription");
		}

		public static string GetCurrentTimeMacroDescription()
		{
			return ourResourceManager.GetString("CurrentTimeMacroDescription");
		}

		public static string GetFullUserNameMacroDescription()
		{
			return ourResourceManager.GetString("FullUserNameMacroDescription");
		}

		public static string GetCurrentNamespaceMacroDescription()
		{
			return ourResourceManager.GetString("CurrentNamespaceMacroDescription");
		}

		public static string GetCurrentOutputMacroDescription()
		{
			return ourResourceManager.GetString("CurrentOutputMacroDescription");
		}

		public static string GetVariableHasNullInitializerException(object param0)
		{
			return string.Format(ourResourceManager.GetString("VariableHasNullInitializerException"), param0);
		}

		public static string GetDefaultNamespaceMacroDescription()
		{
			return ourResourceManager.GetString("DefaultNamespaceMacroDescription");
		}

		public static string GetFileDefaultNamespaceMacroDescription()
		{
			return ourResourceManager.GetString("FileDefaultNamespaceMacroDescription");
		}

		public static string GetActionGeneratePropertyComboText()
		{
			return ourResourceManager.GetString("ActionGeneratePropertyComboText");
		}

		public static string GetActionGenerateConstructorComboText()
		{
			return ourResourceManager.GetString("ActionGenerateConstructorComboText");
		}

		public static string GetActionSurroundWithCaption()
		{
			return ourResourceManager.GetString("ActionSurroundWithCaption");
		}

		public static string GetNoReadUsagesFoundException()
		{
			return ourResourceManager.GetString("NoReadUsagesFoundException");
		}

		public static string GetEnterLicenseDataActionDescription()
		{
			return ourResourceManager.GetString("EnterLicenseDataActionDescription");
		}

		public static string GetCanInlineOnlyVariableOrConstant()
		{
			return ourResourceManager.GetString("CanInlineOnlyVariableOrConstant");
		}

		public static string GetGetEvaluationLicense()
		{
			return ourResourceManager.GetString("GetEvaluationLicense");
		}

		public static string GetBuyMelbeTra()
		{
			return ourResourceManager.GetString("BuyMelbeTra");
		}

		public static string GetProcessingFile(object param0)
		{
			return string.Format(ourResourceManager.GetString("ProcessingFile"), param0);
		}

		public static string GetVariableHasNoDeclaration(object param0)
		{
			return string.Format(ourResourceManager.GetString("VariableHasNoDeclaration"), param0);
		}

		public static string GetMethodIsUsedNotInInvocation()
		{
			return ourResourceManager.GetString("MethodIsUsedNotInInvocation");
		}

		public static string GetLastFullCollectionTime(object param0)
		{
			return string.Format(ourResourceManager.GetString("LastFullCollectionTime"), param0);
		}

		public static string GetFileIsNotWritableException(object param0)
		{
			return string.Format(ourResourceManager.GetString("FileIsNotWritableException"), param0);
		}

		public static string GetActionExtractInterface()
		{
			return ourResourceManager.GetString("ActionExtractInterface");
		}

		public static string GetExtractSuperclassDialogMemberColumnTitle()
		{
			return ourResourceManager.GetString("ExtractSuperclassDialogMemberColumnTitle");
		}

		public static string GetExtractSuperclassDialogMakeAbstractColumnTitle()
		{
			return ourResourceManager.GetString("ExtractSuperclassDialogMakeAbstractColumnTitle");
		}

		public static string GetActionExtractSuperclass()
		{
			return ourResourceManager.GetString("ActionExtractSuperclass");
		}

		public static string GetMemberListImplementsMessage()
		{
			return ourResourceManager.GetString("MemberListImplementsMessage");
		}

		public static string GetMemberListIsUsedByMessage()
		{
			return ourResourceManager.GetString("MemberListIsUsedByMessage");
		}

		public static string GetMemberListHasImplementingMessage()
		{
			return ourResourceManager.GetString("MemberListHasImplementingMessage");
		}

		public static string GetMemberListUsesByMessage()
		{
			return ourResourceManager.GetString("MemberListUsesByMessage");
		}

		public static string GetInterfaceMemberIsNotIncludedConflictDescription(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("InterfaceMemberIsNotIncludedConflictDescription"), param0, param1);
		}

		public static string GetUsedMemberIsNotIncludedConflictDescription(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("UsedMemberIsNotIncludedConflictDescription"), param0, param1);
		}

		public static string GetActionIntroduceField()
		{
			return ourResourceManager.GetString("ActionIntroduceField");
		}

		public static string GetUsedInConstructorInitializerAndUsesLocalContext()
		{
			return ourResourceManager.GetString("UsedInConstructorInitializerAndUsesLocalContext");
		}

		public static string GetActionCopyType()
		{
			return ourResourceManager.GetString("ActionCopyType");
		}

		public static string GetActionEncapsulateField()
		{
			return ourResourceManager.GetString("ActionEncapsulateField");
		}

		public static string GetValueConflictDescription()
		{
			return ourResourceManager.GetString("ValueConflictDescription");
		}

		public static string GetIntroduceParameterAction()
		{
			return ourResourceManager.GetString("IntroduceParameterAction");
		}

		public static string GetBaseConflictDescription()
		{
			return ourResourceManager.GetString("BaseConflictDescription");
		}

		public static string GetClassAlreadyHasSuperclassConflictDescription(object param0, object param1, object param2)
		{
			return string.Format(ourResourceManager.GetString("ClassAlreadyHasSuperclassConflictDescription"), param0, param1, param2);
		}

		public static string GetInterfaceMemberIsImplementedInBaseClassConflictDescription(object param0)
		{
			return string.Format(ourResourceManager.GetString("InterfaceMemberIsImplementedInBaseClassConflictDescription"), param0);
		}

		public static string GetInterfaceImplementedByStructConflictDescription(object param0)
		{
			return string.Format(ourResourceManager.GetString("InterfaceImplementedByStructConflictDescription"), param0);
		}

		public static string GetInterfaceMemberImplementedExplicitlyConflictDescription(object param0)
		{
			return string.Format(ourResourceManager.GetString("InterfaceMemberImplementedExplicitlyConflictDescription"), param0);
		}

		public static string GetActionConvertInterfaceToAbstractClass()
		{
			return ourResourceManager.GetString("ActionConvertInterfaceToAbstractClass");
		}

		public static string GetHasSuperclassConflictDescription()
		{
			return ourResourceManager.GetString("HasSuperclassConflictDescription");
		}

		public static string GetHasNonAbstractMemberConflictDescription(object param0)
		{
			return string.Format(ourResourceManager.GetString("HasNonAbstractMemberConflictDescription"), param0);
		}

		public static string GetActionConvertAbstractClassToInterface()
		{
			return ourResourceManager.GetString("ActionConvertAbstractClassToInterface");
		}

	}
}
