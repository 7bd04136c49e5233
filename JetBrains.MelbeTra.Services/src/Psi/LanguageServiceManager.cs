using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Where a language's service makes itself known: by language type and by file extension. The
	/// engine finds it there through LanguageService.GetLanguageService and GetLanguageTypeByFileExtension.
	/// </summary>
	public class LanguageServiceManager
	{
		private static readonly LanguageServiceManager ourInstance = new LanguageServiceManager();

		public static LanguageServiceManager Instance
		{
			get { return ourInstance; }
		}

		public void RegisterLanguageService(LanguageType type, LanguageService service)
		{
			lock (LanguageService.ourRegisteredServices)
				LanguageService.ourRegisteredServices[type] = service;
		}

		public void BindExtension(string extension, LanguageService service)
		{
			LanguageService.BindExtension(extension, service);
		}

		public LanguageService GetLanguageService(LanguageType type)
		{
			return LanguageService.GetLanguageService(type);
		}

		/// <summary>
		/// C#'s service, then those registered.
		/// </summary>
		public System.Collections.ICollection LanguageServices
		{
			get
			{
				System.Collections.ArrayList services = new System.Collections.ArrayList();
				services.Add(LanguageService.GetLanguageService(LanguageType.CSHARP));
				lock (LanguageService.ourRegisteredServices)
					foreach (LanguageService service in LanguageService.ourRegisteredServices.Values)
						if (!services.Contains(service))
							services.Add(service);
				return services;
			}
		}
	}
}
